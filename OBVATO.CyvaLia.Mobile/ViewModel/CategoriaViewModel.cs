using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.View;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    /// <summary>
    /// Carga la lista de categorías y recuerda el torneo y el flujo, para volver a la página de
    /// géneros.
    /// </summary>
    public class CategoriaViewModel : BannerSuperiorViewModel
    {
        #region Constant Strings
        const string cgs_CategoriaList = "CategoriaList";
        #endregion
        #region Variables
        private ObservableCollection<CategoriaModel> _categoriaList;
        public ObservableCollection<CategoriaModel> CategoriaList
        {
            get { return _categoriaList; }
            set
            {
                _categoriaList = value;
                OnPropertyChanged(cgs_CategoriaList);
            }
        }
        private int vgi_IdTorneo;
        private Flujo vg_flujo;
        #endregion

        public CategoriaViewModel(int pli_IdTorneo, Flujo flujo, String pls_title, FlyoutPage masterPage)
            : base(pls_title, masterPage)
        {
            vgi_IdTorneo = pli_IdTorneo;
            vg_flujo = flujo;
            LoadCategoriaList();
            BackCommand = new Command(OnBackCommand);
        }
        #region Commands and Methods
        /// <summary>
        /// IsBusy se apaga sea cual sea la respuesta, igual que en la lista de géneros.
        /// </summary>
        public async void LoadCategoriaList()
        {
            IsBusy = true;
            WebApiManager vlo_wsApi = new WebApiManager("Bearer", Settings.SettingsToken);
            ApiResponseModel<List<CategoriaModel>> vol_response = await vlo_wsApi.GetAsync<List<CategoriaModel>>("Categoria/List");
            if (vol_response?.StatusCode == HttpStatusCode.OK)
            {
                if (vol_response.IsCorrect && vol_response.Data != null)
                {
                    CategoriaList = new ObservableCollection<CategoriaModel>(vol_response.Data);
                }
            }
            IsBusy = false;
        }

        public System.Windows.Input.ICommand BackCommand { get; protected set; }
        /// <summary>
        /// Vuelve a los géneros del mismo torneo y flujo, como el botón atrás de la página.
        /// </summary>
        public void OnBackCommand()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new GeneroPage(vgi_IdTorneo, vg_flujo);
        }
        #endregion
    }
}

/*
 * Loads the full gender list in one unpaged request and exposes it as a bindable collection,
 * raising IsBusy around the call. The flow value passed in decides where BackCommand leads:
 * EstadisticasPorEvento goes back to the tournament list in that flow, and any other flow goes
 * back to InvitacionPage.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.View;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    public class GeneroViewModel : BannerSuperiorViewModel
    {
        #region Constant Strings
        const string cgs_GeneroList = "GeneroList";
        #endregion
        #region Variables
        private ObservableCollection<GeneroModel> _generoList;
        public ObservableCollection<GeneroModel> GeneroList
        {
            get { return _generoList; }
            set
            {
                _generoList = value;
                OnPropertyChanged(cgs_GeneroList);
            }
        }
        /// <summary>
        /// Read only by OnBackCommand to pick the back target.
        /// </summary>
        private Flujo vg_flujo;
        #endregion

        public GeneroViewModel(Flujo flujo, String pls_title, FlyoutPage masterPage)
            : base(pls_title, masterPage)
        {
            vg_flujo = flujo;
            // The load starts before BackCommand is assigned; the async void call returns at its
            // first await, so the command is set before the constructor returns.
            LoadGeneroList();
            BackCommand = new Command(OnBackCommand);
        }
        #region Commands and Methods
        /// <summary>
        /// IsBusy is cleared whatever the reply, so a failed load leaves an empty list.
        /// </summary>
        public async void LoadGeneroList()
        {
            // There is no re-entry guard, so each call sends a fresh request.
            IsBusy = true;
            WebApiManager vlo_wsApi = new WebApiManager("Bearer", Settings.SettingsToken);
            // One unpaged GET of Genero/List with the stored bearer token.
            ApiResponseModel<System.Collections.Generic.List<GeneroModel>> vol_response = await vlo_wsApi.GetAsync<System.Collections.Generic.List<GeneroModel>>("Genero/List");
            if (vol_response?.StatusCode == HttpStatusCode.OK)
            {
                if (vol_response != null)
                {
                    if (vol_response.IsCorrect && vol_response.Data != null)
                    {
                        // Only a 200, correct, non-null reply replaces the list; otherwise
                        // GeneroList keeps its previous value.
                        GeneroList = new ObservableCollection<GeneroModel>(vol_response.Data);
                    }
                }
            }
            IsBusy = false;
        }

        public System.Windows.Input.ICommand BackCommand { get; protected set; }
        public void OnBackCommand()
        {
            // Throws InvalidCastException if the main page is not a FlyoutPage.
            FlyoutPage vlo_mainPage = (FlyoutPage)Application.Current.MainPage;
            if (vg_flujo == Flujo.EstadisticasPorEvento)
            {
                vlo_mainPage.Detail = new TorneosPage(vg_flujo);
            }
            else
            {
                vlo_mainPage.Detail = new InvitacionPage();
            }
        }
        #endregion
    }
}

/*
 * Fetches the knockout-stage statistics for one event in a single request and exposes them as a
 * bindable list. BackCommand returns the flyout detail to the events page of the same tournament,
 * gender and category. The constructor only stores the identifiers and wires the command, so the
 * list stays null until LoadEstadisticas is called.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.View;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    public class EstadisticasEliminacionViewModel : BannerSuperiorViewModel
    {
        #region Constant Strings
        const string cgs_EstadisticasList = "EstadisticasList";
        const string cgs_IdTorneo = "IdTorneo";
        #endregion
        #region Variables
        /// <summary>
        /// Tournament, category and gender are kept only to rebuild EventosPage on back; the
        /// request itself uses just the event id.
        /// </summary>
        private int vgi_IdTorneo;
        private int vgi_IdEvento;
        private byte vgby_IdCategoria;
        private byte vgby_IdGenero;

        private ObservableCollection<EstadisticasEliminacionModel> _estadisticasList;
        /// <summary>
        /// Replaced as a whole on each successful load; the setter raises the change under the
        /// EstadisticasList name so bindings pick up the new instance.
        /// </summary>
        public ObservableCollection<EstadisticasEliminacionModel> EstadisticasList
        {
            get { return _estadisticasList; }
            set
            {
                _estadisticasList = value;
                OnPropertyChanged(cgs_EstadisticasList);
            }
        }
        #endregion

        public EstadisticasEliminacionViewModel(int pli_IdTorneo, int pli_IdEvento, byte plby_IdCategoria, byte plby_IdGenero, String pls_title, FlyoutPage masterPage)
            : base(pls_title, masterPage)
        {
            vgi_IdTorneo = pli_IdTorneo;
            vgi_IdEvento = pli_IdEvento;
            vgby_IdCategoria = plby_IdCategoria;
            vgby_IdGenero = plby_IdGenero;
            BackCommand = new Command(OnBackCommand);
        }
        #region Commands and Methods

        public System.Windows.Input.ICommand BackCommand { get; protected set; }
        /// <summary>
        /// Casts Application.Current.MainPage to FlyoutPage, so it throws InvalidCastException if
        /// the main page is of any other type.
        /// </summary>
        public void OnBackCommand()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new EventosPage(vgi_IdTorneo, vgby_IdGenero, vgby_IdCategoria);
        }
        /// <summary>
        /// Sends GET Estadisticas/Eliminacion?IdEvento=n with the stored bearer token, for example
        /// IdEvento=12 for event 12. There is no busy flag, so every call sends a new request;
        /// being async void, it cannot be awaited and the list changes after it returns.
        /// </summary>
        public async void LoadEstadisticas()
        {
            WebApiManager vlo_wsApi = new WebApiManager("Bearer", Settings.SettingsToken);
            ApiResponseModel<System.Collections.Generic.List<EstadisticasEliminacionModel>> vol_response = await vlo_wsApi.GetAsync<System.Collections.Generic.List<EstadisticasEliminacionModel>>(string.Format("Estadisticas/Eliminacion?IdEvento={0}", vgi_IdEvento));
            if (vol_response?.StatusCode == HttpStatusCode.OK)
            {
                if (vol_response != null)
                {
                    // Only a 200 reply marked correct with non-null data replaces the list; any
                    // other outcome leaves the previous list in place.
                    if (vol_response.IsCorrect && vol_response.Data != null)
                    {
                        EstadisticasList = new ObservableCollection<EstadisticasEliminacionModel>(vol_response.Data);
                    }
                }
            }
        }
        #endregion
    }
}

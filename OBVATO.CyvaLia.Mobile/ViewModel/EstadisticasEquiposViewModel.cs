/*
 * Loads team statistics for one event in pages of five rows, requested with Order=desc, and
 * appends each page to a single collection that the view reads through
 * getEstadisticasListModelEntity. The constructor requests the first page at once, and later pages
 * come from further AddNextPageData calls. IsApiBusy guards every request while IsBusy is raised
 * only for the first. pageNumber advances before each request and steps back when the reply is not
 * usable. NoHayResultados tells the view that the very first page came back empty.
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
    public class EstadisticasEquiposViewModel : BannerSuperiorViewModel
    {
        #region Constant Strings
        const string cgs_EstadisticasList = "EstadisticasList";
        const string cgs_IdTorneo = "IdTorneo";
        #endregion
        #region Variables
        private int vgi_IdTorneo;
        private int vgi_IdEvento;
        private byte vgby_IdCategoria;
        private byte vgby_IdGenero;
        /// <summary>
        /// Index of the last page requested; -1 means nothing requested yet, so the first increment
        /// asks for page 0.
        /// </summary>
        private short pageNumber;
        private short vgi_itemsPerPage;

        /// <summary>
        /// Invoked directly when page 0 is empty, so the view must assign it before that reply
        /// arrives.
        /// </summary>
        public Action NoHayResultados;

        /// <summary>
        /// Created once in the constructor and only appended to afterwards, so the collection's own
        /// change events drive the view and no property change is raised for it.
        /// </summary>
        private ObservableCollection<EstadisticasDetalleGenericoModel> EstadisticasList;
        #endregion
        public ObservableCollection<EstadisticasDetalleGenericoModel> getEstadisticasListModelEntity()
        {
            return EstadisticasList;
        }
        public EstadisticasEquiposViewModel(int pli_IdTorneo, int pli_IdEvento, byte plby_IdCategoria, byte plby_IdGenero, String pls_title, FlyoutPage masterPage)
            : base(pls_title, masterPage)
        {
            vgi_IdTorneo = pli_IdTorneo;
            vgi_IdEvento = pli_IdEvento;
            vgby_IdCategoria = plby_IdCategoria;
            vgby_IdGenero = plby_IdGenero;
            pageNumber = -1;
            vgi_itemsPerPage = 5;
            BackCommand = new Command(OnBackCommand);
            EstadisticasList = new ObservableCollection<EstadisticasDetalleGenericoModel>();
            // Starts the first request; because the method is async void, the constructor returns
            // before any rows arrive.
            AddNextPageData();
        }
        #region Commands and Methods
        public System.Windows.Input.ICommand BackCommand { get; protected set; }
        public void OnBackCommand()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new EventosPage(vgi_IdTorneo, vgby_IdGenero, vgby_IdCategoria);
        }
        public async void AddNextPageData()
        {
            // Returns at once, without a request, while a request is in flight or the first load
            // is still marked busy.
            if (!IsBusy && !IsApiBusy)
            {
                IsApiBusy = true;
                // Only the first page raises IsBusy, so later pages load with just IsApiBusy set.
                if(pageNumber == -1)
                {
                    IsBusy = true;
                }
                pageNumber++;
                WebApiManager vlo_wsApi = new WebApiManager("Bearer", Settings.SettingsToken);
                // Trace: the first call moves pageNumber from -1 to 0 and requests
                // pageNumber=0&itemsPerPage=5; after it succeeds, the next call requests
                // pageNumber=1.
                ApiResponseModel<System.Collections.Generic.List<EstadisticasDetalleGenericoModel>> vol_response = await vlo_wsApi.GetAsync<System.Collections.Generic.List<EstadisticasDetalleGenericoModel>>(string.Format("Estadisticas/Equipos/Mobile?IdEvento={0}&pageNumber={1}&itemsPerPage={2}&Order=desc", vgi_IdEvento, pageNumber, vgi_itemsPerPage));
                if (vol_response?.StatusCode == HttpStatusCode.OK)
                {
                    if (vol_response != null)
                    {
                        if (vol_response.IsCorrect)
                        {
                            if (vol_response.Data != null)
                            {
                                // An empty page 0 means there are no results at all; an empty
                                // later page adds nothing, yet pageNumber stays advanced, so the
                                // next call asks for the page after it.
                                if (vol_response.Data.Count == 0 & pageNumber == 0)
                                {
                                    NoHayResultados.Invoke();
                                }
                                else
                                {
                                    foreach (EstadisticasDetalleGenericoModel vol_estadistica in vol_response.Data)
                                    {
                                        getEstadisticasListModelEntity().Add(vol_estadistica);
                                    }
                                }
                            }
                            // Reached for any correct reply, including one with null data, which
                            // leaves that page counted as fetched.
                            IsBusy = false;
                            IsApiBusy = false;
                        }
                    }
                }
                // Any other reply clears both flags too, and the page number goes back, so the same
                // page is asked for again when the last rows next appear.
                if (IsApiBusy)
                {
                    pageNumber--;
                    IsBusy = false;
                    IsApiBusy = false;
                }
            }
        }
        #endregion
    }
}

/*
 * Loads individual statistics for one event in pages of fifteen rows, requested with Order=desc,
 * appending each page to one collection that the view reads through
 * getEstadisticasListModelEntity. The constructor starts the first request, and each further
 * AddNextPageData call asks for the next page. IsApiBusy blocks overlapping requests and IsBusy
 * covers only the first one. pageNumber is advanced before the request and rolled back when the
 * reply is not usable. NoHayResultados reports an empty first page.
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
    public class EstadisticasIndividualListViewViewModel: BannerSuperiorViewModel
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
        /// Last page index asked for; -1 before any request, so the first call requests page 0.
        /// </summary>
        private short pageNumber;
        private short vgi_itemsPerPage;

        /// <summary>
        /// Called without a check when page 0 comes back empty, so the view has to set it before
        /// that reply.
        /// </summary>
        public Action NoHayResultados;

        /// <summary>
        /// Built once in the constructor and only ever added to, so bound views follow its
        /// collection events rather than a property change.
        /// </summary>
        private ObservableCollection<EstadisticasIndividualModel> EstadisticasList;
        #endregion
        public ObservableCollection<EstadisticasIndividualModel> getEstadisticasListModelEntity()
        {
            return EstadisticasList;
        }
        public EstadisticasIndividualListViewViewModel(int pli_IdTorneo, int pli_IdEvento, byte plby_IdCategoria, byte plby_IdGenero, String pls_title, FlyoutPage masterPage)
            : base(pls_title, masterPage)
        {
            vgi_IdTorneo = pli_IdTorneo;
            vgi_IdEvento = pli_IdEvento;
            vgby_IdCategoria = plby_IdCategoria;
            vgby_IdGenero = plby_IdGenero;
            BackCommand = new Command(OnBackCommand);
            vgi_itemsPerPage = 15;
            pageNumber = -1;
            EstadisticasList = new ObservableCollection<EstadisticasIndividualModel>();
            // Fires the first page request; the async void call returns at its first await, so the
            // constructor finishes before data arrives.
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
            // A call made while a request is pending, or while the first load is still busy, does
            // nothing.
            if (!IsBusy && !IsApiBusy)
            {
                IsApiBusy = true;
                // IsBusy is raised for page 0 only; later pages rely on IsApiBusy alone.
                if(pageNumber == -1)
                {
                    IsBusy = true;
                }
                pageNumber++;
                WebApiManager vlo_wsApi = new WebApiManager("Bearer", Settings.SettingsToken);
                // Trace: the first call turns -1 into 0 and asks pageNumber=0&itemsPerPage=15,
                // that is, up to fifteen rows; the following call asks pageNumber=1.
                ApiResponseModel<System.Collections.Generic.List<EstadisticasIndividualModel>> vol_response = await vlo_wsApi.GetAsync<System.Collections.Generic.List<EstadisticasIndividualModel>>(string.Format("Estadisticas/Individuales/Mobile?IdEvento={0}&pageNumber={1}&itemsPerPage={2}&Order=desc", vgi_IdEvento, pageNumber, vgi_itemsPerPage));
                if (vol_response?.StatusCode == HttpStatusCode.OK)
                {
                    if (vol_response != null)
                    {
                        if (vol_response.IsCorrect)
                        {
                            if (vol_response.Data != null)
                            {
                                // Zero rows on page 0 fires NoHayResultados; zero rows on a later
                                // page appends nothing while keeping that page number.
                                if (vol_response.Data.Count == 0 & pageNumber == 0)
                                {
                                    NoHayResultados.Invoke();
                                }
                                else
                                {
                                    foreach (EstadisticasIndividualModel vol_estadistica in vol_response.Data)
                                    {
                                        getEstadisticasListModelEntity().Add(vol_estadistica);
                                    }
                                }
                            }
                            // Runs for every correct reply, also when Data is null, so such a page
                            // is not requested again.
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

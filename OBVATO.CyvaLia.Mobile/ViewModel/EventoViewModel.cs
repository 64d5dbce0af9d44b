/*
 * Lists the events of one tournament, category and gender in pages of twenty, sorted by orden
 * ascending, and appends each page to one collection the view reads through GetEventoList. The
 * constructor requests the first page, and further AddNextPageData calls fetch the following ones.
 * IsApiBusy blocks overlapping requests, IsBusy marks only the first, and pageNumber rolls back
 * when a reply is unusable. BackCommand returns to the category screen in the
 * EstadisticasPorEvento flow.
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
    public class EventoViewModel : BannerSuperiorViewModel
    {
        #region Constant Strings
        const string cgs_EventoList = "EventoList";
        const string cgs_IdTorneo = "IdTorneo";
        private int vgi_IdTorneo;
        private byte vgby_IdCategoria;
        private byte vgby_IdGenero;
        /// <summary>
        /// Last page index requested; -1 means none yet, so the first call asks for page 0.
        /// </summary>
        private short pageNumber;
        private short vgi_itemsPerPage;

        /// <summary>
        /// Called without a check on an empty page 0, so the view must assign it before that reply.
        /// </summary>
        public Action NoHayResultados;
        #endregion Constant Strings
        #region Variables
        /// <summary>
        /// Created once and only appended to; bound views follow its collection events.
        /// </summary>
        private ObservableCollection<EventoModel> EventoLista;
        #endregion
        public ObservableCollection<EventoModel> GetEventoList()
        {
            return EventoLista;
        }
        public EventoViewModel(int pli_IdTorneo, byte plby_IdCategoria, byte plby_IdGenero, String pls_title, FlyoutPage masterPage)
            : base(pls_title, masterPage)
        {
            vgi_IdTorneo = pli_IdTorneo;
            vgby_IdCategoria = plby_IdCategoria;
            vgby_IdGenero = plby_IdGenero;
            pageNumber = -1;
            vgi_itemsPerPage = 20;
            EventoLista = new ObservableCollection<EventoModel>();
            // Starts the first request; the async void call returns at its first await, before any
            // events arrive.
            AddNextPageData();
            BackCommand = new Command(OnBackCommand);
        }
        #region Commands and Methods
        public async void AddNextPageData()
        {
            // Does nothing while a request is pending or the first load is still busy.
            if (!IsBusy && !IsApiBusy)
            {
                IsApiBusy = true;
                // Only page 0 raises IsBusy; later pages use IsApiBusy alone.
                if(pageNumber == -1)
                {
                    IsBusy = true;
                }
                pageNumber++;
                WebApiManager vlo_wsApi = new WebApiManager("Bearer", Settings.SettingsToken);
                // Trace: the first call requests pageNumber=0&itemsPerPage=20 with the stored
                // tournament, category and gender; the next successful call asks pageNumber=1.
                ApiResponseModel<System.Collections.Generic.List<EventoModel>> vol_response = await vlo_wsApi.GetAsync<System.Collections.Generic.List<EventoModel>>(string.Format("Evento/List?IdTorneo={0}&IdCategoria={1}&IdGenero={2}&pageNumber={3}&itemsPerPage={4}&Sort=orden&Order=asc", vgi_IdTorneo, vgby_IdCategoria, vgby_IdGenero, pageNumber, vgi_itemsPerPage));
                if (vol_response?.StatusCode == HttpStatusCode.OK)
                {
                    if (vol_response != null)
                    {
                        if (vol_response.IsCorrect && vol_response.Data != null)
                        {
                            // No events on page 0 fires NoHayResultados; an empty later page adds
                            // nothing and keeps its page number.
                            if(vol_response.Data.Count == 0 & pageNumber == 0)
                            {
                                NoHayResultados.Invoke();
                            }
                            else
                            {
                                foreach (EventoModel vol_EventoModel in vol_response.Data)
                                {
                                    GetEventoList().Add(vol_EventoModel);
                                }
                            }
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

        public System.Windows.Input.ICommand BackCommand { get; protected set; }
        /// <summary>
        /// Returns to CategoriaPage for the same tournament and gender; the category is not passed,
        /// as that page is where it gets chosen again.
        /// </summary>
        public void OnBackCommand()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new CategoriaPage(vgi_IdTorneo, vgby_IdGenero, Flujo.EstadisticasPorEvento);
        }
        #endregion
    }
}

/*
 * Loads the doubles statistics of one event from the web API a page at a time and appends each
 * page to an observable list that the view reads through the getter. The constructor stores the
 * tournament, event, category and gender, sets up paging and fetches the first page straight away.
 * AddNextPageData uses the base class's IsBusy and IsApiBusy flags so only one request runs at a
 * time, and IsBusy is raised only for the first page. The back command returns to the events page
 * for the same tournament.
 */
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows.Input;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    public class EstadisticasDoblesViewModel : BannerSuperiorViewModel
    {
        #region Miembros de clase        

        //Miembros de clase        
        const string cgs_EstadisticasList = "EstadisticasList";
        const string cgs_IdTorneo = "IdTorneo";

        /// <summary>
        /// The tournament, category and gender are kept only to rebuild the events page on back;
        /// only the event id goes into the request.
        /// </summary>
        private int vgi_IdTorneo;
        private int vgi_IdEvento;
        private byte vgby_IdCategoria;
        private byte vgby_IdGenero;


        private short pageNumber;
        private short vgi_itemsPerPage;

        /// <summary>
        /// Evento para hacer saber a la vista que no existe informacion de esta seccion
        /// </summary>
        public Action NoHayResultados;

        #endregion



        #region Model
        /// <summary>
        /// Colocar referencia de Model (singular)
        /// </summary>
        private ObservableCollection<EstadisticasDetalleGenericoModel> EstadisticasList;                        
        /// <summary>
        /// Returns the live collection, not a copy, so items added later show up for the caller
        /// too.
        /// </summary>
        public ObservableCollection<EstadisticasDetalleGenericoModel> getEstadisticasListModelEntity() { return EstadisticasList; }
        #endregion

        #region Commands
        public ICommand BackCommand { protected set; get; }
        #endregion

        #region Constructor
        /// <summary>
        /// CONSTRUCTOR
        /// </summary>
        /// <param name="pls_title">Titulo de la página</param>

        public EstadisticasDoblesViewModel(int pli_IdTorneo, int pli_IdEvento, byte plby_IdCategoria, byte plby_IdGenero, string pls_title, FlyoutPage masterPage) : base(pls_title, masterPage)
        {
            vgi_IdTorneo = pli_IdTorneo;
            vgi_IdEvento = pli_IdEvento;
            vgby_IdCategoria = plby_IdCategoria;
            vgby_IdGenero = plby_IdGenero;
            #region Commands
            BackCommand = new Command(OnBackCommand);
            #endregion

            // Starting at -1 makes the first increment ask for page 0, and it also marks the first
            // load. For example, the first call requests page 0 and the next requests page 1.
            pageNumber = -1;
            vgi_itemsPerPage = 10;

            EstadisticasList = new ObservableCollection<EstadisticasDetalleGenericoModel>();

            AddNextPageData();
        }
        #endregion




        #region DeleteMethods
        public void OnBackCommand()
        {
            // The new page is swapped in as the Detail, and the cast expects MainPage to be a
            // FlyoutPage.
            EventosPage pos_nextDetailPage = new EventosPage(vgi_IdTorneo,vgby_IdGenero, vgby_IdCategoria);
            ((FlyoutPage)Application.Current.MainPage).Detail = pos_nextDetailPage;
        }
        #endregion

        #region AddMethods                
        public async void AddNextPageData()
        {
            // A call made while a request is running returns without doing anything.
            if(!IsBusy && !IsApiBusy)
            {
                IsApiBusy = true;
                if(pageNumber == -1)
                {
                    IsBusy = true;
                }
                //Siguiente Pagina - Paginacion
                pageNumber++;

                WebApiManager objWebApiManager = new WebApiManager("Bearer", Settings.SettingsToken);
                // With event 5 on the first call this requests
                // IdEvento=5&pageNumber=0&itemsPerPage=10&Order=desc.
                var objApiResponseModel = await objWebApiManager.GetAsync<List<EstadisticasDetalleGenericoModel>>("Estadisticas/Dobles/Mobile?IdEvento=" + vgi_IdEvento + "&pageNumber=" + pageNumber + "&itemsPerPage=" + vgi_itemsPerPage + "&Order=desc");

                if (objApiResponseModel != null && objApiResponseModel.StatusCode == HttpStatusCode.OK && objApiResponseModel.IsCorrect)
                {
                    if (objApiResponseModel.Data != null)
                    {
                        // NoHayResultados is raised only for an empty first page. An empty later
                        // page adds nothing, and the page number stays advanced.
                        if (objApiResponseModel.Data.Count == 0 && pageNumber == 0)
                        {
                            NoHayResultados();
                        }                        
                        else
                        {
                            foreach (var item in objApiResponseModel.Data)
                            {
                                getEstadisticasListModelEntity().Add(item);
                            }
                        }
                    }
                    // Clearing IsApiBusy here makes the check below false, so a successful page
                    // keeps its number.
                    IsBusy = false;
                    IsApiBusy = false;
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
    }
    #endregion
}

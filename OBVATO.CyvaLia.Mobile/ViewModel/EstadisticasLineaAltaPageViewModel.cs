/*
 * Loads high-line statistics for a whole tournament in pages of fifteen header rows, each header
 * carrying its own DetalleList. Every page replaces EstadisticaList, appends one group per header
 * to GroupedList under its GeneroCategoria, and rebuilds the two Femenino lists from the matching
 * headers of that page. The constructor starts the first request, and later pages come from
 * further AddNextPageData calls guarded by IsBusy. BackCommand returns to the tournament list in
 * the EstadisticasLineaAlta flow.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.View;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    public class EstadisticasLineaAltaPageViewModel : BannerSuperiorViewModel
    {
        #region Variables
        private int vgi_IdTorneo;
        /// <summary>
        /// Holds only the most recent page, since each page assigns a new collection.
        /// </summary>
        private ObservableCollection<EstadisticasLineaAltaModel> _EstadisticaList;

        /// <summary>
        /// Details of the gender 1, category 1 header from the latest page only.
        /// </summary>
        private ObservableCollection<EstadisticasLineaAltaDetalleModel> _FemeninoRegularList;
        /// <summary>
        /// Details of the gender 1, category 2 header from the latest page only.
        /// </summary>
        private ObservableCollection<EstadisticasLineaAltaDetalleModel> _FemeninoSeniorList;

        /// <summary>
        /// Accumulates across pages: groups are added to the same collection and never cleared.
        /// </summary>
        private ObservableCollection<GroupedEstadisticasLineaAltaModel> _GroupedList;
        /// <summary>
        /// Last page index requested; -1 before the first request.
        /// </summary>
        private short pageNumber;
        private short vgi_itemsPerPage;
        /// <summary>
        /// Invoked directly when page 0 has no headers, so the view must set it before that reply
        /// arrives.
        /// </summary>
        public Action NoHayResultados;
        #endregion
        public ObservableCollection<EstadisticasLineaAltaModel> EstadisticaList
        {
            get { return _EstadisticaList; }
            set
            {
                _EstadisticaList = value;
                OnPropertyChanged("EstadisticaList");
            }
        }
        public ObservableCollection<EstadisticasLineaAltaDetalleModel> FemeninoRegularList
        {
            get { return _FemeninoRegularList; }
            set
            {
                _FemeninoRegularList = value;
                OnPropertyChanged("FemeninoRegularList");
            }
        }

        public ObservableCollection<EstadisticasLineaAltaDetalleModel> FemeninoSeniorList
        {
            get { return _FemeninoSeniorList; }
            set
            {
                _FemeninoSeniorList = value;
                OnPropertyChanged("FemeninoSeniorList");
            }
        }

        public ObservableCollection<GroupedEstadisticasLineaAltaModel> GroupedList
        {
            get { return _GroupedList; }
            set
            {
                _GroupedList = value;
                OnPropertyChanged("GroupedList");
            }
        }
        public EstadisticasLineaAltaPageViewModel(int pli_IdTorneo, String pls_title, FlyoutPage masterPage)
            : base(pls_title, masterPage)
        {
            vgi_IdTorneo = pli_IdTorneo;
            BackCommand = new Command(OnBackCommand);
            vgi_itemsPerPage = 15;
            pageNumber = -1;
            EstadisticaList = new ObservableCollection<EstadisticasLineaAltaModel>();
            GroupedList = new ObservableCollection<GroupedEstadisticasLineaAltaModel>();
            // The first request starts here; being async void, it returns before any data is set.
            AddNextPageData();
        }

        #region Commands and Methods
        public System.Windows.Input.ICommand BackCommand { get; protected set; }
        public void OnBackCommand()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new TorneosPage(Enums.Flujo.EstadisticasLineaAlta);
        }

        /// <summary>
        /// IsBusy is raised on every page and blocks overlapping calls, as on the other paged
        /// screens.
        /// </summary>
        public async void AddNextPageData()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            pageNumber++;
            WebApiManager vlo_wsApi = new WebApiManager("Bearer", Settings.SettingsToken);
            // Filters by tournament id, not event. Trace: the first call moves pageNumber from -1
            // to 0 and requests pageNumber=0&itemsPerPage=15.
            ApiResponseModel<System.Collections.Generic.List<EstadisticasLineaAltaModel>> vol_response = await vlo_wsApi.GetAsync<System.Collections.Generic.List<EstadisticasLineaAltaModel>>(string.Format("Estadisticas/LineaAlta?IdTorneo={0}&pageNumber={1}&itemsPerPage={2}", vgi_IdTorneo, pageNumber, vgi_itemsPerPage));
            if (vol_response?.StatusCode == HttpStatusCode.OK)
            {
                if (vol_response != null)
                {
                    if (vol_response.IsCorrect)
                    {
                        if (vol_response.Data != null)
                        {
                            // Only an empty page 0 counts as no results; an empty later page still
                            // runs the else branch with no headers, which assigns an empty
                            // EstadisticaList and empty Femenino lists.
                            if (vol_response.Data.Count == 0 & pageNumber == 0)
                            {
                                NoHayResultados.Invoke();
                            }
                            else
                            {
                                EstadisticaList = new ObservableCollection<EstadisticasLineaAltaModel>(vol_response.Data);
                                OnPropertyChanged("EstadisticaList");
                                // Example: a page with two headers adds two groups; if the next
                                // page has one header, GroupedList then holds three groups while
                                // EstadisticaList holds just that one header.
                                foreach (EstadisticasLineaAltaModel vol_estadisticas in EstadisticaList)
                                {
                                    GroupedEstadisticasLineaAltaModel vlo_grupo = new GroupedEstadisticasLineaAltaModel();
                                    // Copies each detail into the group, which is then bound with
                                    // GeneroCategoria as its heading.
                                    vol_estadisticas.DetalleList.ForEach(x =>
                                    {
                                        vlo_grupo.Add(x);
                                    });
                                    vlo_grupo.GeneroCategoria = vol_estadisticas.GeneroCategoria;
                                    GroupedList.Add(vlo_grupo);
                                }
                                OnPropertyChanged("GroupedList");
                                // A new collection is assigned on each page, so earlier pages'
                                // matches are dropped.
                                FemeninoRegularList = new ObservableCollection<EstadisticasLineaAltaDetalleModel>();
                                // FirstOrDefault returns null when the page has no row for gender
                                // 1 and category 1, as on the later pages; the list then stays empty.
                                vol_response.Data.Where(x => x.IdGenero.Equals(1) && x.IdCategoria.Equals(1)).FirstOrDefault()?.DetalleList.ForEach(x =>
                                {
                                    FemeninoRegularList.Add(x);
                                });
                                OnPropertyChanged("FemeninoRegularList");
                                // Same lookup for gender 1 and category 2, empty when the page has
                                // no such row.
                                FemeninoSeniorList = new ObservableCollection<EstadisticasLineaAltaDetalleModel>();
                                vol_response.Data.Where(x => x.IdGenero.Equals(1) && x.IdCategoria.Equals(2)).FirstOrDefault()?.DetalleList.ForEach(x =>
                                { 
                                    FemeninoSeniorList.Add(x);
                                });
                                OnPropertyChanged("FemeninoSeniorList");
                            }
                        }
                        // Clears the flag for any correct reply, including null data, so such a
                        // page counts as fetched.
                        IsBusy = false;
                    }
                }
            }
            // Any other reply clears it too, and the page number goes back, so the same page is
            // asked for again when the last headers next appear.
            if (IsBusy)
            {
                pageNumber--;
                IsBusy = false;
            }
        }
        #endregion
    }
}

/*
 * Loads turnos page by page from "JugadorTurnoAsignacion/ListMobile" for one date, IdGenero and
 * IdCategoria, and appends each page's DetalleList rows to TurnoList, which the page reads through
 * getTurnoList. The constructor sets 15 rows per page and pageNumber to -1, then asks for page 0;
 * each later call to AddNextPageData asks for the next page. IsApiBusy drops calls that overlap a
 * running request, while IsBusy is raised only for the first page. BackCommand rebuilds TurnoPage
 * with the same genero, categoria and date.
 */
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.View;
using OBVATO.CyvaLia.Mobile.Resources;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using System.Net;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    public class TurnoEquiposViewModel : BannerSuperiorViewModel
    {
        /// <summary>
        /// Kept to build every page query and to recreate TurnoPage on back.
        /// </summary>
        byte vgby_IdCategoria, vgby_IdGenero;
        DateTime vg_Fecha;
        /// <summary>
        /// Index of the last page requested; -1 means none yet, so the first call sends 0.
        /// </summary>
        short pageNumber;
        short vgi_itemsPerPage;

        /// <summary>
        /// Invoked, with no null check, in place of adding rows when page 0 comes back with no
        /// rows.
        /// </summary>
        public Action NoHayResultados;
        /// <summary>
        /// Only grows: rows from each page are appended, and nothing in this class clears or
        /// replaces it.
        /// </summary>
        ObservableCollection<TurnosGenericoDetalleModel> TurnoList;
        public ObservableCollection<TurnosGenericoDetalleModel> getTurnoList()
        {
            return TurnoList;
        }

        string _EventoNombre;
        public string EventoNombre
        {
            get
            {
                return (_EventoNombre);
            }
            set
            {
                _EventoNombre = value;
                OnPropertyChanged("EventoNombre");
            }
        }

        string _TurnoFecha;

        public string TurnoFecha
        {
            get
            {
                return (_TurnoFecha);
            }
            set
            {
                _TurnoFecha = value;
                OnPropertyChanged("TurnoFecha");
            }
        }

        public ICommand BackCommand { protected set; get; }

        public TurnoEquiposViewModel(byte plby_IdCategoria,
                                             byte plby_IdGenero,
                                             DateTime Fecha,
                                             string pls_title,
                                             FlyoutPage masterPage) : base(pls_title, masterPage)
        {
            vg_Fecha = Fecha;
            // Day/month/year for display, while the query text uses year-month-day.
            TurnoFecha = Fecha.ToString("dd/MM/yyyy");
            vgby_IdCategoria = plby_IdCategoria;
            vgby_IdGenero = plby_IdGenero;
            BackCommand = new Command(OnBackCommand);
            vgi_itemsPerPage = 15;

            // Starting at -1 makes the first increment land on 0, which is also the sign of the
            // initial load.
            pageNumber = -1;
            TurnoList = new ObservableCollection<TurnosGenericoDetalleModel>();
            AddNextPageData();
        }
        public void OnBackCommand()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new TurnoPage(vgby_IdGenero, vgby_IdCategoria, vg_Fecha);
        }

        public async void AddNextPageData()
        {
            // A call during a running request is dropped, not queued, so repeated triggers cannot
            // request the same page twice.
            if (IsBusy || IsApiBusy)
                return;

            IsApiBusy = true;

            // Only the first load shows the general busy state; later pages load behind IsApiBusy
            // alone.
            if (pageNumber == -1)
            {
                IsBusy = true;
            }

            // The page number goes up before the request; a failed call moves it back below.
            pageNumber++;

            string pls_fecha = vg_Fecha.ToString("yyyy-MM-dd");
            WebApiManager webApiClient = new WebApiManager("Bearer", Settings.SettingsToken);
            // For example, the third call sends pageNumber=2&itemsPerPage=15.
            ApiResponseModel<TurnosGenericoModel> result = await webApiClient.GetAsync<TurnosGenericoModel>($"JugadorTurnoAsignacion/ListMobile?Fecha={pls_fecha}" +
                                                                                                              $"&IdGenero={vgby_IdGenero}" +
                                                                                                              $"&IdCategoria={vgby_IdCategoria}" +
                                                                                                              $"&pageNumber={pageNumber}" +
                                                                                                              $"&itemsPerPage={vgi_itemsPerPage}");

            if (result?.StatusCode == HttpStatusCode.OK)
            {

                if (result != null && result.IsCorrect)
                {
                    if (result.Data != null)
                    {
                        EventoNombre = result.Data.EventoNombre;
                        // An empty later page adds nothing and raises nothing, so the list just
                        // stops growing.
                        if (result.Data.DetalleList.Count == 0 & pageNumber == 0)
                        {
                            NoHayResultados.Invoke();
                        }
                        else
                        {
                            foreach (var item in result.Data.DetalleList)
                            {
                                TurnoList.Add(item);
                            }
                        }                        
                    }

                    // Clearing IsApiBusy here keeps the page number, because the check below then
                    // sees false and skips the rollback.
                    IsBusy = false;
                    IsApiBusy = false;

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
}

/*
 * Backs a screen where the user picks a gender, category and date and then moves on to a schedule
 * page. The constructor stores the incoming ids and date and starts LoadLists, which fetches
 * categories and then genders from the web API and preselects the entries that match the given
 * ids. Accepting checks the choices, asks the API for one schedule item for that date and uses its
 * ranking type to choose between the individual and team pages. Back replaces the flyout detail
 * with the invitation page, and both navigation paths cast the application main page to
 * FlyoutPage.
 */
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    public class TurnoViewModel : BannerSuperiorViewModel
    {
        #region Atributos gobales
        /// <summary>
        /// Property names passed to OnPropertyChanged when either list is replaced, so bound
        /// pickers refresh.
        /// </summary>
        private const string cgs_CategoriaList = "CategoriaList";
        private const string cgs_GeneroList = "GeneroList";
        #endregion

        #region Atributos internos
        /// <summary>
        /// Ids received by the constructor and read by LoadLists once the lists arrive; a value of
        /// zero means no preselection.
        /// </summary>
        private byte vg_IdGenero;
        private byte vg_IdCategoria;
        #endregion

        #region Propiedades
        ObservableCollection<CategoriaModel> _CategoriaList;
        public ObservableCollection<CategoriaModel> CategoriaList
        {
            get
            {
                return this._CategoriaList;
            }
            set
            {
                this._CategoriaList = value;
                base.OnPropertyChanged(cgs_CategoriaList);
            }
        }

        ObservableCollection<GeneroModel> _GeneroList;
        public ObservableCollection<GeneroModel> GeneroList
        {
            get
            {
                return this._GeneroList;
            }
            set
            {
                this._GeneroList = value;
                base.OnPropertyChanged(cgs_GeneroList);
            }
        }

        private DateTime _SelectedDate;

        public DateTime SelectedDate
        {
            set
            {
                _SelectedDate = value;
                OnPropertyChanged(nameof(SelectedDate));
            }
            get { return this._SelectedDate; }
        }

        private GeneroModel _SelectedGenero;

        public GeneroModel SelectedGenero
        {
            get { return _SelectedGenero; }
            set
            {
                _SelectedGenero = value;
                OnPropertyChanged(nameof(SelectedGenero));
            }
        }

        private CategoriaModel _SelectedCategoria;

        public CategoriaModel SelectedCategoria
        {
            get { return _SelectedCategoria; }
            set
            {
                _SelectedCategoria = value;
                OnPropertyChanged(nameof(SelectedCategoria));
            }
        }

        /// <summary>
        /// First day of the current month, so a date picked on the 15th of a month can go back no
        /// further than the 1st.
        /// </summary>
        public DateTime MinDate
        {
            get
            {
                return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            }
        }

        public DateTime MaxDate
        {
            get
            {
                // Last day of the current month: for April, April 1 plus one month is May 1, and
                // minus one day gives April 30.
                return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(1).AddDays(-1);
            }
        }
        #endregion

        #region Comandos
        public ICommand BackCommand { protected set; get; }
        public ICommand AceptarCommand { protected set; get; }
        #endregion

        /// <summary>
        /// The ids and date are stored before LoadLists starts because its preselection reads them.
        /// LoadLists is async void, so the constructor returns before the lists arrive. The date is
        /// written to the field directly, so no change notification is raised.
        /// </summary>
        public TurnoViewModel(byte IdGenero, byte IdCategoria, DateTime Fecha, string pls_title, FlyoutPage masterPage) : base(pls_title, masterPage)
        {
            vg_IdGenero = IdGenero;
            vg_IdCategoria = IdCategoria;
            _SelectedDate = Fecha;
            LoadLists();
            BackCommand = new Command(OnBackCommand);
            AceptarCommand = new Command(OnAceptarCommand);
        }

        /// <summary>
        /// A missing gender or category shows a localized alert and stops before any request is
        /// made.
        /// </summary>
        public async void OnAceptarCommand()
        {
            if (SelectedCategoria != null && SelectedGenero != null && SelectedDate != null)
            {
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(ResourceHelper.GetResource("Error"), ResourceHelper.GetResource("TodosLosCamposRequeridos"), ResourceHelper.GetResource("Aceptar"));
                return;
            }
            // The date goes into the query as yyyy-MM-dd and the request asks for page 0 with one
            // item per page; only the ranking type of the returned data is read.
            string Fecha = SelectedDate.ToString("yyyy-MM-dd");
            var webApiProxy = new WebApiManager("Bearer", Settings.SettingsToken);
            var vol_response = await webApiProxy.GetAsync<TurnosGenericoModel>(String.Format("JugadorTurnoAsignacion/ListMobile?Fecha={0}&IdGenero={1}&IdCategoria={2}&pageNumber={3}&itemsPerPage={4}", Fecha, SelectedGenero.IdGenero, SelectedCategoria.IdCategoria, 0, 1));
            // A null, non-OK or incorrect response ends the method silently and the current page
            // stays shown.
            if (vol_response != null && vol_response.StatusCode == HttpStatusCode.OK && vol_response.IsCorrect && vol_response.Data != null)
            {
                var masterpage = (FlyoutPage)Application.Current.MainPage;
                // An individual ranking opens the individual schedule; any other type opens the
                // team schedule, with the same gender, category and date.
                if (vol_response.Data.IdTipoClasificacion == TipoClasificacion.Individual)
                {
                    masterpage.Detail = new TurnoIndividualPage(SelectedGenero.IdGenero, SelectedCategoria.IdCategoria, SelectedDate);
                }
                else
                {
                    masterpage.Detail = new TurnoEquiposPage(SelectedGenero.IdGenero, SelectedCategoria.IdCategoria, SelectedDate);
                }
            }
        }

        /// <summary>
        /// Shows the busy state across both requests, which run one after the other. If one request
        /// fails, that list keeps its previous value and the other list still loads.
        /// </summary>
        public async void LoadLists()
        {
            IsBusy = true;
            var webApiProxy = new WebApiManager("Bearer", Settings.SettingsToken);
            var categorias = await webApiProxy.GetAsync<List<CategoriaModel>>("Categoria/List");
            if (categorias != null && categorias.StatusCode == HttpStatusCode.OK && categorias.IsCorrect && categorias.Data != null)
            {
                CategoriaList = new ObservableCollection<CategoriaModel>(categorias.Data);
                if (vg_IdCategoria > 0)
                {
                    // FirstOrDefault gives null when no category matches the stored id, which
                    // leaves the picker with no selection.
                    SelectedCategoria = CategoriaList.Where(x => x.IdCategoria.Equals(vg_IdCategoria)).FirstOrDefault();
                }
            }
            var generos = await webApiProxy.GetAsync<List<GeneroModel>>("Genero/List");
            if (generos != null && generos.StatusCode == HttpStatusCode.OK && generos.IsCorrect && generos.Data != null)
            {
                GeneroList = new ObservableCollection<GeneroModel>(generos.Data);
                if (vg_IdGenero > 0)
                {
                    SelectedGenero = GeneroList.Where(x => x.IdGenero.Equals(vg_IdGenero)).FirstOrDefault();
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// Replaces the detail with a new invitation page, so the choices made on this screen are
        /// dropped.
        /// </summary>
        public void OnBackCommand()
        {
            var masterpage = (FlyoutPage)Application.Current.MainPage;
            masterpage.Detail = new InvitacionPage();
        }
    }
}

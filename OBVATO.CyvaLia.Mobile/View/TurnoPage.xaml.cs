using System;
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    /// <summary>
    /// TurnoPage Page
    /// </summary>
	public partial class TurnoPage : ContentPage
	{
        #region Constantes

        /// <summary>
        /// Identificador del CarouselView - BannerSuperior
        /// </summary>
        private const String cgs_cvcBannerSuperior = "cvc_bannerSuperior";

        #endregion

        #region Miembros Privados

        /// <summary>
        /// BannerSuperiorViewModel
        /// </summary>
        private BannerSuperiorViewModel vgvm_viewModel;

        /// <summary>
        /// Filtro de género de la lista de turnos
        /// </summary>
        private Byte vgby_IdGenero;

        /// <summary>
        /// Filtro de categoría de la lista de turnos
        /// </summary>
        private Byte vgby_IdCategoria;

        /// <summary>
        /// Filtro de fecha de la lista de turnos
        /// </summary>
        private DateTime vg_Fecha;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public TurnoPage( Byte IdGenero = 0, Byte IdCategoria = 0, DateTime? Fecha = null )
        {
            //Inicializa componentes
            InitializeComponent();

            //Asignación de variables privadas
            this.vgby_IdGenero = IdGenero;
            // Zero is the default when the caller passes no category filter.
            this.vgby_IdCategoria = IdCategoria;
            // With no date given the filter defaults to today; a zero genre or category is passed
            // to the view model as given.
            if ( Fecha != null )
                this.vg_Fecha = Fecha.Value;
            else
                this.vg_Fecha = DateTime.Today;

            //Posición precisa de la página
            this.Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
            // The page draws its own header row with the menu icon and title, so the navigation
            // bar is hidden to avoid a duplicate bar.
            NavigationPage.SetHasNavigationBar(this, false);

            //Carga del color de fondo de la página
            this.SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);

            //Asignación del color para los componentes de navegación
            this.SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }

        #endregion

        #region Miembros Protegidos

        /// <summary>
        /// Tareas al cargar la página
        /// </summary>
        protected override void OnAppearing()
        {
            //Hereda las tareas de la clase base
            base.OnAppearing();

            //Carga el ViewModel de la página
            this.vgvm_viewModel = new TurnoViewModel(this.vgby_IdGenero, this.vgby_IdCategoria,
                this.vg_Fecha, ResourceHelper.GetResource("Turnos"),
                (FlyoutPage)Application.Current.MainPage);
            // The view model is rebuilt on every appearance from the constructor filters, so
            // selections made in the pickers are not carried over after leaving and returning.
            this.BindingContext = this.vgvm_viewModel;

            //Carga los eventos del banner superior
            this.LoadBannerEvents();
        }

        /// <summary>
        /// Tareas al retirarse de la página
        /// </summary>
        protected override void OnDisappearing()
        {
            //Hereda las tareas de la clase base
            base.OnDisappearing();

            //Desactiva la rotación del banner
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        #endregion

        #region Miembros Privados

        /// <summary>
        /// Carga los eventos del banner superior
        /// </summary>
        private void LoadBannerEvents()
        {
            // The lookup uses the x:Name from the XAML; if that name changes, FindByName returns
            // null and the position is silently no longer saved.
            CarouselViewControl cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);

            // Called from OnAppearing, so each time the page reappears another PositionSelected
            // handler is attached to the same control; each one writes the same value.
            if (cvc_bannerSuperior != null)
            {
                //Evento de cambio de posición de la galería de banner superior
                cvc_bannerSuperior.PositionSelected += (sender, x) =>
                {
                    //Guarda la posición en que se ha quedado la animación
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }

        #endregion

        #region Aceptar Comandos

        /// <summary>
        /// Sobreescritura del método del botón Back
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = App.GetHomePage();

            // Returning true consumes the press so the platform does not pop or close the app;
            // navigation back is done solely by swapping the flyout Detail to the home page.
            return true;
        }

        #endregion

    }
}

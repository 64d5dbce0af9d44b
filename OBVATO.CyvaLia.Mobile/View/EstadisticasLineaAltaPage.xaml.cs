using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstadisticasLineaAltaPage : ContentPage
    {
        #region PRIVATE CONSTANTS
        private const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        private const string cgs_WhiteColor = "#ffffff";
        #endregion

        #region PRIVATE VARIABLES
        private EstadisticasLineaAltaPageViewModel vgvm_viewModel;
        private int vgi_IdTorneo;
        #endregion

        #region CONSTRUCTOR
        public EstadisticasLineaAltaPage(int IdTorneo)
        {
            vgi_IdTorneo = IdTorneo;

            InitializeComponent();

            // Relleno la pantalla
            this.Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);

            // Ocultar la cabecera por defecto
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(NavigationPage.BarTextColorProperty, Color.White);
            this.SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);

            // Asigno el evento de seleccion del item
            ListView list_items = this.FindByName<ListView>("EstadisticaList");
            // The selection handler is attached only when a ListView with this name exists in the
            // page.
            if (list_items != null)
            {
                list_items.ItemSelected += OnEstadisticaSelected;
            }            
        }
        #endregion

        #region OVERRIDE METHODS
        /// <summary>
        /// Método que se lanza al aparecer la página
        /// </summary>
        protected override void OnAppearing()
        {            
            // Base
            base.OnAppearing();
            // A new view model is built on every appearance, so the list is reloaded each time the
            // page is shown again.
            vgvm_viewModel = new EstadisticasLineaAltaPageViewModel(vgi_IdTorneo, ResourceHelper.GetResource("LineaAlta"), Application.Current.MainPage as FlyoutPage);
            vgvm_viewModel.NoHayResultados += () =>
            {
                DisplayAlert("Información", "No hay resultados.", "Aceptar");
            };
            BindingContext = vgvm_viewModel;
            LoadBannerEvents();
        }

        protected override void OnDisappearing()
        {
            // Base
            base.OnDisappearing();
            // Stops the banner rotation while the page is hidden. This relies on OnAppearing
            // having created the view model first.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }
        #endregion

        #region PUBLIC METHODS
        public void ShowMessage(string pls_message, string pls_title, string pls_button)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DisplayAlert(pls_title, pls_message, pls_button);
            });
        }
        #endregion

        #region PRIVATE EVENTS
        private void EstadisticaList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Each page brings groups, so the next page is asked for once the header of one of the
            // last two groups appears, as the other paged lists do with their last two rows.
            var index = vgvm_viewModel.GroupedList.IndexOf(e.Item as Model.GroupedEstadisticasLineaAltaModel);

            if (vgvm_viewModel.GroupedList.Count - 2 <= index)
            {
                vgvm_viewModel.AddNextPageData();
            }
        }

        private void OnEstadisticaSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView list = (ListView)sender;
            
            // Clearing the selection keeps the row from staying highlighted and lets the same row
            // be tapped again. This raises ItemSelected once more with a null item, which this
            // handler tolerates.
            list.SelectedItem = null;
        }

        /// <summary>
        /// Método que carga los eventos del banner superior
        /// </summary>
        private void LoadBannerEvents()
        {
            CarouselViewControl cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);
            if (cvc_bannerSuperior != null)
            {
                // This handler is added each time LoadBannerEvents runs.
                cvc_bannerSuperior.PositionSelected += (object e, PositionSelectedEventArgs x) =>
                {
                    // The banner position is stored on App, so it outlives this page instance.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }

        }
        /// <summary>
        /// Método que evita la navegación hacia atrás del botón de android
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            (Xamarin.Forms.Application.Current.MainPage as FlyoutPage).Detail = new TorneosPage(Flujo.EstadisticasLineaAlta);
            // Returning true consumes the Android back press, so the replaced Detail page is the
            // only navigation that happens.
            return true;
        }
        #endregion
    }

}

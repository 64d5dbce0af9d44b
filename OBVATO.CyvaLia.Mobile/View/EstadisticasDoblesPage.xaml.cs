/*
 * Shows doubles statistics for one tournament event. The constructor stores the tournament, event,
 * category, gender and event name, then styles the page. Each time the page appears, it builds a
 * view model from those values and the app's flyout page, binds the list to the view model's
 * collection, shows an alert when there are no results, and tracks the banner carousel's position.
 * More data is loaded as rows near the end of the list come into view. The back button swaps the
 * flyout detail back to the events page instead of popping navigation.
 */
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Plugin.Settings.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstadisticasDoblesPage : ContentPage
    {
        #region "Constantes"
        /// <summary>
        /// This must match the x:Name of the carousel in the XAML, or LoadBannerEvents finds
        /// nothing.
        /// </summary>
        private const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        private const string cgs_WhiteColor = "#ffffff";
        #endregion

        #region "Variables"
        private EstadisticasDoblesViewModel vgvm_viewModel;
        private int vgi_IdTorneo;
        private int vgi_IdEvento;
        private byte vgby_IdCategoria;
        private byte vgby_IdGenero;
        private string vgs_NombreEvento;

        private ListView vg_EstadisticasList;
        #endregion

        #region "Constructor"
        public EstadisticasDoblesPage(int IdTorneo, int IdEvento, byte IdCategoria, byte IdGenero,
            string NombreEvento)
        {
            vgi_IdTorneo = IdTorneo;
            vgi_IdEvento = IdEvento;
            vgby_IdCategoria = IdCategoria;
            vgby_IdGenero = IdGenero;
            vgs_NombreEvento = NombreEvento;
            
            InitializeComponent();
            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.FromHex(ConfigurationColor.MenuBodyBackgroundColor);
            SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }
        #endregion

        #region "Eventos"
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The application's MainPage must be a FlyoutPage, or this cast throws. Because this
            // runs on every appearance, the view model and its data are rebuilt each time the page
            // is shown.
            vgvm_viewModel = new EstadisticasDoblesViewModel(vgi_IdTorneo, vgi_IdEvento, vgby_IdCategoria, vgby_IdGenero,
                vgs_NombreEvento, (FlyoutPage)Application.Current.MainPage);

            vg_EstadisticasList = this.FindByName<ListView>("EstadisticasList");

            // FindByName returns null when the XAML has no element with this name, so binding is
            // skipped then.
            if (vg_EstadisticasList != null)
            {
                vg_EstadisticasList.ItemsSource = vgvm_viewModel.getEstadisticasListModelEntity();
                vg_EstadisticasList.ItemSelected += OnEstadisticaSelected;

            }

            vgvm_viewModel.NoHayResultados += () =>
            {
                DisplayAlert("Información", "No hay resultados.", "Aceptar");
            };


            BindingContext = vgvm_viewModel;

            LoadBannerEvents();
        }

        private void EstadisticasList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            EstadisticasDetalleGenericoModel item = e.Item
                as EstadisticasDetalleGenericoModel;

            int position = vgvm_viewModel.getEstadisticasListModelEntity().
                IndexOf(item);

            // Requests the next page once an item within the last two appears. With 20 items,
            // positions 18 and 19 trigger it. An item not found gives -1, which triggers only when
            // the count is 0 or 1.
            if (vgvm_viewModel.getEstadisticasListModelEntity().Count - 2 <= position)
            {
                vgvm_viewModel.AddNextPageData();

            }
        }
        #endregion

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Banner rotation is switched off while the page is hidden.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;

        }

        public void ShowMessage(string pls_message, string pls_title, string pls_button)
        {
            // Runs the alert on the UI thread so this can be called from background threads.
            Device.BeginInvokeOnMainThread(() => {

                DisplayAlert(pls_title, pls_message, pls_button);

            });
        }

        private void OnEstadisticaSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var list = (ListView)sender;
            // Clearing the selection keeps the tapped row from staying highlighted.
            list.SelectedItem = null;
        }

        #region "carrusel"
        private void LoadBannerEvents()
        {
            var cvc_bannerSuperior = this.FindByName<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>
                (cgs_cvcBannerSuperior);

            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += (object e, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs x) =>
                {
                    // Saves the carousel's position in the static App field each time a new banner
                    // is selected.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }
        #endregion

        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new EventosPage(vgi_IdTorneo, vgby_IdGenero, vgby_IdCategoria);
            // Returning true marks the back press as handled, so the default navigation pop does
            // not also run. Note the argument order: gender comes before category.
            return true;
        }


    }
}

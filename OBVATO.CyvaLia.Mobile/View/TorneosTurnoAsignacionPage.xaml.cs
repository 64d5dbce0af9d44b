/*
 * Shows a tournament list inside the app's flyout page. Each time the page appears it builds a new
 * view model, binds it and hooks the top banner carousel so the carousel's position is stored
 * app-wide. Picking a tournament replaces the flyout detail with a GeneroPage for that tournament
 * in the turn-assignment flow, and the back button sets the detail back to the home page.
 */
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TorneosTurnoAsignacionPage : ContentPage
    {
        const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";

        BannerSuperiorViewModel vgvm_viewModel;

        public TorneosTurnoAsignacionPage()
        {
            InitializeComponent();
            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);

            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            SetValue(NavigationPage.BarTextColorProperty, Color.White);

            // The list is found by name and checked for null, so the page still builds if the XAML
            // has no element named lv_torneos.
            var lv_torneos = this.FindByName<ListView>("lv_torneos");
            if (lv_torneos != null)
            {
                lv_torneos.ItemSelected += OnTorneoSelected;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A new view model is made on every appearance, so each return to the page rebuilds
            // its data instead of reusing the last instance.
            vgvm_viewModel = new TorneoTurnoAsignacionViewModel(
                ResourceHelper.GetResource("Torneos"),
                (FlyoutPage)Application.Current.MainPage);

            BindingContext = vgvm_viewModel;

            LoadBannerEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Switches off rotation on the view model that OnAppearing built, so the banner stops
            // while the page is hidden.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        private void OnTorneoSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var mainPage = (FlyoutPage)Application.Current.MainPage;
            var torneo = (TorneoModel)e.SelectedItem;
            // Navigation swaps the flyout's Detail instead of pushing a page, so no navigation
            // stack builds up.
            mainPage.Detail = new GeneroPage(torneo.IdTorneo, Flujo.TurnoAsignacion);
        }

        private void LoadBannerEvents()
        {
            var cvc_bannerSuperior = this.FindByName<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>(cgs_cvcBannerSuperior);
            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += (object sender, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs args) =>
                {
                    // Copies the selected position into the app-wide App.BannerSuperiorPosition
                    // each time the carousel reports a selection.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }

        protected override bool OnBackButtonPressed()
        {
            var mainPage = (FlyoutPage)Application.Current.MainPage;
            mainPage.Detail = App.GetHomePage();

            // Returning true marks the back press as handled, so the platform skips its default
            // back action once the detail is reset.
            return true;
        }
    }
}

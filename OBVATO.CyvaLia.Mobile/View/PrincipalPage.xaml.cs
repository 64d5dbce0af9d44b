/*
 * Shows the home page, whose top banner carousel is driven by a BannerSuperiorViewModel rebuilt
 * each time the page appears. On appearing, it binds that view model and hooks the named carousel
 * so that each selected position is saved to App.BannerSuperiorPosition. On disappearing, it turns
 * banner rotation off. Padding and the hidden navigation bar come from App's per-platform values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.ViewModel;
using OBVATO.CyvaLia.Mobile.Helpers;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrincipalPage : ContentPage
    {
        #region "Atributos"

        /// <summary>
        /// Must match the x:Name of the carousel in the page's XAML, or LoadBannerEvents finds
        /// nothing to hook.
        /// </summary>
        private const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";

        private BannerSuperiorViewModel vgvm_viewModel;

        private const string cgs_title = "¡Bienvenidos!";

        #endregion "Atributos"

        #region "Constructor"

        public PrincipalPage()
        {
            InitializeComponent();

            // Gives 20 units of top padding on iOS and 0 elsewhere, and 0 at the bottom on every
            // platform.
            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);

            NavigationPage.SetHasNavigationBar(this, false);

            SetValue(VisualElement.BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);

            SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }

        #endregion "Constructor"

        #region "Eventos del Ciclo de Vida"

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The cast requires MainPage to be the flyout by now; while the splash page is still
            // MainPage, it throws InvalidCastException.
            vgvm_viewModel = new BannerSuperiorViewModel(cgs_title, (FlyoutPage)Xamarin.Forms.Application.Current.MainPage);

            BindingContext = vgvm_viewModel;

            LoadBannerEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Uses the view model from the most recent OnAppearing, so OnAppearing must have run
            // first.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        #endregion "Eventos del Ciclo de Vida"

        private void LoadBannerEvents()
        {
            CarouselViewControl cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);

            // FindByName returns null when no element has that name, and in that case no handler
            // is added.
            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += (s, e) =>
                {
                    // Stores the carousel's current index in Preferences, so it persists between
                    // runs.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the back button does not leave
            // this page.
            return true;
        }
    }
}

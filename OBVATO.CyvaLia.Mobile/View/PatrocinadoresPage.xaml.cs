/*
 * Xamarin.Forms page showing a sponsor banner carousel. Each time it appears it builds a new
 * BannerSuperiorViewModel as its binding context and copies the carousel's selected position into
 * App.BannerSuperiorPosition. On disappearing it turns banner rotation off. The back button
 * replaces the flyout's detail with the home page.
 */
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    /// <summary>
    /// Class <c>PatrocinadoresPage</c> constructor page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatrocinadoresPage
    {
        /// <summary>
        /// Replaced on every OnAppearing and null before the first one, so OnDisappearing acts on
        /// the latest instance.
        /// </summary>
        private BannerSuperiorViewModel viewModel;

        const string NombreCarouselSuperior = "cvc_bannerSuperior";
        public PatrocinadoresPage()
        {
            InitializeComponent();
            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            SetValue(NavigationPage.BarTextColorProperty, Color.White);

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The cast throws InvalidCastException if the application's main page is not a
            // FlyoutPage.
            viewModel = new BannerSuperiorViewModel(ResourceHelper.GetResource("Patrocinadores"), (Xamarin.Forms.FlyoutPage)Xamarin.Forms.Application.Current.MainPage);
            this.BindingContext = viewModel;
            LoadBannerEvents();
        }

        /// <summary>
        /// Trigger, fired when the <see cref="PatrocinadoresPage"/> disappears.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            viewModel.BannerSuperiorRotationEnabled = false;
        }

        private void LoadBannerEvents()
        {
            // FindByName returns null when no element carries that name, hence the check below.
            CarouselView.FormsPlugin.Abstractions.CarouselViewControl cvc = this.FindByName<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>(NombreCarouselSuperior);
            if (cvc != null)
            {

                cvc.PositionSelected += (object e, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs x) =>
                {
                    // Stores the carousel's Position in app-wide state rather than reading the
                    // event arguments.
                    App.BannerSuperiorPosition = cvc.Position;
                };
            }
        }

        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = App.GetHomePage();
            // Returning true marks the back press as handled, so default back navigation does not
            // run.
            return true;
        }
    }
}

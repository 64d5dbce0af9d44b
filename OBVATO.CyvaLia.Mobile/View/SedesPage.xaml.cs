/*
 * Shows a page titled from the "Sedes" resource with a top banner carousel. It builds a fresh
 * banner view model each time the page appears and stops its rotation when the page goes away. The
 * carousel's selected position is copied into an app-wide value, and the back button swaps the
 * flyout's detail to the home page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SedesPage : ContentPage
    {
        private BannerSuperiorViewModel vgvm_viewModel;

        /// <summary>
        /// Must match the carousel's x:Name, or FindByName returns null and no position handler is
        /// attached.
        /// </summary>
        private const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";

        public SedesPage()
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

            // The cast requires the app's main page to be a FlyoutPage; otherwise it throws
            // InvalidCastException.
            vgvm_viewModel = new BannerSuperiorViewModel(ResourceHelper.GetResource("Sedes"), (FlyoutPage)Application.Current.MainPage);
            BindingContext = vgvm_viewModel;
            LoadBannerEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only rotation is switched off here, because OnAppearing replaces the view model on
            // the next visit.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        private void LoadBannerEvents()
        {
            var cvc_bannerSuperior = this.FindByName<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>(cgs_cvcBannerSuperior);
            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += (object e, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs x) =>
                {
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }

        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = App.GetHomePage();
            // Returning true marks the back press as handled, so the platform does not pop or
            // close the page.
            return true;
        }
    }
}

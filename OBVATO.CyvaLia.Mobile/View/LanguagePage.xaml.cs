/*
 * Shows a language screen without a navigation bar, padded by the app's top and bottom insets, and
 * bound to a new LanguageViewModel each time it appears; the hardware back button swaps the flyout
 * detail to the home page.
 */
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LanguagePage : ContentPage
	{
        private const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        private LanguageViewModel vgvm_viewModel;
        private const string cgs_title = "Lenguage";
        public LanguagePage ()
		{
			InitializeComponent ();
            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
            NavigationPage.SetHasNavigationBar(this, false);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();            
            // A new view model is built on every appearance, so state from a previous visit is not
            // kept.
            vgvm_viewModel = new LanguageViewModel();
            BindingContext = vgvm_viewModel;
            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void LoadBannerEvents()
        {
            // FindByName returns null when no element has that name, hence the check.
            CarouselViewControl cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);
            if(cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += (object e, PositionSelectedEventArgs x) => {
                    // Keeps the banner's selected position in App-wide state.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }
        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = App.GetHomePage();
            // Returning true marks the back press as handled.
            return true;
        }
    }
}

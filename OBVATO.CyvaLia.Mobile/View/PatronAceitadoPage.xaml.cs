/*
 * Shows a banner page inside the app's flyout shell. Each time the page appears it builds a fresh
 * BannerSuperiorViewModel from the "PatronAceite" resource, binds it, and hooks the carousel so
 * every selected position is saved to App.BannerSuperiorPosition. On disappearing it turns banner
 * rotation off, and the back button swaps the flyout detail to the home page.
 */
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Abstractions;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatronAceitadoPage : ContentPage
    {
        /// <summary>
        /// Matches the x:Name of the carousel in the XAML; FindByName uses it at runtime.
        /// </summary>
        const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        BannerSuperiorViewModel vgvm_viewModel;
        public PatronAceitadoPage()
        {
            InitializeComponent();

            this.Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The cast assumes MainPage is a FlyoutPage; anything else throws
            // InvalidCastException.
            vgvm_viewModel = new BannerSuperiorViewModel(ResourceHelper.GetResource("PatronAceite"), (FlyoutPage)Application.Current.MainPage);
            BindingContext = vgvm_viewModel;
            LoadBannerEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Depends on OnAppearing having run first, since vgvm_viewModel is only assigned
            // there.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        void LoadBannerEvents()
        {
            var lcvc_bannerSuperior = this.FindByName<CarouselViewControl>(PatronAceitadoPage.cgs_cvcBannerSuperior);

            // Without a matching control the page still works; only position tracking is skipped.
            if (lcvc_bannerSuperior != null)
                lcvc_bannerSuperior.PositionSelected += (object e, PositionSelectedEventArgs x) =>
                {
                    App.BannerSuperiorPosition = lcvc_bannerSuperior.Position;
                };
        }

        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = App.GetHomePage();
            // Returning true marks the press as handled, so the default pop does not also run.
            return true;
        }
    }
}

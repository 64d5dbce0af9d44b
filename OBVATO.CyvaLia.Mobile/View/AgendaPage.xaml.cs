/*
 * Shows the agenda screen under a rotating top banner, with no navigation bar and padding taken
 * from the app. Each time the page appears it builds a fresh banner view model, binds it, and
 * records every carousel position change in App.BannerSuperiorPosition; leaving the page stops the
 * rotation.
 */
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgendaPage : ContentPage
    {
        /// <summary>
        /// Must match the x:Name of the carousel in the XAML.
        /// </summary>
        const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        BannerSuperiorViewModel vgvm_viewModel;

        public AgendaPage()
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

            // The cast throws if the main page is not a FlyoutPage.
            vgvm_viewModel = new BannerSuperiorViewModel(ResourceHelper.GetResource("Agenda"), (FlyoutPage)Application.Current.MainPage);
            BindingContext = vgvm_viewModel;

            LoadBannerEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops the banner rotating while the page is hidden.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        private void LoadBannerEvents()
        {
            var cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);

            // Without a matching element, banner positions are not recorded.
            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += (o, e) =>
                {
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }

        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = App.GetHomePage();
            // Returning true consumes the back press, so the home page replaces the detail instead
            // of the default back action.
            return true;
        }
    }
}

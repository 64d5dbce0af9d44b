/*
 * A Xamarin.Forms page without a navigation bar that shows a top banner carousel. Each time it
 * appears, it builds a fresh BannerSuperiorViewModel from the "Comunicado" resource text and the
 * app's FlyoutPage, binds it, and wires the carousel so every selected position is stored in
 * App.BannerSuperiorPosition. When the page disappears, rotation is switched off on the current
 * view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;

using CarouselView.FormsPlugin.Abstractions;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComunicadoPage : ContentPage
    {
        /// <summary>
        /// Must match the carousel's x:Name in the XAML; if not, FindByName returns null and no
        /// position handler is attached.
        /// </summary>
        const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        private BannerSuperiorViewModel vgvm_viewModel;

        public ComunicadoPage()
        {
            InitializeComponent();

            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom); // thickness is (left, top, right, bottom)
            SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);

            SetValue(NavigationPage.BarTextColorProperty, Color.White);
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Casts MainPage to FlyoutPage, so this throws InvalidCastException if the main page
            // is any other type.
            vgvm_viewModel = new BannerSuperiorViewModel(ResourceHelper.GetResource("Comunicado"), (FlyoutPage)Application.Current.MainPage);
            BindingContext = vgvm_viewModel;

            LoadBannerEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Only the view model created by the latest OnAppearing is stopped here.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        private void LoadBannerEvents()
        {
            CarouselViewControl cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);

            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += (sender, e) =>
                {
                    // Stores the chosen index in the static App.BannerSuperiorPosition, so the
                    // value outlives this page instance.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }

        protected override bool OnBackButtonPressed()
        {
                ((FlyoutPage)Application.Current.MainPage).Detail = App.GetHomePage();

                // Returning true consumes the back press, so the platform performs no default back
                // navigation and the home page replaces the detail instead.
                return true;
        }
    }
}

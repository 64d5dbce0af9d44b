/*
 * Sets up an invitation screen with a top banner carousel. Each time the page appears it creates a
 * fresh banner view model from the "Invitacion" resource and the app's flyout main page, binds it,
 * and saves the carousel's selected position in shared App state. Banner rotation is switched off
 * when the page disappears, and the hardware back button swaps the flyout detail to the home page.
 */
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitacionPage : ContentPage
    {
        #region Controles

        #region Banner

        /// <summary>
        /// Name looked up in the XAML to find the carousel control.
        /// </summary>
        private const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";

        #endregion

        #endregion

        BannerSuperiorViewModel vgvm_viewModel;
        public InvitacionPage()
        {
            InitializeComponent();

            this.Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
            this.SetValue(Xamarin.Forms.VisualElement.BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            this.SetValue(Xamarin.Forms.NavigationPage.BarTextColorProperty, Xamarin.Forms.Color.White);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The cast requires MainPage to be a FlyoutPage, otherwise it throws
            // InvalidCastException.
            vgvm_viewModel = new BannerSuperiorViewModel(ResourceHelper.GetResource("Invitacion")
                                                        , (Xamarin.Forms.FlyoutPage)Xamarin.Forms.Application.Current.MainPage);
            BindingContext = vgvm_viewModel;

            LoadBannerEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Rotation is switched off only on the current model; the next OnAppearing replaces
            // it.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        #region Eventos de estructura

        private void LoadBannerEvents()
        {
            try
            {
                var cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);
                // The chosen position is copied into App-wide state whenever the user changes
                // slide.
                if (cvc_bannerSuperior != null) cvc_bannerSuperior.PositionSelected += (e, x) => { App.BannerSuperiorPosition = cvc_bannerSuperior.Position; };
            }
            catch { }
        }

        #endregion

        protected override bool OnBackButtonPressed()
        {
            ((Xamarin.Forms.FlyoutPage)Xamarin.Forms.Application.Current.MainPage).Detail = App.GetHomePage();
            
            // Returning true marks the press as handled, so the platform does not run its own back
            // action.
            return true;
        }
    }
}

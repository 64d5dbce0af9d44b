/*
 * Shows a guest page whose top carousel gets a template built in code and binds to a view model
 * that is created anew each time the page appears. The view model receives a resource string and
 * the app's flyout main page. The carousel's selected position is copied into an app-wide value,
 * and banner rotation is switched off when the page disappears. The back button swaps the flyout
 * detail for the home page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OBVATO.CyvaLia.Mobile.ViewModel;
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Helpers;


namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitadosPage : ContentPage
    {

        #region SECCIÓN: CONSTANTES
        const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        #endregion SECCIÓN:

        #region SECCIÓN: VARIABLES GLOBALES
        BannerSuperiorViewModel vgvm_viewModel;
        #endregion SECCIÓN:

        #region CONSTRUCTOR
        public InvitadosPage()
        {
            InitializeComponent();
            // Unlike LoadBannerEvents, this lookup is not null-checked, so the carousel named by
            // the constant must exist in the XAML.
            this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior).ItemTemplate = CrearPlantillaBanner();
            this.Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
            NavigationPage.SetHasNavigationBar(this, false);
            this.SetValue(VisualElement.BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            this.SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }
        #endregion CONSTRUCTOR

        #region METODOS
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cast requires the application's main page to be a FlyoutPage.
            vgvm_viewModel = new BannerSuperiorViewModel(ResourceHelper.GetResource("InvitadosEspeciales2019"),
                                                         (FlyoutPage)Application.Current.MainPage);
            this.BindingContext = vgvm_viewModel;
            LoadBannerEvents();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops banner rotation while the page is hidden.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }
        void LoadBannerEvents()
        {
            CarouselViewControl cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);
            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += (object e, PositionSelectedEventArgs x) => 
                {
                    // Copies the carousel position into the app-wide App.BannerSuperiorPosition
                    // whenever a position is selected.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }
        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = App.GetHomePage();
            // Returning true marks the back press as handled, so default back navigation does not
            // also run.
            return true;
        }
        #endregion METODOS
    }
}

/*
 * Shows a list of tournaments and, when one is selected, replaces the flyout's detail page with
 * the page that fits the flow given at construction. On each appearance the page builds a new view
 * model as its binding context and hooks the top banner carousel so that its position is copied
 * into App. Disappearing turns banner rotation off, and the back button puts the home page back as
 * the detail.
 */
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Abstractions;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TorneosPage : ContentPage
    {
        //CONSTANTES
        const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        //VARIABLES
        BannerSuperiorViewModel vgvm_viewModel;
        /// <summary>
        /// Flow chosen by the caller; it decides which page a selected tournament opens.
        /// </summary>
        Flujo vg_flujo;

        public TorneosPage(Flujo flujo)
        {
            InitializeComponent();
            vg_flujo = flujo;
            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);

            NavigationPage.SetHasNavigationBar(this, false);
            this.SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            this.SetValue(NavigationPage.BarTextColorProperty, Color.White);

            ListView listaTorneos = this.FindByName<ListView>("lv_torneos");
            if (listaTorneos != null)
            {
                // Attached once in the constructor, so returning to this page does not add a
                // second selection handler.
                listaTorneos.ItemSelected += OnTorneoSelected;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            //Asignar viewmodel
            this.vgvm_viewModel = new TorneoViewModel(Helpers.ResourceHelper.GetResource("Torneos"), (FlyoutPage)App.Current.MainPage);
            this.BindingContext = vgvm_viewModel;

            LoadBannerEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Relies on OnAppearing having already assigned the view model.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        void OnTorneoSelected(object sender, SelectedItemChangedEventArgs e)
        {
            FlyoutPage masterDetail = (FlyoutPage)App.Current.MainPage;
            TorneoModel torneo = (TorneoModel)e.SelectedItem;

            // The high-line statistics flow goes straight to its page, and every other flow goes
            // to the gender page, which also receives the flow.
            if (vg_flujo == Flujo.EstadisticasLineaAlta)
                masterDetail.Detail = new EstadisticasLineaAltaPage(torneo.IdTorneo);
            else
                masterDetail.Detail = new GeneroPage(torneo.IdTorneo, vg_flujo);
        }

        void LoadBannerEvents()
        {
            CarouselViewControl cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);

            if (cvc_bannerSuperior != null)
                cvc_bannerSuperior.PositionSelected += (e, x) =>
                {
                    // Keeps the banner position in App-wide state.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };

        }

        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)App.Current.MainPage).Detail = App.GetHomePage();
            // Returning true marks the back press as handled, so the default back navigation does
            // not also run.
            return true;
        }
    }
}

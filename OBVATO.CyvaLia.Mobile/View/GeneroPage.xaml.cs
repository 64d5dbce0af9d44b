/*
 * Lists GeneroModel items for one tournament and moves between screens by replacing the Detail of
 * the app's FlyoutPage. The constructor keeps the tournament id and Flujo for later navigation and
 * hooks list selection. Each OnAppearing binds a new GeneroViewModel and hooks the banner
 * carousel, and OnDisappearing turns off that model's banner rotation. Picking an item opens
 * CategoriaPage, and back opens TorneosPage or the home page, depending on the Flujo.
 */
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneroPage : ContentPage
    {
        #region Var

        #region Constantes
        /// <summary>
        /// x:Name of the carousel that LoadBannerEvents looks up.
        /// </summary>
        const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        #endregion

        #region Globales
        private BannerSuperiorViewModel vgvm_viewModel;
        private int vgi_IdTorneo;
        private Flujo vg_flujo;
        #endregion

        #endregion
        public GeneroPage(int IdTorneo, Flujo flujo)
        {
            InitializeComponent();

            vgi_IdTorneo = IdTorneo;
            vg_flujo = flujo;

            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);

            NavigationPage.SetHasNavigationBar(this, false);

            SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            SetValue(NavigationPage.BarTextColorProperty, Color.White);

            ListView generoList = this.FindByName<ListView>("lv_genero");
            if (generoList != null)
            {
                // If no element named lv_genero exists, selecting an item navigates nowhere.
                generoList.ItemSelected += OnGeneroSelected;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Built again on every appearance; the cast requires MainPage to be a FlyoutPage.
            vgvm_viewModel = new GeneroViewModel(vg_flujo, ResourceHelper.GetResource("Genero"), (FlyoutPage)Application.Current.MainPage);

            BindingContext = vgvm_viewModel;

            LoadBannerEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Needs OnAppearing to have run first, since vgvm_viewModel is only assigned there.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false; 
        }

        private void OnGeneroSelected(object sender, SelectedItemChangedEventArgs e)
        {
            FlyoutPage mainPage = (FlyoutPage)Application.Current.MainPage;
            Model.GeneroModel item = (Model.GeneroModel)e.SelectedItem;

            mainPage.Detail = new CategoriaPage(vgi_IdTorneo, item.IdGenero, vg_flujo);
        }

        private void LoadBannerEvents()
        {
            var controlSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);

            if (controlSuperior != null)
            {
                controlSuperior.PositionSelected += (s, e) =>
                {
                    // Keeps the carousel position in App, so it outlives this page.
                    App.BannerSuperiorPosition = controlSuperior.Position;
                };
            }
        }

        protected override bool OnBackButtonPressed()
        {
            FlyoutPage mainPage = (FlyoutPage)Application.Current.MainPage;
            if (vg_flujo == Flujo.EstadisticasPorEvento)
            {
                mainPage.Detail = new TorneosPage(vg_flujo);
            }
            else
            {
                mainPage.Detail = App.GetHomePage();
            }

            // Returning true cancels the default back navigation in favour of the Detail swap
            // above.
            return true;
        }
    }
}

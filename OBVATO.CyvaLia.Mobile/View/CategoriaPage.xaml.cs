/*
 * Shows the categories of one tournament and, when one is picked, replaces the flyout's Detail
 * page with the next step of the current flow. The constructor keeps the tournament, gender and
 * flow for later navigation and hooks list selection. Each time the page appears it builds a new
 * view model and binds it, then wires the banner carousel. Disappearing turns off banner rotation
 * on that view model, so OnAppearing must have run first.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Model;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoriaPage : ContentPage
    {
        /// <summary>
        /// Name of the banner carousel in the XAML, looked up at run time.
        /// </summary>
        private const String cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        private BannerSuperiorViewModel vgvm_viewModel;
        private Int32 vgi_IdTorneo;
        private Byte vgby_IdGenero;
        private Flujo vg_flujo;
        public CategoriaPage(Int32 IdTorneo, Byte IdGenero, Flujo flujo)
        {
            InitializeComponent();

            vgi_IdTorneo = IdTorneo;
            vgby_IdGenero = IdGenero;
            vg_flujo = flujo;

            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);

            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            SetValue(NavigationPage.BarTextColorProperty, Color.White);

            ListView lv_categorias = this.FindByName<ListView>("lv_categorias");
            if (lv_categorias != null)
            {
                lv_categorias.ItemSelected += OnCategoriaSelected;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A new view model is built on every appearance, so the list reloads when the page
            // returns. The cast throws if the main page is not a FlyoutPage.
            vgvm_viewModel = new CategoriaViewModel(vgi_IdTorneo, vg_flujo, ResourceHelper.GetResource("Categorias"), (FlyoutPage)Application.Current.MainPage);
            BindingContext = vgvm_viewModel;

            LoadBannerEvents();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }
        private void OnCategoriaSelected(object sender, SelectedItemChangedEventArgs e)
        {
            FlyoutPage mp_mainPage = (FlyoutPage)Application.Current.MainPage;
            CategoriaModel categoria = (CategoriaModel)e.SelectedItem;

            // Only the per-event statistics flow opens the events page; every other flow opens the
            // team turns page for today's date.
            if (vg_flujo == Flujo.EstadisticasPorEvento)
            {
                mp_mainPage.Detail = new EventosPage(vgi_IdTorneo, vgby_IdGenero, categoria.IdCategoria);
            }
            else
            {
                mp_mainPage.Detail = new TurnoEquiposPage(vgby_IdGenero, categoria.IdCategoria, DateTime.Today);
            }
        }
        private void LoadBannerEvents()
        {
            CarouselView.FormsPlugin.Abstractions.CarouselViewControl cvc_bannerSuperior = this.FindByName<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>(cgs_cvcBannerSuperior);
            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += (object e, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs x) =>
                {
                    // Keeps the selected banner position in shared App state.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }
        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new GeneroPage(vgi_IdTorneo, vg_flujo);
            // Returning true marks the back press as handled, so the platform does nothing
            // further; the gender page for the same tournament and flow replaces this page
            // instead.
            return true;
        }
    }
}

/*
 * Xamarin.Forms page that lists turns for one gender, category and date. The constructor stores
 * those filters and sets up layout and list selection. Each time the page appears it builds a new
 * TurnoEquiposViewModel from the filters, binds the list to it and shows an alert when the view
 * model reports no results. Rows near the end of the list ask the view model for the next page.
 * The back button sends the flyout detail to TurnoPage with the same filters.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using OBVATO.CyvaLia.Mobile.ViewModel;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;

namespace OBVATO.CyvaLia.Mobile.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TurnoEquiposPage : ContentPage
	{
		TurnoEquiposViewModel viewModel;

        /// <summary>
        /// Filters kept for the view model built in OnAppearing and for the TurnoPage opened on
        /// back.
        /// </summary>
        Byte IdCategoria = 0;
        Byte IdGenero = 0;
        DateTime Fecha;

        const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        const string cgs_WhiteColor = "#ffffff";

        public TurnoEquiposPage (Byte IdGenero, Byte IdCategoria, DateTime Fecha)
		{
            this.IdCategoria = IdCategoria;
            this.IdGenero = IdGenero;
            this.Fecha = Fecha;
            
            InitializeComponent ();

            // Pads top and bottom by the app-wide values, since the navigation bar is hidden.
            this.Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
            NavigationPage.SetHasNavigationBar(this, false);

            SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            this.SetValue(NavigationPage.BarTextColorProperty, Color.White);

            var TurnoList = this.FindByName<ListView>("TurnoList");
            if (TurnoList != null)
                TurnoList.ItemSelected += OnEstadisticaSelected;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The main page is cast to FlyoutPage, so this page expects to be shown inside one.
            viewModel = new TurnoEquiposViewModel(IdCategoria, IdGenero, Fecha,
                                                  ResourceHelper.GetResource("Turnos"),
                                                  (FlyoutPage)Application.Current.MainPage);

            var TurnoList = this.FindByName<ListView>("TurnoList");
            if (TurnoList != null)
                TurnoList.ItemsSource = viewModel.getTurnoList();

            viewModel.NoHayResultados += () =>
            {
                this.DisplayAlert("Información", "No hay resultados.", "Aceptar");
            };

            BindingContext = viewModel;

            LoadBannerEvents();
        }

        private void TurnoList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            TurnosGenericoDetalleModel lTurnosGenericoDetalleModel = e.Item as TurnosGenericoDetalleModel;

            // IndexOf gives -1 when the item is not in the list.
            int index = viewModel.getTurnoList().IndexOf(lTurnosGenericoDetalleModel);

            // Loads more once one of the last two rows appears. With 20 rows, index 18 or 19
            // triggers it.
            if (viewModel.getTurnoList().Count - 2 <= index)
            {
                viewModel.AddNextPageData();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Stops banner rotation while the page is hidden. This needs OnAppearing to have set
            // viewModel first.
            viewModel.BannerSuperiorRotationEnabled = false;
        }

        public void ShowMessage(string pls_message, string pls_title, string pls_button)
        {
            Device.BeginInvokeOnMainThread(() => { DisplayAlert(pls_title, pls_message, pls_button); });
        }

        void OnEstadisticaSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        private void LoadBannerEvents()
        {

            CarouselView.FormsPlugin.Abstractions.CarouselViewControl cvc_bannerSuperior =
                this.FindByName<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>(cgs_cvcBannerSuperior);

            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected +=
                ((object e, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs x) => {
                    // Keeps the banner position in shared App state.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                });
            }

        }

        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new TurnoPage(IdGenero, IdCategoria, this.Fecha);

            // Returning true cancels the default back navigation.
            return true;
        }
    }
}

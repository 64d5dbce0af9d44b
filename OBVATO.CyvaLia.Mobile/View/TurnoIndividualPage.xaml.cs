/*
 * Shows a list of turnos filtered by genero, categoria and date, inside the app's FlyoutPage. The
 * filter values are stored at construction, and each time the page appears they are used to build
 * a new TurnoIndividualViewModel, whose list becomes the ListView source and whose instance
 * becomes the binding context. When one of the last two rows scrolls into view, the next page of
 * data is requested from the view model. The top banner carousel writes its selected position to
 * App, and the back button swaps the flyout detail back to TurnoPage instead of popping.
 */
using System;

using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TurnoIndividualPage : ContentPage
	{
        #region Constantes
        const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        const string cgs_WhiteColor = "#ffffff";
        #endregion

        #region Interfaz
        /// <summary>
        /// Replaced on every OnAppearing, so the scroll handler and OnDisappearing always act on
        /// the most recent instance.
        /// </summary>
        TurnoIndividualViewModel vgvm_viewModel;
        #endregion

        /// <summary>
        /// Kept so OnAppearing can rebuild the view model and the back button can recreate
        /// TurnoPage with the same selection.
        /// </summary>
        private byte vgby_IdCategoria;
        private byte vgby_IdGenero;
        private DateTime vg_Fecha;

        public TurnoIndividualPage(byte IdGenero,byte IdCategoria,DateTime Fecha)
        {
            vgby_IdCategoria = IdCategoria;
            vgby_IdGenero = IdGenero;
            vg_Fecha = Fecha;
            InitializeComponent();
            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
            NavigationPage.SetHasNavigationBar(this, false);
            this.SetValue(BackgroundColorProperty, Helpers.ConfigurationColor.MenuBodyBackgroundColor);
            this.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            var turnoList = this.FindByName<ListView>("TurnoList");

            if (turnoList != null)
            {
                turnoList.ItemSelected += OnEstadisticaSelected;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cast throws InvalidCastException if the application's MainPage is not a
            // FlyoutPage.
            vgvm_viewModel = new TurnoIndividualViewModel(vgby_IdCategoria,vgby_IdGenero,vg_Fecha,Helpers.ResourceHelper.GetResource("Turnos"),(FlyoutPage)Application.Current.MainPage);
            var turnoList = this.FindByName<ListView>("TurnoList");

            if (turnoList != null)
            {
                turnoList.ItemsSource = vgvm_viewModel.getTurnoList();
            }
            // Subscribed on the fresh view model, so handlers added on earlier appearances stay
            // with the discarded instances.
            vgvm_viewModel.NoHayResultados += () => { this.DisplayAlert("Información", "No hay resultados.", "Aceptar"); };
            BindingContext = vgvm_viewModel;
            LoadBannerEvents();
        }

        void TurnoList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = e.Item as TurnosGenericoDetalleModel;
            var item_index = vgvm_viewModel.getTurnoList().IndexOf(item);

            // With 20 rows, index 18 or 19 triggers a load and index 17 does not; IndexOf returns
            // -1 for an item not found in the list.
            if (vgvm_viewModel.getTurnoList().Count - 2 <= item_index)
            {
                vgvm_viewModel.AddNextPageData();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops banner rotation while the page is hidden; the next appearance creates a new
            // view model.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;

        }

        public void ShowMessage(string pls_message, string pls_title, string pls_button)
        {
            // Marshals the alert to the UI thread so this can be called from background work.
            Device.BeginInvokeOnMainThread(() =>
            {
                DisplayAlert(pls_title, pls_message, pls_button);
            });
        }

        void OnEstadisticaSelected(object sender, SelectedItemChangedEventArgs e)
        {
            //This way, if the page comes back to view underneath the detail page after the detail page is popped it doesn't come loaded as the last item to be clicked on. 
            ((ListView)sender).SelectedItem = null;
        }

        void LoadBannerEvents()
        {
            var cvc_bannerSuperior = this.FindByName<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>(cgs_cvcBannerSuperior);

            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += (object e, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs x) =>
                {
                    // Records the carousel position in App each time a slide is selected.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }

        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new TurnoPage(vgby_IdGenero,vgby_IdCategoria,vg_Fecha);
            // Returning true consumes the back press, so only the Detail swap above takes effect.
            return true;
        }
    }
}

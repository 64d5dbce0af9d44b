/*
 * Shows a paged list of individual statistics for one tournament, event, category and gender
 * inside the app's flyout layout. The constructor only stores the identifiers and sets up the page
 * chrome. Each time the page appears, a new view model is built from those identifiers, its list
 * is bound to the ListView, and the banner carousel is hooked up. Rows near the end of the list
 * request the next page of data. The back button replaces the flyout detail with the events page
 * instead of popping the navigation stack.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Abstractions;
using Plugin.Multilingual;

using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.ViewModel;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstadisticasIndividualListViewPage
        : ContentPage
    {
        // CarouselView...
        private const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        private const string cgs_WhiteColor = "#ffffff";

        /// <summary>
        /// Recreated on every appearance, so it is null until OnAppearing first runs.
        /// </summary>
        private EstadisticasIndividualListViewViewModel vgvm_viewModel;

        private int vgi_IdTorneo;
        private int vgi_IdEvento;
        private byte vgby_IdCategoria;
        private byte vgby_IdGenero;
        private string vgs_NombreEvento;

        /// <summary>
        /// The identifiers are only stored here; they are read later by OnAppearing and
        /// OnBackButtonPressed.
        /// </summary>
        public EstadisticasIndividualListViewPage(int IdTorneo,
                                                  int IdEvento,
                                                  byte IdCategoria,
                                                  byte IdGenero,
                                                  string NombreEvento)
        {
            this.vgi_IdTorneo = IdTorneo;
            this.vgi_IdEvento = IdEvento;
            this.vgby_IdCategoria = IdCategoria;
            this.vgby_IdGenero = IdGenero;
            this.vgs_NombreEvento = NombreEvento;

            InitializeComponent();

            Padding = new Thickness(0,
                                    App.PaddingTop,
                                    0,
                                    App.PaddingBottom);

            NavigationPage.SetHasNavigationBar(this,
                                               false);

            SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            SetValue(NavigationPage.BarTextColorProperty, Color.White);

            ListView lv_estadisticas = this.FindByName<ListView>("EstadisticasList");

            if (lv_estadisticas != null)
            {
                // Setting SelectedItem back to null in the handler raises ItemSelected again with
                // a null item, and the handler just clears it again.
                lv_estadisticas.ItemSelected += OnEstadisticaSelected;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // App.Current.MainPage must be a FlyoutPage, otherwise this cast throws.
            this.vgvm_viewModel = new EstadisticasIndividualListViewViewModel(this.vgi_IdTorneo,
                                     this.vgi_IdEvento,
                                     this.vgby_IdCategoria,
                                     this.vgby_IdGenero,
                                     this.vgs_NombreEvento,
                                     (FlyoutPage)App.Current.MainPage);

            ListView lv_estadisticas = this.FindByName<ListView>("EstadisticasList");

            if (lv_estadisticas != null)
            {
                // The ListView shows the view model's own collection, so rows added later by
                // AddNextPageData are the items that later drive the paging check.
                lv_estadisticas.ItemsSource = this.vgvm_viewModel.getEstadisticasListModelEntity();
            }

            // The alert is awaited inside an async lambda, so the view model carries on without
            // waiting for the user to dismiss it.
            this.vgvm_viewModel.NoHayResultados += (async () =>
            {
                await DisplayAlert("Información",
                                   "No hay resultados.",
                                   "Aceptar");
            });

            BindingContext = this.vgvm_viewModel;

            LoadBannerEvents();
        }

        private void EstadisticasList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            EstadisticasIndividualModel item = e.Item as EstadisticasIndividualModel;

            // Get the index of the row
            var index = vgvm_viewModel.getEstadisticasListModelEntity().IndexOf(item);

            // If index is within the last two elements, load the next page
            if (vgvm_viewModel.getEstadisticasListModelEntity().Count - 2 <= index)
            {
                // With 20 loaded rows the threshold is 18, so rows 18 and 19 request the next
                // page. An item that is not in the list gets index -1, which only passes when the
                // list has one row or none.
                vgvm_viewModel.AddNextPageData();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Stops the banner rotation while the page is hidden.
            this.vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        public void ShowMessage(string pls_message, string pls_title, string pls_button)
        {
            // Posting the alert to the main thread lets callers invoke this from background work.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await DisplayAlert(pls_title, pls_message, pls_button);
            });
        }

        private void OnEstadisticaSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Deselect...
            ((ListView)sender).SelectedItem = null;
        }

        private void LoadBannerEvents()
        {
            CarouselViewControl cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);

            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += ((e, x) =>
                {
                    // Saves the carousel position app-wide each time the user selects a slide.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                });
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Navigate...
            ((FlyoutPage)App.Current.MainPage).Detail = new EventosPage(this.vgi_IdTorneo,
                                                                        this.vgby_IdGenero,
                                                                        this.vgby_IdCategoria);

            // Returning true stops the default back navigation, since the detail page has already
            // been replaced.
            return true;
        }
    }
}

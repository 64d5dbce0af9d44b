/*
 * Shows the events of one tournament, gender and category as a paged list, and opens the
 * statistics page that matches a tapped event's type and classification. The constructor only
 * stores the three ids and styles the page. OnAppearing builds a new view model each time the page
 * appears, then fills the list, subscribes to the selection and empty-result events, and hooks the
 * banner carousel. Scrolling near the end of the list asks the view model for the next page. The
 * back button replaces the flyout detail with the category page.
 */
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Constantes;
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventosPage : ContentPage
    {
        #region Constants

        /// <summary>
        /// Name of the carousel element that LoadBannerEvents looks up in the XAML.
        /// </summary>
        private const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";

        #endregion

        #region Variables

        private EventoViewModel vgvm_viewModel;
        private int vgi_IdTorneo;
        private byte vgby_IdCategoria;
        private byte vgby_IdGenero;
        private ListView vg_EventoList;

        #endregion

        /// <summary>
        /// The parameters arrive with gender before category, but the view model is built with
        /// category before gender.
        /// </summary>
        public EventosPage(int IdTorneo, byte IdGenero, byte IdCategoria)
        {
            vgi_IdTorneo = IdTorneo;
            vgby_IdCategoria = IdCategoria;
            vgby_IdGenero = IdGenero;

            InitializeComponent();

            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);

            NavigationPage.SetHasNavigationBar(this, false);

            SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The application's main page must be a FlyoutPage, or this cast throws.
            vgvm_viewModel = new EventoViewModel(vgi_IdTorneo, vgby_IdCategoria, vgby_IdGenero, ResourceHelper.GetResource("Eventos"), (FlyoutPage)Xamarin.Forms.Application.Current.MainPage);

            vg_EventoList = this.FindByName<ListView>("EventoList");

            // FindByName returns null when the XAML has no element named EventoList; the list then
            // gets no items and no selection handler.
            if (vg_EventoList != null)
            {
                vg_EventoList.ItemsSource = vgvm_viewModel.GetEventoList();
                vg_EventoList.ItemSelected += OnEventoSelected;
            }

            // Shows an alert when the view model raises NoHayResultados.
            vgvm_viewModel.NoHayResultados += () =>
            {
                DisplayAlert("Información", "No hay resultados.", "Aceptar");
            };

            BindingContext = vgvm_viewModel;

            LoadBannerEvents();
        }

        /// <summary>
        /// With 20 items loaded, Count - 2 is 18, so the items at index 18 and 19 each request the
        /// next page when they appear.
        /// </summary>
        private void EventoList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = e.Item as EventoModel;
            var index = vgvm_viewModel.GetEventoList().IndexOf(item);

            if (vgvm_viewModel.GetEventoList().Count - 2 <= index)
            {
                this.vgvm_viewModel.AddNextPageData();
            }
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Stops the top banner from rotating while the page is not shown.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        private void OnEventoSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var flyout = (FlyoutPage)Xamarin.Forms.Application.Current.MainPage;
            var evento = (EventoModel)e.SelectedItem;

            // Only round robin events with one of the three listed classifications, and
            // elimination events, change the detail page; any other event leaves the page as it
            // is.
            if (evento.IdTipoEvento == TipoEvento.Round_Robin)
            {
                if (evento.IdTipoClasificacion == TipoClasificacion.Individual)
                {
                    flyout.Detail = new EstadisticasIndividualListViewPage(vgi_IdTorneo, evento.IdEvento, vgby_IdCategoria, vgby_IdGenero, evento.Nombre);
                }
                else if (evento.IdTipoClasificacion == TipoClasificacion.Parejas)
                {
                    flyout.Detail = new EstadisticasDoblesPage(vgi_IdTorneo, evento.IdEvento, vgby_IdCategoria, vgby_IdGenero, evento.Nombre);
                }
                else if (evento.IdTipoClasificacion == TipoClasificacion.Rquipos)
                {
                    flyout.Detail = new EstadisticasEquiposPage(vgi_IdTorneo, evento.IdEvento, vgby_IdCategoria, vgby_IdGenero, evento.Nombre);
                }
            }
            else if (evento.IdTipoEvento == TipoEvento.Eliminacion)
            {
                flyout.Detail = new EstadisticasEliminacionPage(vgi_IdTorneo, evento.IdEvento, vgby_IdCategoria, vgby_IdGenero, evento.Nombre);
            }
        }

        private void LoadBannerEvents()
        {
            var cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);

            if (cvc_bannerSuperior != null)
            {
                // Copies the carousel's position into the application-wide BannerSuperiorPosition
                // each time a position is selected.
                cvc_bannerSuperior.PositionSelected += (object e, PositionSelectedEventArgs x) =>
                {
                    App.BannerSuperiorPosition =
                        cvc_bannerSuperior.Position;
                };
            }
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the default back navigation does not
        /// run. The category page is shown again in the per-event statistics flow.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Xamarin.Forms.Application.Current.MainPage).Detail = new CategoriaPage(vgi_IdTorneo, vgby_IdGenero, Flujo.EstadisticasPorEvento);

            return true;
        }
    }
}

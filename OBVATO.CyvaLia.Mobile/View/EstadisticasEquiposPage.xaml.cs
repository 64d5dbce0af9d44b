/*
 * A Xamarin.Forms page that shows team statistics for one tournament event, category and gender.
 * The constructor stores these identifiers and styles the page. Each OnAppearing builds a fresh
 * view model from them, binds the statistics list and the page to it, and wires the no-results
 * alert and banner tracking. Scrolling near the end of the list asks the view model for more data.
 * The back button swaps the flyout detail to the events page instead of popping.
 */
using Xamarin.Essentials;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OBVATO.CyvaLia.Mobile.ViewModel;
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;

namespace OBVATO.CyvaLia.Mobile.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EstadisticasEquiposPage : ContentPage
	{
		private const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
		private const string cgs_WhiteColor = "#ffffff";
		EstadisticasEquiposViewModel vgvm_viewModel;

		/// <summary>
		/// These values are kept so that OnAppearing can rebuild the view model each time the page
		/// is shown.
		/// </summary>
		int vgi_IdTorneo;
		int vgi_IdEvento;
		byte vgby_IdCategoria;
		byte vgby_IdGenero;
		string vgs_NombreEvento;
		ListView vg_EstadisticasList;

		public EstadisticasEquiposPage (int IdTorneo, int IdEvento, byte IdCategoria, byte IdGenero, string NombreEvento)
		{
			vgi_IdTorneo = IdTorneo;
			vgi_IdEvento = IdEvento;
			vgby_IdCategoria = IdCategoria;
			vgby_IdGenero = IdGenero;
			vgs_NombreEvento = NombreEvento;
			InitializeComponent ();

			Padding = new Thickness (0, App.PaddingTop, 0, App.PaddingBottom);
			NavigationPage.SetHasNavigationBar(this, false);
			SetValue(BackgroundColorProperty, Helpers.ConfigurationColor.MenuBodyBackgroundColor);
			SetValue(NavigationPage.BarTextColorProperty, Color.White);

			ListView lv_estadisticasList = this.FindByName<ListView>("lv_estadisticasList");
			if (lv_estadisticasList != null)
			{
				lv_estadisticasList.ItemSelected += OnEstadisticaSelected;
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

            // The main page must be a FlyoutPage, or this cast throws.
            vgvm_viewModel = new EstadisticasEquiposViewModel
                (vgi_IdTorneo, vgi_IdEvento, vgby_IdCategoria, vgby_IdGenero, vgs_NombreEvento, (FlyoutPage)Application.Current.MainPage);

            vg_EstadisticasList = this.FindByName<ListView>("EstadisticasList");
            if (vg_EstadisticasList != null)
            {
                vg_EstadisticasList.ItemsSource = vgvm_viewModel.getEstadisticasListModelEntity();
				vg_EstadisticasList.ItemSelected += OnEstadisticaSelected;
            }

			this.vgvm_viewModel.NoHayResultados += () => {
				DisplayAlert("Información", "No hay resultados.", "Aceptar");
			};
            
            BindingContext = vgvm_viewModel;
            LoadBannerEvents();
        }

		void EstadisticasList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			var currentItem = e.Item as EstadisticasDetalleGenericoModel;
			var index = vgvm_viewModel.getEstadisticasListModelEntity().IndexOf(currentItem);
			// Loads more once one of the last two items appears: with 20 items, index 18 or 19
			// triggers AddNextPageData.
			if (vgvm_viewModel.getEstadisticasListModelEntity().Count - 2 <= index)
			{
				this.vgvm_viewModel.AddNextPageData();
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Stops the top banner from rotating while the page is hidden.
			this.vgvm_viewModel.BannerSuperiorRotationEnabled = false;
		}

		public void ShowMessage (string pls_message, string pls_title, string pls_button)
		{
			// Alerts are marshalled to the main thread so that callers on background threads can
			// use this.
			Device.BeginInvokeOnMainThread(() => {
			    DisplayAlert(pls_title, pls_message, pls_button);
			});

		}

		/// <summary>
		/// Clearing the selection stops the tapped row from staying highlighted.
		/// </summary>
		private void OnEstadisticaSelected(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}

		private void LoadBannerEvents()
		{
			CarouselViewControl cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);

			if (cvc_bannerSuperior != null)
			{
				cvc_bannerSuperior.PositionSelected += (e, x) => {
					// Stores the carousel position in the static App.BannerSuperiorPosition
					// property.
					App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
				};
			}
		}

		protected override bool OnBackButtonPressed()
		{
			((FlyoutPage)Application.Current.MainPage).Detail = new EventosPage(vgi_IdTorneo, vgby_IdGenero, vgby_IdCategoria);
			// Returning true cancels the default back navigation. Note that gender is passed
			// before category here.
			return true;
		}
	}
}

/*
 * Shows a page whose top banner carousel is driven by a BannerSuperiorViewModel, built anew and
 * bound as the page's context each time the page appears. While shown, the carousel's selected
 * position is copied to App.BannerSuperiorPosition. On leaving, banner rotation stops, and the
 * back button swaps the flyout detail to the home page.
 */
namespace OBVATO.CyvaLia.Mobile.View
{
	using OBVATO.CyvaLia.Mobile.Helpers;
	using OBVATO.CyvaLia.Mobile.ViewModel;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using Plugin.Settings.Abstractions;
	using System;
	using CarouselView.FormsPlugin.Abstractions;
	using Plugin.Settings;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DedicadosPage : ContentPage
	{
		/// <summary>
		/// XAML name used to find the carousel; if no element has it, no position handler is
		/// attached.
		/// </summary>
		const String cgs_cvcBannerSuperior = "cvc_bannerSuperior";
		BannerSuperiorViewModel vgvm_viewModel;

		public DedicadosPage()
		{
			this.InitializeComponent();

			Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);

			NavigationPage.SetHasNavigationBar(this, false);
			SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
			SetValue(NavigationPage.BarTextColorProperty, Color.White);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			
            // The main page must be a FlyoutPage, or this cast throws.
            vgvm_viewModel = new BannerSuperiorViewModel(ResourceHelper.GetResource("Dedicada"), (FlyoutPage) Application.Current.MainPage);
            BindingContext = vgvm_viewModel;

            LoadBannerEvents();
		}
		
		protected override void OnDisappearing()
        {
			base.OnDisappearing();
			vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

		void LoadBannerEvents()
        {
            var cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);

            if (cvc_bannerSuperior != null)
            {
                cvc_bannerSuperior.PositionSelected += (object e, PositionSelectedEventArgs x) =>
                {
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };
            }
        }

		protected override bool OnBackButtonPressed()
		{
			((FlyoutPage)Application.Current.MainPage).Detail = App.GetHomePage();
			// Returning true consumes the press, so no default back navigation follows.
			return true;
		}
	}
}

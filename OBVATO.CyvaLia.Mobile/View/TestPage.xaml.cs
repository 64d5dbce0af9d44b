#pragma warning disable 1591

namespace OBVATO.CyvaLia.Mobile.View {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using CarouselView.FormsPlugin.Abstractions;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TestPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// LoadBannerEvents finds the carousel by this name, so it must match the name registered
        /// in the page's name scope.
        /// </summary>
        public const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        
        private global::OBVATO.CyvaLia.Mobile.ViewModel.BannerSuperiorViewModel vgvm_viewModel;

        private string vgs_title;
        
        public TestPage(string pls_title = "Principal"){
			vgs_title = pls_title;
            this.InitializeComponent();

            var vgd_statusBarHeight = 0.0; 
            var vgd_tabBarHeight = 0.0;

            // Every branch yields zero, so the page padding is zero on every platform.
            switch (Device.RuntimePlatform)
            {
                case Device.UWP:
					vgd_statusBarHeight = 0;
                    vgd_tabBarHeight = 0;
                    break;
                case Device.Android:
					vgd_statusBarHeight = 0;
                    vgd_tabBarHeight = 0;
                    break;
                default:
					vgd_statusBarHeight = 0;
                    vgd_tabBarHeight = 0;
                    break;
            }

            this.Padding = new Thickness(left: 0, top: vgd_statusBarHeight, right: 0, bottom: vgd_tabBarHeight);
			NavigationPage.SetHasNavigationBar (this, false);
        }
		
		protected override void OnAppearing()
		{
			base.OnAppearing();

			// This throws InvalidCastException unless the main page is a FlyoutPage. A fresh view
			// model is built each time the page appears.
			vgvm_viewModel = new ViewModel.BannerSuperiorViewModel(vgs_title, (FlyoutPage)Application.Current.MainPage);

			this.BindingContext = vgvm_viewModel;

			LoadBannerEvents();
		}

		private void LoadBannerEvents()
		{

			//Obtener CarouselView en memoria
			var cvc_bannerSuperior = this.FindByName<global::CarouselView.FormsPlugin.Abstractions.CarouselViewControl>(cgs_cvcBannerSuperior);

			// If the name is not registered, the carousel gets no tap or position handlers.
			if (cvc_bannerSuperior != null)
			{

				var ltg_bannerTap = new TapGestureRecognizer();

				ltg_bannerTap.Command = new Command(() =>
				{
					var vgbn_newsDetail = (OBVATO.CyvaLia.Mobile.Model.BannerModel)cvc_bannerSuperior.ItemsSource.GetItem(cvc_bannerSuperior.Position);
				});

				cvc_bannerSuperior.GestureRecognizers.Add(ltg_bannerTap);

				cvc_bannerSuperior.PositionSelected += (s,e) =>
				{
					// Keeps the last selected slide index in App.BannerSuperiorPosition.
					App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
				};
			}
		}
	}
}

#pragma warning restore 1591

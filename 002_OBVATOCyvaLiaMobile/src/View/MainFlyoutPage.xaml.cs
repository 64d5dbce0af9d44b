using OBVATO.CyvaLia.Mobile.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View

{
    [XamlFilePath("View/MainFlyoutPage.xaml")]
    public partial class MainFlyoutPage : FlyoutPage
    {
        public MainFlyoutPage()
        {
            InitializeComponent();

            // This only takes effect when the page is hosted inside a NavigationPage.
            this.SetValue(NavigationPage.HasNavigationBarProperty, false);
            this.SetValue(BackgroundColorProperty,ConfigurationColor.MenuBodyBackgroundColor);
            this.SetValue(NavigationPage.BarTextColorProperty, Color.White);
           
        }
        public void ShowMessage(string pls_message, string pls_title, string pls_button)
        {
            // Alerts must be raised on the UI thread, so callers on any thread can use this; it
            // returns before the alert appears and its result is not awaited.
            Device.BeginInvokeOnMainThread(() =>
            {
                DisplayAlert(pls_message, pls_title, pls_button);
            });
        }
        private void CargarPaginaInicio()
        {
            NavigationPage paginaOpcion = new NavigationPage();
            paginaOpcion = new NavigationPage(new PrincipalPage())
            {
                Title = "",
                BarBackgroundColor = Color.Black,
                BarTextColor = Color.White
            };

            // Replacing Detail drops the invitation page and its whole navigation stack.
            Detail = paginaOpcion;
        }
    }
}

using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View

{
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
        /// <summary>
        /// The menu shows the view model that App keeps, so App can reload its options.
        /// </summary>
        public MainFlyoutPage(MenuViewModel pvm_menu) : this()
        {
            masterPage.BindingContext = pvm_menu;
        }
        public void ShowMessage(string pls_message, string pls_title, string pls_button)
        {
            // Alerts must be raised on the UI thread, so callers on any thread can use this; it
            // returns before the alert appears and its result is not awaited.
            Device.BeginInvokeOnMainThread(() =>
            {
                DisplayAlert(pls_title, pls_message, pls_button);
            });
        }
        public static Page CargarPaginaInicio()
        {
            NavigationPage paginaOpcion = new NavigationPage(new PrincipalPage())
            {
                Title = "",
                BarBackgroundColor = Color.Black,
                BarTextColor = Color.White
            };

            // Callers put it in Detail, which drops the current page and its whole navigation stack.
            return paginaOpcion;
        }
    }
}

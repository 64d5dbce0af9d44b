/*
 * Sets up a start page with no navigation bar, the menu background color and vertical padding
 * taken from App, then puts a new PrincipalPage into the detail of the application's main page,
 * which must be a FlyoutPage or the cast throws.
 */
namespace OBVATO.CyvaLia.Mobile.View
{
    using OBVATO.CyvaLia.Mobile.Helpers;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    /// <summary>
    /// Inicio Page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InicioPage : ContentPage
    {
        #region ~~~~~~~~~~ Constructor

        /// <inheritdoc />
        public InicioPage()
        {
            this.InitializeComponent();
            // Only top and bottom get padding, from App-wide values; sides stay zero.
            this.Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
            NavigationPage.SetHasNavigationBar(this, false);
            this.SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            this.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            ((FlyoutPage)Application.Current.MainPage).Detail = new PrincipalPage();
        }

        #endregion ~~~~~~~~~~ Constructor
    }
}

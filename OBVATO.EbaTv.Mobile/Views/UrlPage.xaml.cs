/*
 * Page that pads itself from app-wide insets, binds a fresh view model on each appearance, shows
 * alerts on the main thread, and routes the back button to web view history.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App = OBVATO.CyvaLia.Mobile.App;

namespace OBVATO.EbaTv.Mobile.Views
{
    public partial class UrlPage : ContentPage
    {
        public UrlPage()
        {
            InitializeComponent();
            this.Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
        }

        OBVATO.EbaTv.Mobile.ViewModels.UrlViewModel vgvm_viewModel;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A new view model replaces the old one every time the page appears, so earlier state
            // is dropped.
            vgvm_viewModel = new OBVATO.EbaTv.Mobile.ViewModels.UrlViewModel();           
            BindingContext = vgvm_viewModel;
        }

        public void ShowMessage(string pls_message, string pls_title, string pls_button)
        {
            // Marshalling to the main thread lets background callers show the alert.
            Device.BeginInvokeOnMainThread(() =>
            {
                DisplayAlert(pls_title, pls_message, pls_button);
            });
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                var pl_wv = this.FindByName<WebView>("wv_Generic");
                if (pl_wv != null)
                {
                    pl_wv.GoBack();
                }
            }
            catch { }

            // Returning true consumes the back press, so the page is never popped this way, even
            // when the web view is missing or has no history.
            return true;
        }
    }
}

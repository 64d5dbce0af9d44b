/*
 * Shows a web page in the WebView named wv_Generic, using a title and URL given to the
 * constructor, and sends outside links to the system browser. Each time the page appears it builds
 * a fresh view model and links the back image and, except on Android, a toolbar item to the
 * WebView's GoBack. Size changes show the label named lbl_LandscapeMessage only while the page is
 * taller than it is wide.
 */
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.ViewModel;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericWebPage : ContentPage
    {
        /// <summary>
        /// URLs that contain this text, compared in lower case, stay inside the WebView.
        /// </summary>
        private const string cgs_LocalUrl = "portal.example/leads";
        private const string cgs_Http = "http";
        /// <summary>
        /// Both start at 0, so the first size allocation always counts as a change.
        /// </summary>
        private double vgd_width;
        private double vgd_height;
        private string vgs_title;
        private string vgs_urlPage;
        private bool vgb_mostrarBackButton;
        private WebView vgo_wVGeneric;

        /// <summary>
        /// With only the flag given, the page opens the default title and URL.
        /// </summary>
        public GenericWebPage(bool plb_mostrarBackButton, string pls_title = "Google", string pls_urlPage = "http://www.google.com")
        {
            InitializeComponent();
            this.vgs_title = pls_title;
            this.vgs_urlPage = pls_urlPage;
            this.vgb_mostrarBackButton = plb_mostrarBackButton;
            switch (Device.RuntimePlatform)
            {
                case Device.UWP:
                    {
                        this.Padding = new Thickness(0, -48, 0, 0);
                        break;
                        
                    }
                case Device.Android:
                    {
                        this.Padding = new Thickness(0, 0, 0, 0);
                        break;
                    }
                default:
                    {
                        this.Padding = new Thickness(0, 20, 0, 0);
                        break;
                    }
            }
            // The page hides the navigation bar, so going back relies on the back image and
            // toolbar item wired in OnAppearing.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Application.Current.MainPage must be a FlyoutPage here, or the cast throws
            // InvalidCastException.
            this.BindingContext = new GenericWebViewModel(this.vgs_title, this.vgs_urlPage, this.vgb_mostrarBackButton, (FlyoutPage)Xamarin.Forms.Application.Current.MainPage);


            Image li_back = this.FindByName<Image>("img_back");
            if (li_back != null)
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Command = new Command(() =>
                {
                    this.OnBackCommand();
                });
                // OnAppearing runs each time the page is shown, so the recognizer of an earlier
                // appearance is dropped first and one tap goes back once.
                li_back.GestureRecognizers.Clear();
                li_back.GestureRecognizers.Add(tapGestureRecognizer);
            }
            WebView wv_Generic = this.FindByName<WebView>("wv_Generic");

            if (wv_Generic != null)
            {
                this.vgo_wVGeneric = wv_Generic;

                // On Android no toolbar item is added, so the tappable image is the on-page way
                // back.
                if (Device.RuntimePlatform != Device.Android)
                {
                    this.ToolbarItems.Clear();
                    this.ToolbarItems.Add(new ToolbarItem("Regresar", "Back.png", () => { wv_Generic.GoBack(); }, ToolbarItemOrder.Default));
                }

                // Removed first, so a link opens the browser once however often the page appears.
                wv_Generic.Navigating -= OnShouldLoad;
                wv_Generic.Navigating += OnShouldLoad;
            }
        }

        private void OnBackCommand()
        {
            this.vgo_wVGeneric.GoBack();
        }

        private void OnShouldLoad(object sender, WebNavigatingEventArgs e)
        {
            if (e.Url.ToLower().StartsWith(GenericWebPage.cgs_Http) && e.Url.ToLower().IndexOf(GenericWebPage.cgs_LocalUrl) < 0)
            {
                var ll_url = new Uri(e.Url);
                Launcher.OpenAsync(ll_url);
                e.Cancel = true;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // A 360 by 640 allocation after 640 by 360 counts as a change and shows the label,
            // because height is greater than width.
            if (this.vgd_width != width || this.vgd_height != height)
            {
                Label lb = this.FindByName<Label>("lbl_LandscapeMessage");
                if (lb != null)
                {
                    if (height > width)
                    {
                        lb.IsVisible = true;
                    }
                    else
                    {
                        lb.IsVisible = false;
                    }
                }

                this.vgd_width = width;
                this.vgd_height = height;
            }

        }
    }
}

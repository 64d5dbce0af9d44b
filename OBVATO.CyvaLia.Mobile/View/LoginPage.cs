/*
 * Builds a login page that creates a LoginViewModel, binds to it, and turns its three failure
 * events into Spanish alert dialogs. After the XAML loads, it sets bottom padding by platform.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OBVATO.CyvaLia.Mobile.ViewModel;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {

        public LoginPage()
        {

            // The view model receives this page itself, so it holds a reference back to the view
            // that owns it.
            var viewModel = new LoginViewModel(this);
            BindingContext = viewModel;

            // Each handler starts the alert without awaiting it, so the event returns at once; the
            // three prompts differ only in message text.
            viewModel.DisplayInvalidLoginPrompt += () => DisplayAlert("Error", "El usuario o password es incorrecto.", "Aceptar");

            viewModel.DisplayInvalidUsernamePrompt += () => DisplayAlert("Error", "El usuario es requerido.", "Aceptar");

            viewModel.DisplayInvalidPasswordPrompt += () => DisplayAlert("Error", "El password es requerido.", "Aceptar");

            InitializeComponent();

            double top = 0;
            double bottom = 0;
            // Only the bottom value varies: UWP 10, Android 5, and any other platform 35. Top
            // stays 0 in every case.
            switch (Device.RuntimePlatform)
            {
                case Device.UWP:
                    top = 0;
                    bottom = 10;
                    break;
                case Device.Android:
                    top = 0;
                    bottom = 5;
                    break;
                default:
                    //iOS
                    top = 0;
                    bottom = 35;
                    break;
            }
            // The Thickness arguments are left, top, right, bottom, so the sides are always 0.
            Padding = new Thickness(0, top, 0, bottom);

         }

        void OnLabelClicked(string pls_tipo)
        {
            switch (pls_tipo)
            {
                case "Contáctenos":
                    break;
                case "Términos":
                    break;
                case "DrasatecLeads":
                    break;
              
            }
        }

 


    }
}

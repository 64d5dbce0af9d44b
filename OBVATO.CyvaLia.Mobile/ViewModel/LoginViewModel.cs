/*
 * Holds the login form's user name and password, plus a version label taken from the assembly. The
 * constructor keeps the page, wires SubmitCommand to OnSubmit and sets Version once. OnSubmit
 * checks the fields and reports a missing one through the prompt actions that the view assigns.
 */
using System;
using System.Reflection;
using OBVATO.CyvaLia.Mobile.Model;
using Xamarin.Forms;
using System.Windows.Input;

using OBVATO.CyvaLia.Mobile.View;
using OBVATO.CyvaLia.Mobile.Resources;
using OBVATO.CyvaLia.Mobile.Helpers;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    /// <summary>
    /// Checks that both login fields are filled; OnSubmit sends no request.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Formatting this takes four arguments, which fill the slots {0} to {3} in order.
        /// </summary>
        private const string cgs_RestLogin = "http://www.leads-portal.example/leads/rest_loginget.php?{0}={1}&{2}={3}";

        private const string cgs_RestUsuario = "cnxusuario";
        private const string cgs_RestClave = "cnxclave";
        LoginPage vgo_currentPage;

        public Action DisplayInvalidLoginPrompt;
        public Action DisplayInvalidUsernamePrompt;
        public Action DisplayInvalidPasswordPrompt;


        string emailAddress;
        /// <summary>
        /// OnSubmit tests the backing field, which this setter keeps equal to the property.
        /// </summary>
        public string EmailAddress
        {
            set
            {
                emailAddress = value;
                OnPropertyChanged("EmailAddress");
            }
            get
            {
                return emailAddress;
            }
        }

        string password;
        public string Password
        {
            set
            {
                password = value;
                OnPropertyChanged("Password");
            }
            get
            {
                return password;
            }
        }

        private string _version;

        public string Version
        {
            get { return _version; }
            set
            {
                _version = value;
                OnPropertyChanged("Version");
            }
        }

        string AssemblyVersion
        {
            get
            {
                AssemblyName vlo_name = new AssemblyName(typeof(LoginViewModel).GetTypeInfo().Assembly.FullName);
                return ($"Versión {vlo_name.Version.Major}.{vlo_name.Version.Minor}.{vlo_name.Version.Build}");
            }
        }

        public ICommand SubmitCommand { protected set; get; }

        public LoginViewModel(LoginPage currentPage)
        {
            vgo_currentPage = currentPage;

            SubmitCommand = new Command(OnSubmit);
            // Version is set only here, so the label shows the version of the running assembly and
            // does not change afterwards.
            Version = AssemblyVersion;
        }
        public void OnRedirectDemo()
        {
        }
        public void OnRedirectContactenos()
        {
        }
        /// <summary>
        /// The user name is checked before the password, so at most one prompt shows per tap.
        /// </summary>
        public void OnSubmit()
        {
            // IsNullOrEmpty lets a value made only of spaces through, so " " passes as a user
            // name.
            if (String.IsNullOrEmpty(emailAddress))
            {
                // The view must assign these prompt actions before submitting, because Invoke on
                // an unassigned action throws.
                DisplayInvalidUsernamePrompt.Invoke();
                return;
            }
            // With both fields filled, the method ends here without any further action.
            if (String.IsNullOrEmpty(password))
            {
                DisplayInvalidPasswordPrompt.Invoke();
                return;
            }
        }
    }
}

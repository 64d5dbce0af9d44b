using System.Reflection;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    /// <summary>
    /// Pantalla de bienvenida: muestra la versión del ensamblado de la aplicación mientras se
    /// prepara el menú y se pide el token.
    /// </summary>
    public class SplashScreenViewModel : BaseViewModel
    {
        public SplashScreenViewModel(Assembly plo_assembly)
        {
            AssemblyName vlo_name = plo_assembly.GetName();
            Version = $"Versión {vlo_name.Version.Major}.{vlo_name.Version.Minor}.{vlo_name.Version.Build}";
        }

        public string Version { get; }

        /// <summary>
        /// Verdadero mientras la página principal de la aplicación es la de bienvenida de esta
        /// vista modelo.
        /// </summary>
        public bool IsActive => Application.Current?.MainPage?.BindingContext == this;
    }
}

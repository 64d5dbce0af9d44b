using System.Globalization;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Resources;
using Plugin.Multilingual;

namespace OBVATO.CyvaLia.Mobile.Services
{
    /// <summary>
    /// Aplica el idioma guardado a los textos de la aplicación.
    /// </summary>
    public static class LocalisationService
    {
        public static void SetCultureInfo()
        {
            CultureInfo vlo_cultura = new CultureInfo(Settings.SettingsLanguage);
            CrossMultilingual.Current.CurrentCultureInfo = vlo_cultura;
            AppResources.Culture = vlo_cultura;
        }
    }
}

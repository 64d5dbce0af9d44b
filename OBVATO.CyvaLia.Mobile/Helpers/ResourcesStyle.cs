using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.Helpers
{
    /// <summary>
    /// Estilos de la aplicación: los tamaños de letra según el papel de cada texto. Las vistas
    /// modelo y los modelos los leen de aquí para los enlaces de las páginas.
    /// </summary>
    public class ResourcesStyle : ResourceDictionary
    {
        public ResourcesStyle()
        {
            Add("TitleFontSize", 20d);
            Add("SubTitleFontSize", 18d);
            Add("EventoFontSize", 16d);
            Add("MenuItemFontSize", 16d);
            Add("ButtonFontSize", 16d);
            Add("LabelFontSize", 14d);
            Add("EntryFontSize", 14d);
            Add("LabelGridFontSize", 12d);
            Add("LandscapeMessageFontSize", 12d);
            Add("VersionFontSize", 11d);
        }

        /// <summary>
        /// Tamaño de letra con ese nombre en los recursos de la aplicación.
        /// </summary>
        public static double FontSize(string pls_nombre)
        {
            return (double)Application.Current.Resources[pls_nombre];
        }
    }
}

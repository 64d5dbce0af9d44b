/*
 * Gives every derived view model change notification for its bindings and read-only style values.
 * The colors are the ConfigurationColor hex constants. Each font size is looked up in the
 * application resources under its own property name, so a property here and its key in
 * ResourcesStyle must be spelled the same.
 */
using System.ComponentModel;
using OBVATO.CyvaLia.Mobile.Helpers;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    /// <summary>
    /// Base de las vistas modelo: avisa los cambios a los enlaces y expone los colores y tamaños
    /// de letra de la aplicación.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string pls_propertyName)
        {
            // With no binding subscribed, the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pls_propertyName));
        }

        #region Estilos
        public string MenuSeparadorColor => ConfigurationColor.MenuSeparadorColor;
        public string MenuBodyBackgroundColor => ConfigurationColor.MenuBodyBackgroundColor;
        public string ContentBackgroundColor => ConfigurationColor.ContentBackgroundColor;
        /// <summary>
        /// Looked up on every read, so the key must already be in Application.Current.Resources; an
        /// absent key makes the read fail.
        /// </summary>
        public double TitleFontSize => ResourcesStyle.FontSize(nameof(TitleFontSize));
        public double SubTitleFontSize => ResourcesStyle.FontSize(nameof(SubTitleFontSize));
        public double EventoFontSize => ResourcesStyle.FontSize(nameof(EventoFontSize));
        public double ButtonFontSize => ResourcesStyle.FontSize(nameof(ButtonFontSize));
        public double LabelFontSize => ResourcesStyle.FontSize(nameof(LabelFontSize));
        public double EntryFontSize => ResourcesStyle.FontSize(nameof(EntryFontSize));
        public double LabelGridFontSize => ResourcesStyle.FontSize(nameof(LabelGridFontSize));
        public double LandscapeMessageFontSize => ResourcesStyle.FontSize(nameof(LandscapeMessageFontSize));
        public double VersionFontSize => ResourcesStyle.FontSize(nameof(VersionFontSize));
        #endregion
    }
}

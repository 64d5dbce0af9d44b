using OBVATO.CyvaLia.Mobile.Helpers;

namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Base de los modelos que se muestran en las listas: los tamaños de letra salen del estilo de
    /// la aplicación, no del servicio.
    /// </summary>
    public class BaseModel
    {
        public double LabelFontSize => ResourcesStyle.FontSize(nameof(LabelFontSize));
        public double LabelGridFontSize => ResourcesStyle.FontSize(nameof(LabelGridFontSize));
    }
}

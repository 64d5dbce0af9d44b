using OBVATO.CyvaLia.Mobile.Helpers;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Fila de las posiciones de parejas o equipos: la fila de la pareja o el equipo trae su
    /// posición y la de cada integrante no, así que se distinguen por ella.
    /// </summary>
    public class EstadisticasDetalleGenericoModel : BaseModel
    {
        private const string cgs_EquipoColor = "#333333";
        private const string cgs_WhiteColor = "#ffffff";
        private const string cgs_BlackColor = "#000000";

        public int? Posicion { get; set; }
        public string Detalle { get; set; }
        public string UrlImagenPais { get; set; }
        public int TotalPuntos { get; set; }
        public decimal Promedio { get; set; }

        public string PosicionString => Posicion?.ToString() ?? string.Empty;
        public string PromedioString => Promedio.ToString("0.00");

        /// <summary>
        /// La fila de la pareja o el equipo va en blanco y negrita sobre fondo oscuro, como las
        /// celdas de equipo de LigaGridCustom; las de sus integrantes, en negro sobre blanco.
        /// </summary>
        public string CellBackgroundColorHex => Posicion.HasValue ? cgs_EquipoColor : cgs_WhiteColor;
        public string FontColorHex => Posicion.HasValue ? cgs_WhiteColor : cgs_BlackColor;
        public FontAttributes FontAttribute => Posicion.HasValue ? FontAttributes.Bold : FontAttributes.None;
    }
}

using System.Collections.Generic;
using OBVATO.CyvaLia.Mobile.Enums;

namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Turnos de un día para un género y una categoría.
    /// </summary>
    public class TurnosGenericoModel
    {
        public TipoClasificacion IdTipoClasificacion { get; set; }
        public string EventoNombre { get; set; }
        public List<TurnosGenericoDetalleModel> DetalleList { get; set; }
    }

    /// <summary>
    /// Fila de turnos: en individual Campo1 es el jugador; en equipos, el equipo y Campo2 el
    /// jugador. Campo3 es el turno.
    /// </summary>
    public class TurnosGenericoDetalleModel : BaseModel
    {
        public string Campo1 { get; set; }
        public string Campo2 { get; set; }
        public string Campo3 { get; set; }
        public string UrlImagenPais { get; set; }
    }
}

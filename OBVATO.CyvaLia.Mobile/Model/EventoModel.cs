using OBVATO.CyvaLia.Mobile.Constantes;
using OBVATO.CyvaLia.Mobile.Enums;

namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Evento de un torneo; el tipo de evento y la clasificación deciden qué estadísticas se abren.
    /// </summary>
    public class EventoModel : BaseModel
    {
        public int IdEvento { get; set; }
        public string Nombre { get; set; }
        public TipoEvento IdTipoEvento { get; set; }
        public TipoClasificacion IdTipoClasificacion { get; set; }
    }
}

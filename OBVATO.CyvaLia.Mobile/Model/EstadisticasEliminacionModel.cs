using System.Collections.Generic;

namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Ronda de un evento de eliminación con sus partidos.
    /// </summary>
    public class EstadisticasEliminacionModel
    {
        public string Nombre { get; set; }
        public List<EstadisticasEliminacionPartidoModel> Partidos { get; set; }
    }

    /// <summary>
    /// Partido entre dos jugadores; IdGanador es nulo mientras no se ha decidido.
    /// </summary>
    public class EstadisticasEliminacionPartidoModel
    {
        public int IdJugadorA { get; set; }
        public int IdJugadorB { get; set; }
        public string NombreCompletoA { get; set; }
        public string NombreCompletoB { get; set; }
        public int? IdGanador { get; set; }
        public List<EstadisticasEliminacionJugadorModel> EstadisticasJugadores { get; set; }
    }

    /// <summary>
    /// Pines de cada jugador en un juego del partido.
    /// </summary>
    public class EstadisticasEliminacionJugadorModel : BaseModel
    {
        public int PuntosA { get; set; }
        public int PuntosB { get; set; }
    }
}

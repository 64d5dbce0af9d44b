// Stand-in for the league's web API, which can't be reached here: the raw league facts read from
// liga.json (for the app to run and be tested on this machine).
using System.Text.Json;

namespace LeagueServer
{
    /// <summary>Raw facts of the league, as stored in liga.json. Nothing here is precomputed.</summary>
    internal sealed class DatosLiga
    {
        public List<Torneo> Torneos { get; set; } = new();
        public List<Genero> Generos { get; set; } = new();
        public List<Categoria> Categorias { get; set; } = new();
        public List<Jugador> Jugadores { get; set; } = new();
        public List<Evento> Eventos { get; set; } = new();
        public List<Puntaje> Puntajes { get; set; } = new();
        /// <summary>Pairs (doubles events) and teams (team events).</summary>
        public List<Grupo> Grupos { get; set; } = new();
        /// <summary>Knockout rounds with their matches.</summary>
        public List<Ronda> Rondas { get; set; } = new();
        /// <summary>Turn assignments, by day of the current month.</summary>
        public List<AsignacionTurno> Turnos { get; set; } = new();

        // Lookups built once after loading.
        public Dictionary<int, Jugador> JugadorPorId { get; private set; }
        public Dictionary<int, Evento> EventoPorId { get; private set; }
        public Dictionary<int, Grupo> GrupoPorId { get; private set; }

        /// <summary>Reads and checks the data file; throws with a clear message when it is wrong.</summary>
        public static DatosLiga Cargar(string ruta)
        {
            if (!File.Exists(ruta))
                throw new FileNotFoundException("League data file not found: " + ruta, ruta);

            var opciones = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            DatosLiga datos = JsonSerializer.Deserialize<DatosLiga>(File.ReadAllText(ruta), opciones)
                ?? throw new InvalidDataException("League data file is empty: " + ruta);
            datos.Preparar(ruta);
            return datos;
        }

        private void Preparar(string ruta)
        {
            Torneos ??= new(); Generos ??= new(); Categorias ??= new(); Jugadores ??= new();
            Eventos ??= new(); Puntajes ??= new(); Grupos ??= new(); Rondas ??= new(); Turnos ??= new();
            foreach (Puntaje p in Puntajes) p.Lineas ??= new();
            foreach (Grupo g in Grupos) g.Jugadores ??= new();
            foreach (Ronda r in Rondas)
            {
                r.Partidos ??= new();
                foreach (Partido p in r.Partidos) p.Sets ??= new();
            }

            try
            {
                JugadorPorId = Jugadores.ToDictionary(j => j.IdJugador);
                EventoPorId = Eventos.ToDictionary(e => e.IdEvento);
                GrupoPorId = Grupos.ToDictionary(g => g.IdGrupo);
            }
            catch (ArgumentException ex)
            {
                throw new InvalidDataException("Repeated id in " + ruta + ": " + ex.Message, ex);
            }

            // Every id used must exist, so the endpoints never meet a dangling reference.
            void Exigir(bool ok, string que) { if (!ok) throw new InvalidDataException(ruta + ": " + que); }
            foreach (Puntaje p in Puntajes)
                Exigir(EventoPorId.ContainsKey(p.IdEvento) && JugadorPorId.ContainsKey(p.IdJugador), $"score of player {p.IdJugador} in event {p.IdEvento} refers to an unknown id");
            foreach (Grupo g in Grupos)
                Exigir(EventoPorId.ContainsKey(g.IdEvento) && g.Jugadores.All(JugadorPorId.ContainsKey), $"group {g.IdGrupo} refers to an unknown id");
            foreach (Ronda r in Rondas)
                Exigir(EventoPorId.ContainsKey(r.IdEvento) && r.Partidos.All(p => JugadorPorId.ContainsKey(p.IdJugadorA) && JugadorPorId.ContainsKey(p.IdJugadorB)
                    && p.Sets.All(s => s != null && s.Length == 2)), $"round '{r.Nombre}' refers to an unknown id or has a set that is not [A, B]");
            foreach (AsignacionTurno t in Turnos)
                Exigir(EventoPorId.ContainsKey(t.IdEvento) && (t.IdJugador.HasValue ? JugadorPorId.ContainsKey(t.IdJugador.Value) : t.IdGrupo.HasValue && GrupoPorId.ContainsKey(t.IdGrupo.Value))
                    && t.Dia >= 1 && t.Dia <= 31, $"turn of event {t.IdEvento} on day {t.Dia} refers to an unknown id or a bad day");
        }
    }

    internal sealed class Torneo
    {
        public int IdTorneo { get; set; }
        public string Nombre { get; set; }
    }

    internal sealed class Genero
    {
        public int IdGenero { get; set; }
        public string Nombre { get; set; }
    }

    internal sealed class Categoria
    {
        public int IdCategoria { get; set; }
        public string Nombre { get; set; }
    }

    internal sealed class Jugador
    {
        public int IdJugador { get; set; }
        public string Nombre { get; set; }
        public string Apellidos { get; set; }
        /// <summary>Country code, e.g. "CRC"; the flag image is "CRC.png".</summary>
        public string Pais { get; set; }
        public int IdGenero { get; set; }
        public int IdCategoria { get; set; }

        public string NombreCompleto => (Nombre + " " + Apellidos).Trim();
    }

    internal sealed class Evento
    {
        public int IdEvento { get; set; }
        public int IdTorneo { get; set; }
        public int IdGenero { get; set; }
        public int IdCategoria { get; set; }
        public string Nombre { get; set; }
        public int Orden { get; set; }
        /// <summary>1 = round robin, 2 = knockout, other values = kinds the app does not route.</summary>
        public int IdTipoEvento { get; set; }
        /// <summary>1 = individual, 2 = doubles, 3 = teams.</summary>
        public int IdTipoClasificacion { get; set; }
        /// <summary>Date and time of the event's first game (absolute, local time). Game k of a player
        /// is bowled at Inicio + (k-1) * 45 minutes (see ConsultasLiga.MinutosPorLinea).</summary>
        public DateTime Inicio { get; set; }
    }

    /// <summary>The pins of one player's games in one event, in the order they were bowled.</summary>
    internal sealed class Puntaje
    {
        public int IdEvento { get; set; }
        public int IdJugador { get; set; }
        public List<int> Lineas { get; set; } = new();
    }

    /// <summary>A pair or a team of an event; its members' pins are in Puntajes.</summary>
    internal sealed class Grupo
    {
        public int IdGrupo { get; set; }
        public int IdEvento { get; set; }
        public string Nombre { get; set; }
        public string Pais { get; set; }
        public List<int> Jugadores { get; set; } = new();
    }

    internal sealed class Ronda
    {
        public int IdEvento { get; set; }
        public string Nombre { get; set; }
        public int Orden { get; set; }
        public List<Partido> Partidos { get; set; } = new();
    }

    internal sealed class Partido
    {
        public int IdJugadorA { get; set; }
        public int IdJugadorB { get; set; }
        /// <summary>Each set (game) as [pins of A, pins of B], in the order played; empty if not played yet.</summary>
        public List<int[]> Sets { get; set; } = new();
    }

    /// <summary>A turn assignment: one player (IdJugador) or one pair/team (IdGrupo) on a day of the current month.</summary>
    internal sealed class AsignacionTurno
    {
        public int IdEvento { get; set; }
        public int Dia { get; set; }
        /// <summary>Turn text as shown, e.g. "Turno 1 - 08:00".</summary>
        public string Turno { get; set; }
        public int? IdJugador { get; set; }
        public int? IdGrupo { get; set; }
    }
}

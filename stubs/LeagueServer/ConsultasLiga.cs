// Stand-in for the league's web API, which can't be reached here: the answers of each endpoint,
// computed from the raw facts in DatosLiga (for the app to run and be tested on this machine).
using System.Globalization;

namespace LeagueServer
{
    /// <summary>Computes what each /api endpoint returns. Paging is done by the caller.</summary>
    internal sealed class ConsultasLiga
    {
        /// <summary>Minutes between a player's games: game k (1-based) of a player in an event is
        /// bowled at the event's Inicio + (k-1) * 45 minutes.</summary>
        public const int MinutosPorLinea = 45;

        private static readonly StringComparer Texto = StringComparer.Create(CultureInfo.InvariantCulture, ignoreCase: false);

        private readonly DatosLiga datos;
        private readonly Func<DateTime> hoy;

        public ConsultasLiga(DatosLiga datos, Func<DateTime> hoy = null)
        {
            this.datos = datos;
            this.hoy = hoy ?? (() => DateTime.Today);
        }

        // Tournaments, genders, categories ------------------------------------------------------

        public List<TorneoFila> Torneos() =>
            datos.Torneos.OrderBy(t => t.IdTorneo).Select(t => new TorneoFila { IdTorneo = t.IdTorneo, Nombre = t.Nombre }).ToList();

        public List<GeneroFila> Generos() =>
            datos.Generos.OrderBy(g => g.IdGenero).Select(g => new GeneroFila { IdGenero = g.IdGenero, Nombre = g.Nombre }).ToList();

        public List<CategoriaFila> Categorias() =>
            datos.Categorias.OrderBy(c => c.IdCategoria).Select(c => new CategoriaFila { IdCategoria = c.IdCategoria, Nombre = c.Nombre }).ToList();

        // Events -------------------------------------------------------------------------------

        public IEnumerable<EventoFila> Eventos(int idTorneo, int idCategoria, int idGenero, bool porNombre, bool descendente)
        {
            var eventos = datos.Eventos.Where(e => e.IdTorneo == idTorneo && e.IdCategoria == idCategoria && e.IdGenero == idGenero);
            IOrderedEnumerable<Evento> orden = porNombre
                ? (descendente ? eventos.OrderByDescending(e => e.Nombre, Texto) : eventos.OrderBy(e => e.Nombre, Texto))
                : (descendente ? eventos.OrderByDescending(e => e.Orden) : eventos.OrderBy(e => e.Orden));
            return orden.ThenBy(e => e.IdEvento).Select(e => new EventoFila
            {
                IdEvento = e.IdEvento,
                Nombre = e.Nombre,
                IdTipoEvento = e.IdTipoEvento,
                IdTipoClasificacion = e.IdTipoClasificacion,
            });
        }

        // Individual standings -----------------------------------------------------------------

        /// <summary>Every player's standing in the event (sums of their games), ranked by total
        /// descending; equal totals share the rank (1, 2, 2, 4). Ascending keeps those ranks.</summary>
        public List<IndividualFila> Individuales(int idEvento, int? idTorneo, bool descendente)
        {
            if (!datos.EventoPorId.TryGetValue(idEvento, out Evento evento) || (idTorneo.HasValue && evento.IdTorneo != idTorneo.Value))
                return new List<IndividualFila>();

            var filas = Acumulados(idEvento)
                .Select(a => new { Jugador = datos.JugadorPorId[a.Key], a.Value.Total, a.Value.Lineas })
                .OrderByDescending(x => x.Total).ThenBy(x => x.Jugador.NombreCompleto, Texto).ThenBy(x => x.Jugador.IdJugador)
                .ToList();
            var posiciones = Posiciones(filas.Select(x => x.Total).ToList());
            var salida = filas.Select((x, i) => new IndividualFila
            {
                Posicion = posiciones[i],
                UrlImagenPais = Bandera(x.Jugador.Pais),
                NombreCompleto = x.Jugador.NombreCompleto,
                TotalPuntos = x.Total,
                Promedio = Promedio(x.Total, x.Lineas),
            }).ToList();
            return descendente ? salida : Ascendente(salida, f => f.TotalPuntos, f => f.NombreCompleto);
        }

        // Pairs and teams ----------------------------------------------------------------------

        /// <summary>Pairs or teams of the event ranked by their members' summed pins, each followed by
        /// its members (best first). Returned as one list per group so paging can count groups.</summary>
        public List<List<DetalleGrupoFila>> Grupos(int idEvento, bool descendente)
        {
            var acumulados = Acumulados(idEvento);
            var grupos = datos.Grupos.Where(g => g.IdEvento == idEvento).Select(g =>
            {
                var miembros = g.Jugadores.Select(id =>
                {
                    acumulados.TryGetValue(id, out var a);
                    return new { Jugador = datos.JugadorPorId[id], Total = a.Total, Lineas = a.Lineas };
                }).OrderByDescending(m => m.Total).ThenBy(m => m.Jugador.NombreCompleto, Texto).ThenBy(m => m.Jugador.IdJugador).ToList();
                return new
                {
                    Grupo = g,
                    Total = miembros.Sum(m => m.Total),
                    Lineas = miembros.Sum(m => m.Lineas),
                    Miembros = miembros,
                };
            }).OrderByDescending(x => x.Total).ThenBy(x => x.Grupo.Nombre, Texto).ThenBy(x => x.Grupo.IdGrupo).ToList();

            var posiciones = Posiciones(grupos.Select(x => x.Total).ToList());
            var bloques = grupos.Select((x, i) =>
            {
                var bloque = new List<DetalleGrupoFila>
                {
                    new DetalleGrupoFila
                    {
                        Posicion = posiciones[i],
                        Detalle = x.Grupo.Nombre,
                        UrlImagenPais = Bandera(x.Grupo.Pais),
                        TotalPuntos = x.Total,
                        Promedio = Promedio(x.Total, x.Lineas),
                    },
                };
                bloque.AddRange(x.Miembros.Select(m => new DetalleGrupoFila
                {
                    Posicion = null,
                    Detalle = m.Jugador.NombreCompleto,
                    UrlImagenPais = Bandera(m.Jugador.Pais),
                    TotalPuntos = m.Total,
                    Promedio = Promedio(m.Total, m.Lineas),
                }));
                return bloque;
            }).ToList();
            return descendente ? bloques : Ascendente(bloques, b => b[0].TotalPuntos, b => b[0].Detalle);
        }

        // Knockout -----------------------------------------------------------------------------

        public List<RondaFila> Eliminacion(int idEvento) =>
            datos.Rondas.Where(r => r.IdEvento == idEvento).OrderBy(r => r.Orden).Select(r => new RondaFila
            {
                Nombre = r.Nombre,
                Partidos = r.Partidos.Select(p => new PartidoFila
                {
                    IdJugadorA = p.IdJugadorA,
                    IdJugadorB = p.IdJugadorB,
                    NombreCompletoA = datos.JugadorPorId[p.IdJugadorA].NombreCompleto,
                    NombreCompletoB = datos.JugadorPorId[p.IdJugadorB].NombreCompleto,
                    IdGanador = Ganador(p),
                    EstadisticasJugadores = p.Sets.Select(s => new SetFila { PuntosA = s[0], PuntosB = s[1] }).ToList(),
                }).ToList(),
            }).ToList();

        /// <summary>More sets won; if equal, more total pins; if still equal or no sets, nobody.</summary>
        public static int? Ganador(Partido partido)
        {
            int setsA = partido.Sets.Count(s => s[0] > s[1]);
            int setsB = partido.Sets.Count(s => s[1] > s[0]);
            if (setsA != setsB) return setsA > setsB ? partido.IdJugadorA : partido.IdJugadorB;
            int pinesA = partido.Sets.Sum(s => s[0]);
            int pinesB = partido.Sets.Sum(s => s[1]);
            if (pinesA != pinesB) return pinesA > pinesB ? partido.IdJugadorA : partido.IdJugadorB;
            return null;
        }

        // High games ---------------------------------------------------------------------------

        /// <summary>One group per gender x category (by IdGenero, then IdCategoria) with the 5 best
        /// single games of the tournament by players of that gender and category.</summary>
        public List<LineaAltaGrupo> LineaAlta(int idTorneo)
        {
            if (!datos.Torneos.Any(t => t.IdTorneo == idTorneo))
                return new List<LineaAltaGrupo>();

            var lineas = (from p in datos.Puntajes
                          let e = datos.EventoPorId[p.IdEvento]
                          where e.IdTorneo == idTorneo
                          let j = datos.JugadorPorId[p.IdJugador]
                          from k in Enumerable.Range(0, p.Lineas.Count)
                          select new
                          {
                              Jugador = j,
                              Puntos = p.Lineas[k],
                              Evento = e,
                              Fecha = e.Inicio.AddMinutes(k * MinutosPorLinea),
                          }).ToList();

            var salida = new List<LineaAltaGrupo>();
            foreach (Genero g in datos.Generos.OrderBy(g => g.IdGenero))
                foreach (Categoria c in datos.Categorias.OrderBy(c => c.IdCategoria))
                    salida.Add(new LineaAltaGrupo
                    {
                        IdGenero = g.IdGenero,
                        IdCategoria = c.IdCategoria,
                        GeneroCategoria = g.Nombre + " - " + c.Nombre,
                        DetalleList = lineas.Where(l => l.Jugador.IdGenero == g.IdGenero && l.Jugador.IdCategoria == c.IdCategoria)
                            .OrderByDescending(l => l.Puntos).ThenBy(l => l.Fecha).ThenBy(l => l.Jugador.IdJugador)
                            .Take(5)
                            .Select(l => new LineaAltaDetalle
                            {
                                UrlImagenPais = Bandera(l.Jugador.Pais),
                                JugadorNombreCompleto = l.Jugador.NombreCompleto,
                                Puntos = l.Puntos,
                                EventoNombre = l.Evento.Nombre,
                                Fecha = l.Fecha,
                            }).ToList(),
                    });
            return salida;
        }

        // Turn assignments ---------------------------------------------------------------------

        /// <summary>Turns on a date for events of a gender and category. Turns are stored by day of
        /// month and always mean that day of the current month (today's year and month).</summary>
        public (int IdTipoClasificacion, string EventoNombre, List<TurnoDetalle> Filas) Turnos(DateTime fecha, int idGenero, int idCategoria)
        {
            DateTime hoyFecha = hoy();
            int? dia = fecha.Year == hoyFecha.Year && fecha.Month == hoyFecha.Month ? fecha.Day : null;

            var eventos = datos.Eventos.Where(e => e.IdGenero == idGenero && e.IdCategoria == idCategoria).ToList();
            var idsEventos = eventos.Select(e => e.IdEvento).ToHashSet();
            var delDia = datos.Turnos.Where(t => dia.HasValue && t.Dia == dia.Value && idsEventos.Contains(t.IdEvento)).ToList();

            Evento elegido;
            if (delDia.Count > 0)
            {
                var conTurnoHoy = delDia.Select(t => t.IdEvento).ToHashSet();
                elegido = eventos.Where(e => conTurnoHoy.Contains(e.IdEvento)).OrderBy(e => e.Orden).ThenBy(e => e.IdTorneo).ThenBy(e => e.IdEvento).First();
            }
            else
            {
                var conTurnos = datos.Turnos.Select(t => t.IdEvento).ToHashSet();
                var porTorneo = eventos.OrderBy(e => e.IdTorneo).ThenBy(e => e.Orden).ThenBy(e => e.IdEvento).ToList();
                elegido = porTorneo.FirstOrDefault(e => conTurnos.Contains(e.IdEvento)) ?? porTorneo.FirstOrDefault();
            }

            var filas = delDia.SelectMany(FilasDeTurno)
                .OrderBy(f => f.Campo3, ComparadorNatural.Instancia).ThenBy(f => f.Campo1, Texto).ThenBy(f => f.Campo2, Texto)
                .ToList();
            return (elegido?.IdTipoClasificacion ?? 1, elegido?.Nombre ?? "", filas);
        }

        private IEnumerable<TurnoDetalle> FilasDeTurno(AsignacionTurno asignacion)
        {
            Evento evento = datos.EventoPorId[asignacion.IdEvento];
            if (asignacion.IdGrupo.HasValue)
            {
                Grupo grupo = datos.GrupoPorId[asignacion.IdGrupo.Value];
                foreach (int id in grupo.Jugadores)
                {
                    Jugador j = datos.JugadorPorId[id];
                    yield return new TurnoDetalle { Campo1 = grupo.Nombre, Campo2 = j.NombreCompleto, Campo3 = asignacion.Turno ?? "", UrlImagenPais = Bandera(j.Pais) };
                }
                yield break;
            }

            Jugador jugador = datos.JugadorPorId[asignacion.IdJugador.Value];
            // A single player assigned in a doubles/teams event is shown under their pair/team.
            Grupo suyo = evento.IdTipoClasificacion == 1 ? null
                : datos.Grupos.FirstOrDefault(g => g.IdEvento == evento.IdEvento && g.Jugadores.Contains(jugador.IdJugador));
            yield return suyo == null && evento.IdTipoClasificacion == 1
                ? new TurnoDetalle { Campo1 = jugador.NombreCompleto, Campo2 = "", Campo3 = asignacion.Turno ?? "", UrlImagenPais = Bandera(jugador.Pais) }
                : new TurnoDetalle { Campo1 = suyo?.Nombre ?? "", Campo2 = jugador.NombreCompleto, Campo3 = asignacion.Turno ?? "", UrlImagenPais = Bandera(jugador.Pais) };
        }

        // Helpers ------------------------------------------------------------------------------

        /// <summary>Per player of the event: summed pins and number of games.</summary>
        private Dictionary<int, (int Total, int Lineas)> Acumulados(int idEvento) =>
            datos.Puntajes.Where(p => p.IdEvento == idEvento)
                .GroupBy(p => p.IdJugador)
                .ToDictionary(g => g.Key, g => (g.Sum(p => p.Lineas.Sum()), g.Sum(p => p.Lineas.Count)));

        /// <summary>Standard competition ranking of totals already sorted descending: 1, 2, 2, 4.</summary>
        private static List<int> Posiciones(List<int> totalesDescendentes)
        {
            var posiciones = new List<int>(totalesDescendentes.Count);
            for (int i = 0; i < totalesDescendentes.Count; i++)
                posiciones.Add(i > 0 && totalesDescendentes[i] == totalesDescendentes[i - 1] ? posiciones[i - 1] : i + 1);
            return posiciones;
        }

        private static List<T> Ascendente<T>(List<T> filas, Func<T, int> total, Func<T, string> nombre) =>
            filas.OrderBy(total).ThenBy(nombre, Texto).ToList();

        private static decimal Promedio(int total, int lineas) =>
            lineas == 0 ? 0m : Math.Round((decimal)total / lineas, 2, MidpointRounding.AwayFromZero);

        private static string Bandera(string pais) => string.IsNullOrEmpty(pais) ? "" : pais + ".png";
    }

    /// <summary>Compares text with runs of digits by their value ("Turno 2" before "Turno 10").</summary>
    internal sealed class ComparadorNatural : IComparer<string>
    {
        public static readonly ComparadorNatural Instancia = new();

        public int Compare(string x, string y)
        {
            x ??= ""; y ??= "";
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsAsciiDigit(x[i]) && char.IsAsciiDigit(y[j]))
                {
                    int fi = i, fj = j;
                    while (fi < x.Length && char.IsAsciiDigit(x[fi])) fi++;
                    while (fj < y.Length && char.IsAsciiDigit(y[fj])) fj++;
                    string nx = x[i..fi].TrimStart('0'), ny = y[j..fj].TrimStart('0');
                    int c = nx.Length != ny.Length ? nx.Length.CompareTo(ny.Length) : string.CompareOrdinal(nx, ny);
                    if (c != 0) return c;
                    i = fi; j = fj;
                }
                else
                {
                    int c = string.Compare(x, i, y, j, 1, StringComparison.InvariantCulture);
                    if (c != 0) return c;
                    i++; j++;
                }
            }
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }

    // Shapes of the answers (property names are the contract; serialized as written) ----------

    internal sealed class TorneoFila { public int IdTorneo { get; init; } public string Nombre { get; init; } }
    internal sealed class GeneroFila { public int IdGenero { get; init; } public string Nombre { get; init; } }
    internal sealed class CategoriaFila { public int IdCategoria { get; init; } public string Nombre { get; init; } }

    internal sealed class EventoFila
    {
        public int IdEvento { get; init; }
        public string Nombre { get; init; }
        public int IdTipoEvento { get; init; }
        public int IdTipoClasificacion { get; init; }
    }

    internal sealed class IndividualFila
    {
        public int Posicion { get; init; }
        public string UrlImagenPais { get; init; }
        public string NombreCompleto { get; init; }
        public int TotalPuntos { get; init; }
        public decimal Promedio { get; init; }
    }

    internal sealed class DetalleGrupoFila
    {
        public int? Posicion { get; init; }
        public string Detalle { get; init; }
        public string UrlImagenPais { get; init; }
        public int TotalPuntos { get; init; }
        public decimal Promedio { get; init; }
    }

    internal sealed class RondaFila
    {
        public string Nombre { get; init; }
        public List<PartidoFila> Partidos { get; init; }
    }

    internal sealed class PartidoFila
    {
        public int IdJugadorA { get; init; }
        public int IdJugadorB { get; init; }
        public string NombreCompletoA { get; init; }
        public string NombreCompletoB { get; init; }
        public int? IdGanador { get; init; }
        public List<SetFila> EstadisticasJugadores { get; init; }
    }

    internal sealed class SetFila { public int PuntosA { get; init; } public int PuntosB { get; init; } }

    internal sealed class LineaAltaGrupo
    {
        public int IdGenero { get; init; }
        public int IdCategoria { get; init; }
        public string GeneroCategoria { get; init; }
        public List<LineaAltaDetalle> DetalleList { get; init; }
    }

    internal sealed class LineaAltaDetalle
    {
        public string UrlImagenPais { get; init; }
        public string JugadorNombreCompleto { get; init; }
        public int Puntos { get; init; }
        public string EventoNombre { get; init; }
        public DateTime Fecha { get; init; }
    }

    internal sealed class TurnosRespuesta
    {
        public int IdTipoClasificacion { get; init; }
        public string EventoNombre { get; init; }
        public List<TurnoDetalle> DetalleList { get; init; }
    }

    internal sealed class TurnoDetalle
    {
        public string Campo1 { get; init; }
        public string Campo2 { get; init; }
        public string Campo3 { get; init; }
        public string UrlImagenPais { get; init; }
    }

    /// <summary>The envelope of every /api success answer.</summary>
    internal sealed class Respuesta<T>
    {
        public int StatusCode { get; init; } = StatusCodes.Status200OK;
        public string Message { get; init; } = "";
        public T Data { get; init; }
        public bool IsCorrect { get; init; } = true;
    }
}

// Stand-in host: does what the Android head (MainActivity, Forms.Init, LoadApplication) and
// Xamarin.Forms' Android renderer do on the phone, showing the app as text in a terminal.
// This file: starts the app, runs the page life cycle, waits for idle and runs commands.
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace OBVATO.CyvaLia.Host
{
    public sealed class Anfitrion : IDisposable
    {
        /// <summary>Longest wait for the app to go idle, or for one action on the UI thread.</summary>
        private static readonly TimeSpan Espera = TimeSpan.FromSeconds(20);
        /// <summary>A timer due this soon counts as pending work.</summary>
        private static readonly TimeSpan MargenTemporizador = TimeSpan.FromSeconds(2);
        private static readonly string[] MarcosAjenos = { "System.", "Microsoft.", "Xamarin.Forms.", "OBVATO.CyvaLia.Host.", "Internal.", "Mono." };

        private readonly Salida _salida = new Salida();
        private readonly object _cerrojoComandos = new object();
        private HiloUI _ui;
        private MonitorHttp _http;
        private Renderizador _renderizador;
        private TextWriter _consolaOriginal;
        private List<Page> _mostradas = new List<Page>();
        private Dictionary<int, Tocable> _tocables;
        private bool _dispuesto;

        private Anfitrion()
        {
        }

        public Application App { get; private set; }

        /// <summary>Forms.Init and LoadApplication: sets up the platform, starts the UI thread, creates and starts the app, waits for idle.</summary>
        public static Anfitrion Iniciar(Func<Application> crearApp)
        {
            var anfitrion = new Anfitrion();
            anfitrion.Arrancar(crearApp);
            return anfitrion;
        }

        private void Arrancar(Func<Application> crearApp)
        {
            _consolaOriginal = Console.Out;
            Console.SetOut(_salida);

            _renderizador = new Renderizador(Nota, Reportar);
            _ui = new HiloUI(Reportar, SincronizarPaginas);
            _http = new MonitorHttp { Cambio = () => _ui.Tocar() };

            // Forms.Init
            Device.PlatformServices = new ServiciosPlataforma(_ui, Nota);
            Device.Info = new InfoDispositivo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            Ticker.SetDefault(null);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new RecursosSistema());
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, Alerta);

            _ui.Iniciar();

            // LoadApplication, then the activity's OnStart.
            EnUI(() =>
            {
                App = crearApp();
                App.SendStart();
                return true;
            });
            // The first screen, shown at once as on the phone: the app's splash page.
            _salida.Write(EnUI(() => _renderizador.Dibujar(App))?.Texto);
            EsperarInactividad();
        }

        /// <summary>Runs one command, waits for idle and returns all it printed, ending with the screen.</summary>
        public string Ejecutar(string comando)
        {
            lock (_cerrojoComandos)
            {
                NoDispuesto();
                if (_tocables == null)
                    Dibujar(); // numbers for a command given before any screen was printed

                var accion = Interpretar(comando ?? "");
                if (accion != null)
                {
                    EnUI(() =>
                    {
                        accion();
                        return true;
                    });
                    EsperarInactividad();
                }
                _salida.Write(Dibujar());
                return _salida.Vaciar();
            }
        }

        /// <summary>Draws the current screen; what the app printed since the last call comes first.</summary>
        public string Pantalla()
        {
            lock (_cerrojoComandos)
            {
                NoDispuesto();
                _salida.Write(Dibujar());
                return _salida.Vaciar();
            }
        }

        /// <summary>Runs an action on the UI thread (then the page life cycle), and waits for idle.</summary>
        public void EnHilo(Action accion)
        {
            lock (_cerrojoComandos)
            {
                NoDispuesto();
                EnUI(() =>
                {
                    accion();
                    return true;
                });
                EsperarInactividad();
            }
        }

        /// <summary>The command's work for the UI thread, or null after printing an error.</summary>
        private Action Interpretar(string comando)
        {
            // verb, number, and the rest after one space (the text typed, kept as it is)
            var partes = System.Text.RegularExpressions.Regex.Match(comando.TrimEnd('\r', '\n'), @"^\s*(\S*)\s*(\S*)\s?(.*)$");
            var verbo = partes.Groups[1].Value.ToLowerInvariant();
            if (verbo.Length == 0)
                return null;

            switch (verbo)
            {
                case "back":
                    return () =>
                    {
                        var atendido = App?.MainPage?.SendBackButtonPressed() ?? false;
                        if (!atendido)
                            Nota("BACK: nothing handled it; the app would close");
                    };
                case "quit":
                    Nota("QUIT");
                    return null;
                case "tap":
                case "type":
                case "pick":
                case "date":
                    break;
                default:
                    return Error($"unknown command '{verbo}' (tap N, type N text, pick N item, date N yyyy-MM-dd, back, quit)");
            }

            if (!int.TryParse(partes.Groups[2].Value, NumberStyles.None, CultureInfo.InvariantCulture, out int numero))
                return Error($"'{verbo}' needs a number from the screen");
            if (!_tocables.TryGetValue(numero, out var tocable))
                return Error($"there is no [{numero}] on the screen");
            string resto = partes.Groups[3].Value;
            var vista = tocable.Vista;

            switch (verbo)
            {
                case "tap":
                    if (tocable.Lista != null)
                        return () => tocable.Lista.NotifyRowTapped(tocable.Grupo, tocable.Indice, tocable.Celda);
                    if (vista is Button boton)
                        return () => ((IButtonController)boton).SendClicked();
                    if (vista is View conToque && Renderizador.TieneToque(conToque))
                    {
                        return () =>
                        {
                            foreach (var toque in conToque.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                                toque.SendTapped(conToque);
                        };
                    }
                    return Error($"[{numero}] is {(vista is Entry ? "an Entry: use type" : vista is Picker ? "a Picker: use pick" : "a DatePicker: use date")}");
                case "type":
                    if (!(vista is Entry entrada))
                        return Error($"[{numero}] is not an Entry");
                    return () =>
                    {
                        entrada.Text = resto;
                        entrada.SendCompleted();
                    };
                case "pick":
                    {
                        if (!(vista is Picker selector))
                            return Error($"[{numero}] is not a Picker");
                        var items = selector.Items.ToList();
                        int indice = items.FindIndex(i => string.Equals((i ?? "").Trim(), resto.Trim(), StringComparison.OrdinalIgnoreCase));
                        if (indice < 0)
                            return Error($"Picker [{numero}] has no item '{resto}' (items: {string.Join(" | ", items)})");
                        return () => selector.SelectedIndex = indice;
                    }
                default: // date
                    {
                        if (!(vista is DatePicker selectorFecha))
                            return Error($"[{numero}] is not a DatePicker");
                        if (!DateTime.TryParseExact(resto.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var fecha))
                            return Error($"'{resto}' is not a date yyyy-MM-dd");
                        return () => selectorFecha.Date = fecha;
                    }
            }
        }

        private Action Error(string mensaje)
        {
            Nota("ERROR: " + mensaje);
            return null;
        }

        /// <summary>
        /// Draws the screen; while drawing shows something for the first time (rows raising
        /// ItemAppearing, a WebView starting to load), lets the app react and draws again.
        /// </summary>
        private string Dibujar()
        {
            var limite = DateTime.UtcNow.AddSeconds(60);
            Dibujo dibujo = null;
            for (int vuelta = 0; vuelta < 200; vuelta++)
            {
                dibujo = EnUI(() =>
                {
                    var d = _renderizador.Dibujar(App);
                    foreach (var evento in d.Eventos)
                    {
                        try { evento(); }
                        catch (Exception ex) { Reportar(ex); }
                    }
                    return d;
                });
                if (dibujo == null)
                    return "ERROR: the UI thread is blocked\n";
                _tocables = dibujo.Tocables;
                if (dibujo.Eventos.Count == 0 || DateTime.UtcNow > limite)
                    break;
                EsperarInactividad();
            }
            return dibujo.Texto;
        }

        /// <summary>
        /// Waits until the UI queue is empty and nothing runs on it, no HTTP request is in flight,
        /// no queued thread-pool work waits and no timer is due within 2 s, all of it unchanged
        /// over a few polls.
        /// </summary>
        private bool EsperarInactividad()
        {
            var reloj = System.Diagnostics.Stopwatch.StartNew();
            long ultima = -1;
            int estables = 0;
            while (reloj.Elapsed < Espera)
            {
                bool inactivo = _ui.Inactivo(MargenTemporizador, out long generacion)
                    && _http.EnCurso == 0
                    && ThreadPool.PendingWorkItemCount == 0;
                if (inactivo && generacion == ultima)
                {
                    if (++estables >= 3)
                        return true;
                }
                else
                {
                    estables = inactivo ? 1 : 0;
                    ultima = generacion;
                }
                Thread.Sleep(20);
            }
            Nota($"BUSY: the app was still working after {Espera.TotalSeconds:0} s");
            return false;
        }

        /// <summary>Runs on the UI thread and waits; default if it did not finish in time.</summary>
        private T EnUI<T>(Func<T> funcion)
        {
            if (_ui.EsHiloUI)
                return funcion();
            T resultado = default;
            var hecho = new ManualResetEventSlim();
            _ui.Publicar(() =>
            {
                try { resultado = funcion(); }
                finally { hecho.Set(); }
            });
            if (!hecho.Wait(Espera))
            {
                Nota($"BUSY: the UI thread did not finish within {Espera.TotalSeconds:0} s");
                return default;
            }
            return resultado;
        }

        /// <summary>
        /// The renderer's page life cycle, after each work item: pages that left the screen
        /// disappear (children first), pages that came appear (parents first).
        /// </summary>
        private void SincronizarPaginas()
        {
            for (int vuelta = 0; vuelta < 10; vuelta++)
            {
                var ahora = new List<Page>();
                Mostradas(App?.MainPage, ahora);
                var salen = _mostradas.Where(p => !ahora.Contains(p)).Reverse().ToList();
                var entran = ahora.Where(p => !_mostradas.Contains(p)).ToList();
                if (salen.Count == 0 && entran.Count == 0)
                    return;
                _mostradas = ahora;
                foreach (var pagina in salen)
                {
                    try { pagina.SendDisappearing(); }
                    catch (Exception ex) { Reportar(ex); }
                }
                // All enabled first: a NavigationPage makes its current page appear with it.
                foreach (var pagina in entran)
                {
                    try { pagina.IsPlatformEnabled = true; }
                    catch (Exception ex) { Reportar(ex); }
                }
                foreach (var pagina in entran)
                {
                    try { pagina.SendAppearing(); }
                    catch (Exception ex) { Reportar(ex); }
                }
            }
        }

        private static void Mostradas(Page pagina, List<Page> lista)
        {
            if (pagina == null || lista.Contains(pagina))
                return;
            lista.Add(pagina);
            switch (pagina)
            {
                case FlyoutPage flyout:
                    Mostradas(flyout.Detail, lista);
                    if (flyout.IsPresented)
                        Mostradas(flyout.Flyout, lista);
                    break;
                case IPageContainer<Page> contenedor:
                    Mostradas(contenedor.CurrentPage, lista);
                    break;
            }
        }

        /// <summary>Shows an alert and presses its accept button (its cancel button when it has no other).</summary>
        private void Alerta(Page pagina, AlertArguments args)
        {
            var botones = new[] { args.Accept, args.Cancel }.Where(b => b != null);
            var pulsado = args.Accept ?? args.Cancel;
            var titulo = string.IsNullOrEmpty(args.Title) ? "" : args.Title + ": ";
            Nota($"ALERT {titulo}{args.Message} (buttons: {string.Join(", ", botones)}) -> {pulsado}");
            // The person answers after the alert is up, not inside DisplayAlert.
            _ui.Publicar(() => args.SetResult(args.Accept != null));
        }

        private void Nota(string linea) => _salida.WriteLine(linea);

        /// <summary>Prints an exception the app threw: type, message and the app's own stack frames.</summary>
        private void Reportar(Exception ex)
        {
            while ((ex is System.Reflection.TargetInvocationException || ex is AggregateException) && ex.InnerException != null)
                ex = ex.InnerException;
            Nota($"EXCEPTION {ex.GetType().FullName}: {ex.Message}");
            foreach (var marco in (ex.StackTrace ?? "").Split('\n'))
            {
                var texto = marco.Trim();
                if (!texto.StartsWith("at ", StringComparison.Ordinal))
                    continue;
                var metodo = texto.Substring(3);
                if (MarcosAjenos.Any(m => metodo.StartsWith(m, StringComparison.Ordinal)))
                    continue;
                Nota("   " + texto);
            }
            for (var interna = ex.InnerException; interna != null; interna = interna.InnerException)
                Nota($"   ---> {interna.GetType().FullName}: {interna.Message}");
        }

        private void NoDispuesto()
        {
            if (_dispuesto)
                throw new ObjectDisposedException(nameof(Anfitrion));
        }

        /// <summary>Stops the UI thread; the app's objects stay as they are.</summary>
        public void Dispose()
        {
            lock (_cerrojoComandos)
            {
                if (_dispuesto)
                    return;
                _dispuesto = true;
                MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
                _ui.Dispose();
                _http.Dispose();
                Ticker.SetDefault(null);
                if (_consolaOriginal != null)
                    Console.SetOut(_consolaOriginal);
            }
        }
    }
}

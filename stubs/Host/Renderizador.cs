// Stand-in host: does what the Android head (MainActivity, Forms.Init, LoadApplication) and
// Xamarin.Forms' Android renderer do on the phone, showing the app as text in a terminal.
// This file: draws the shown page as lines of text and numbers what can be touched.
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace OBVATO.CyvaLia.Host
{
    /// <summary>Something on the screen with a number: a view, or a ListView row.</summary>
    internal sealed class Tocable
    {
        public VisualElement Vista;
        public ListView Lista;
        public int Grupo;
        public int Indice;
        public Cell Celda;
    }

    /// <summary>One drawing of the screen.</summary>
    internal sealed class Dibujo
    {
        public string Texto;
        public Dictionary<int, Tocable> Tocables;
        /// <summary>What the drawing showed for the first time: rows appearing, WebViews loading.</summary>
        public List<Action> Eventos;
    }

    internal sealed class Renderizador
    {
        /// <summary>Per ListView: the source it had, the cells already shown, recycled cells kept by item.</summary>
        private sealed class EstadoLista
        {
            public object Fuente;
            public readonly HashSet<Cell> Mostradas = new HashSet<Cell>();
            public readonly Dictionary<(int, int, object), Cell> Recicladas = new Dictionary<(int, int, object), Cell>();
        }

        private sealed class EstadoWeb
        {
            public string Url;
            public bool Cancelada;
        }

        private sealed class EstadoCarrusel
        {
            public object Item;
            public DataTemplate Plantilla;
            public View Vista;
        }

        private readonly ConditionalWeakTable<ListView, EstadoLista> _listas = new ConditionalWeakTable<ListView, EstadoLista>();
        private readonly ConditionalWeakTable<WebView, EstadoWeb> _webs = new ConditionalWeakTable<WebView, EstadoWeb>();
        private readonly ConditionalWeakTable<CarouselViewControl, EstadoCarrusel> _carruseles = new ConditionalWeakTable<CarouselViewControl, EstadoCarrusel>();
        private readonly Action<string> _nota;
        private readonly Action<Exception> _reportar;

        private StringBuilder _texto;
        private Dictionary<int, Tocable> _tocables;
        private List<Action> _eventos;

        /// <param name="nota">Prints an event line (a WebView cancelling its navigation).</param>
        /// <param name="reportar">Prints an exception the app threw while being drawn (a converter, say).</param>
        public Renderizador(Action<string> nota, Action<Exception> reportar)
        {
            _nota = nota;
            _reportar = reportar;
        }

        /// <summary>The page a person sees: the menu while a FlyoutPage is presented, else the detail, down to the current page.</summary>
        public static Page PaginaVisible(Page pagina)
        {
            switch (pagina)
            {
                case FlyoutPage flyout:
                    return PaginaVisible(flyout.IsPresented ? flyout.Flyout : flyout.Detail) ?? flyout;
                case IPageContainer<Page> contenedor when contenedor.CurrentPage != null:
                    return PaginaVisible(contenedor.CurrentPage);
                default:
                    return pagina;
            }
        }

        /// <summary>Runs on the UI thread.</summary>
        public Dibujo Dibujar(Application app)
        {
            _texto = new StringBuilder();
            _tocables = new Dictionary<int, Tocable>();
            _eventos = new List<Action>();

            var pagina = app?.MainPage == null ? null : PaginaVisible(app.MainPage);
            if (pagina == null)
            {
                Linea("== (no page) ==");
            }
            else
            {
                Linea(string.IsNullOrEmpty(pagina.Title) ? $"== {pagina.GetType().Name} ==" : $"== {pagina.GetType().Name}: {pagina.Title} ==");
                try
                {
                    Nodo(pagina);
                }
                catch (Exception ex)
                {
                    _reportar(ex);
                    Linea($"(drawing stopped: {ex.GetType().Name})");
                }
            }
            return new Dibujo { Texto = _texto.ToString(), Tocables = _tocables, Eventos = _eventos };
        }

        private void Linea(string linea) => _texto.Append(linea).Append('\n');

        private int Numerar(Tocable tocable)
        {
            int n = _tocables.Count + 1;
            _tocables[n] = tocable;
            return n;
        }

        private static string Deshabilitado(VisualElement v) => v.IsEnabled ? "" : " (disabled)";

        /// <summary>
        /// Nothing is measured or arranged here, unlike the Android renderer, which lays each
        /// element out on the screen. Elements are only walked and printed as text lines.
        /// </summary>
        private void Nodo(Element elemento)
        {
            if (elemento is VisualElement visual && !visual.IsVisible)
                return;

            switch (elemento)
            {
                case ListView lista:
                    Lista(lista);
                    return;
                case CarouselViewControl carrusel:
                    Carrusel(carrusel);
                    return;
                case WebView web:
                    Web(web);
                    return;
                case Button boton:
                    Linea($"[{Numerar(new Tocable { Vista = boton })}] Button: {Limpio(boton.Text)}{Deshabilitado(boton)}");
                    return;
                case Entry entrada:
                    {
                        string texto = string.IsNullOrEmpty(entrada.Text)
                            ? (string.IsNullOrEmpty(entrada.Placeholder) ? "" : $"({Limpio(entrada.Placeholder)})")
                            : (entrada.IsPassword ? new string('*', entrada.Text.Length) : Limpio(entrada.Text));
                        Linea($"[{Numerar(new Tocable { Vista = entrada })}] Entry: {texto}{Deshabilitado(entrada)}");
                        return;
                    }
                case Picker selector:
                    {
                        var items = selector.Items.ToList();
                        int i = selector.SelectedIndex;
                        string elegido = i >= 0 && i < items.Count
                            ? Limpio(items[i])
                            : $"({(string.IsNullOrEmpty(selector.Title) ? "-" : Limpio(selector.Title))})";
                        Linea($"[{Numerar(new Tocable { Vista = selector })}] Picker: {elegido} {{{string.Join(" | ", items.Select(Limpio))}}}{Deshabilitado(selector)}");
                        return;
                    }
                case ActivityIndicator indicador:
                    if (indicador.IsRunning)
                        Linea("ActivityIndicator: running");
                    return;
                case DatePicker fecha:
                    Linea($"[{Numerar(new Tocable { Vista = fecha })}] DatePicker: {Dia(fecha.Date)} (min {Dia(fecha.MinimumDate)}, max {Dia(fecha.MaximumDate)}){Deshabilitado(fecha)}");
                    return;
                case View vista when TieneToque(vista):
                    if (vista is Image imagen)
                        Linea($"[{Numerar(new Tocable { Vista = imagen })}] Image: {Archivo(imagen.Source)}");
                    else
                    {
                        var resumen = Resumen(vista, true);
                        Linea($"[{Numerar(new Tocable { Vista = vista })}] Tap: {(resumen.Length > 0 ? resumen : "(" + vista.GetType().Name + ")")}");
                    }
                    return;
                case Label etiqueta:
                    {
                        var texto = TextoDe(etiqueta);
                        if (texto.Length > 0)
                            Linea(texto);
                        return;
                    }
            }

            foreach (var hijo in Hijos(elemento))
                Nodo(hijo);
        }

        /// <summary>Children in tree order; a Grid's by row, then column.</summary>
        private static IEnumerable<Element> Hijos(Element elemento)
        {
            if (elemento is Grid rejilla)
                return rejilla.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn).Cast<Element>().ToList();
            if (elemento is ContentPage pagina)
                return pagina.Content == null ? Enumerable.Empty<Element>() : new Element[] { pagina.Content };
            return ((IElementController)elemento).LogicalChildren.OfType<Element>().ToList();
        }

        internal static bool TieneToque(View vista) => vista.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        private static string Dia(DateTime d) => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>Text on one line.</summary>
        private static string Limpio(string s) => s == null ? "" : Regex.Replace(s, @"\s*[\r\n]+\s*", " ").Trim();

        private static string TextoDe(Label etiqueta)
        {
            if (etiqueta.FormattedText != null)
                return Limpio(string.Concat(etiqueta.FormattedText.Spans.Select(s => s.Text)));
            return Limpio(etiqueta.Text);
        }

        /// <summary>The image's file name (the last part of a URI).</summary>
        internal static string Archivo(ImageSource fuente)
        {
            switch (fuente)
            {
                case null:
                    return "(no image)";
                case FileImageSource archivo:
                    return Ultimo(archivo.File);
                case UriImageSource uri:
                    if (uri.Uri == null)
                        return "(no image)";
                    var nombre = Ultimo(uri.Uri.AbsolutePath);
                    return nombre.Length > 0 ? nombre : uri.Uri.ToString();
                case FontImageSource fuenteTexto:
                    return "font:" + fuenteTexto.Glyph;
                case StreamImageSource _:
                    return "(stream)";
                default:
                    return fuente.ToString();
            }
        }

        private static string Ultimo(string ruta)
        {
            if (string.IsNullOrEmpty(ruta))
                return "";
            int i = ruta.LastIndexOfAny(new[] { '/', '\\' });
            return i >= 0 ? ruta.Substring(i + 1) : ruta;
        }

        /// <summary>
        /// What a view shows, on one line: its visible labels' texts and its images' file names
        /// (every image, or only those with a tap recognizer), joined with " | ".
        /// </summary>
        private static string Resumen(Element raiz, bool todasLasImagenes)
        {
            var partes = new List<string>();
            Juntar(raiz, todasLasImagenes, partes);
            return string.Join(" | ", partes);
        }

        private static void Juntar(Element elemento, bool todasLasImagenes, List<string> partes)
        {
            if (elemento is VisualElement visual && !visual.IsVisible)
                return;
            switch (elemento)
            {
                case Label etiqueta:
                    {
                        var texto = TextoDe(etiqueta);
                        if (texto.Length > 0)
                            partes.Add(texto);
                        return;
                    }
                case Image imagen:
                    if (todasLasImagenes || TieneToque(imagen))
                        partes.Add(Archivo(imagen.Source));
                    return;
                case TextCell celdaTexto:
                    if (!string.IsNullOrEmpty(celdaTexto.Text))
                        partes.Add(Limpio(celdaTexto.Text));
                    if (!string.IsNullOrEmpty(celdaTexto.Detail))
                        partes.Add(Limpio(celdaTexto.Detail));
                    return;
                case ViewCell celdaVista:
                    if (celdaVista.View != null)
                        Juntar(celdaVista.View, todasLasImagenes, partes);
                    return;
                case ListView _:
                case WebView _:
                    return;
            }
            foreach (var hijo in Hijos(elemento))
                Juntar(hijo, todasLasImagenes, partes);
        }

        /// <summary>
        /// Every row of the list is drawn, and each raises ItemAppearing once, the first time it is
        /// drawn. This differs from Xamarin.Forms' Android renderer, which builds only the rows
        /// that fit on the screen as the list scrolls. No row here ever raises ItemDisappearing.
        /// </summary>
        private void Lista(ListView lista)
        {
            if (!_listas.TryGetValue(lista, out var estado))
            {
                estado = new EstadoLista { Fuente = lista.ItemsSource };
                _listas.Add(lista, estado);
            }
            if (!ReferenceEquals(estado.Fuente, lista.ItemsSource))
            {
                // A new source means new rows.
                estado.Fuente = lista.ItemsSource;
                estado.Mostradas.Clear();
                estado.Recicladas.Clear();
            }

            var plantillas = ((ITemplatedItemsView<Cell>)lista).TemplatedItems;
            bool reciclar = (lista.CachingStrategy & ListViewCachingStrategy.RecycleElement) != 0;
            if (lista.IsGroupingEnabled)
            {
                int grupos = plantillas.Count;
                for (int g = 0; g < grupos; g++)
                {
                    var grupo = plantillas.GetGroup(g);
                    if (grupo == null)
                        continue;
                    if (grupo.HeaderContent != null)
                    {
                        var cabecera = Resumen(grupo.HeaderContent, false);
                        if (cabecera.Length > 0)
                            Linea($"-- {cabecera} --");
                        // A group header is a row of the list too, and appears as one.
                        var celdaCabecera = grupo.HeaderContent;
                        if (estado.Mostradas.Add(celdaCabecera))
                            _eventos.Add(() => lista.SendCellAppearing(celdaCabecera));
                    }
                    Filas(lista, estado, grupo, g, reciclar);
                }
            }
            else
            {
                Filas(lista, estado, plantillas, 0, reciclar);
            }
        }

        private void Filas(ListView lista, EstadoLista estado, ITemplatedItemsList<Cell> filas, int grupo, bool reciclar)
        {
            int cuantas = filas.Count;
            for (int i = 0; i < cuantas; i++)
            {
                Cell celda;
                if (reciclar)
                {
                    // With RecycleElement Forms makes a new cell at each request: keep one per item.
                    var clave = (grupo, i, filas.ListProxy[i]);
                    if (!estado.Recicladas.TryGetValue(clave, out celda))
                    {
                        celda = filas[i];
                        estado.Recicladas[clave] = celda;
                    }
                }
                else
                {
                    celda = filas[i];
                }
                if (celda == null)
                    continue;

                // The whole row is touched, so all it shows is printed, images too.
                var resumen = Resumen(celda, true);
                Linea($"[{Numerar(new Tocable { Lista = lista, Grupo = grupo, Indice = i, Celda = celda })}] {(resumen.Length > 0 ? resumen : "(empty row)")}");
                if (estado.Mostradas.Add(celda))
                    _eventos.Add(() => lista.SendCellAppearing(celda));
            }
        }

        private void Carrusel(CarouselViewControl carrusel)
        {
            var items = carrusel.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            int posicion = carrusel.Position;
            string contenido = "";
            if (posicion >= 0 && posicion < items.Count && carrusel.ItemTemplate != null)
            {
                var item = items[posicion];
                if (!_carruseles.TryGetValue(carrusel, out var estado))
                {
                    estado = new EstadoCarrusel();
                    _carruseles.Add(carrusel, estado);
                }
                var plantilla = carrusel.ItemTemplate is DataTemplateSelector selector
                    ? selector.SelectTemplate(item, carrusel)
                    : carrusel.ItemTemplate;
                if (estado.Vista == null || !ReferenceEquals(estado.Item, item) || estado.Plantilla != plantilla)
                {
                    var creado = plantilla.CreateContent();
                    var vista = creado as View ?? (creado as ViewCell)?.View;
                    if (vista != null)
                    {
                        vista.BindingContext = item;
                        vista.Parent = carrusel;
                    }
                    estado.Item = item;
                    estado.Plantilla = plantilla;
                    estado.Vista = vista;
                }
                if (estado.Vista != null)
                    contenido = Resumen(estado.Vista, true);
            }
            var cuenta = items.Count == 0 ? "0/0" : $"{posicion + 1}/{items.Count}";
            Linea(contenido.Length > 0 ? $"Carousel {cuenta}: {contenido}" : $"Carousel {cuenta}");
        }

        /// <summary>
        /// Only Navigating is raised here, once for each new URL, and the page is never loaded, so
        /// Navigated never follows. Xamarin.Forms' Android WebView renderer loads the page when
        /// Navigating is not cancelled and raises Navigated once it has loaded.
        /// </summary>
        private void Web(WebView web)
        {
            if (web.Source is UrlWebViewSource fuente && !string.IsNullOrEmpty(fuente.Url))
            {
                if (!_webs.TryGetValue(web, out var estado))
                {
                    estado = new EstadoWeb();
                    _webs.Add(web, estado);
                }
                var url = fuente.Url;
                if (estado.Url != url)
                {
                    // The renderer starts loading the page: Navigating first, which may cancel it.
                    estado.Url = url;
                    estado.Cancelada = false;
                    _eventos.Add(() =>
                    {
                        var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, fuente, url);
                        ((IWebViewController)web).SendNavigating(args);
                        if (args.Cancel)
                        {
                            estado.Cancelada = true;
                            _nota("WEBVIEW cancelled navigation to " + url);
                        }
                    });
                }
                Linea(estado.Cancelada ? $"WebView: {url} (cancelled)" : $"WebView: {url}");
            }
            else if (web.Source is HtmlWebViewSource)
            {
                Linea("WebView: (html)");
            }
            else
            {
                Linea("WebView: (empty)");
            }
        }
    }
}

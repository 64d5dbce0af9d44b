// Stand-in host: does what the Android head (MainActivity, Forms.Init, LoadApplication) and
// Xamarin.Forms' Android renderer do on the phone, showing the app as text in a terminal.
// This file: what Forms.Init installs: platform services, device info, ticker, system resources.
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace OBVATO.CyvaLia.Host
{
    /// <summary>Device.PlatformServices as Android's, minus the drawing.</summary>
    internal sealed class ServiciosPlataforma : IPlatformServices
    {
        private static readonly HttpClient s_http = new HttpClient();
        private static readonly AlmacenAislado s_almacen = new AlmacenAislado();
        private readonly HiloUI _ui;
        private readonly Action<string> _nota;

        public ServiciosPlataforma(HiloUI ui, Action<string> nota)
        {
            _ui = ui;
            _nota = nota;
        }

        public bool IsInvokeRequired => !_ui.EsHiloUI;

        /// <summary>
        /// Fixed at Light, whereas the Android services follow the device's night-mode setting, so
        /// a dark system theme never reaches the app here.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => _ui.Publicar(action);

        public Ticker CreateTicker() => new TickerTexto();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Hex(SHA256.HashData(Encoding.UTF8.GetBytes(input ?? "")));

        public string GetMD5Hash(string input) => Hex(MD5.HashData(Encoding.UTF8.GetBytes(input ?? "")));

        private static string Hex(byte[] bytes) => Convert.ToHexString(bytes).ToLowerInvariant();

        // Android's sizes in sp.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var respuesta = await s_http.GetAsync(uri, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
            respuesta.EnsureSuccessStatusCode();
            return await respuesta.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => s_almacen;

        /// <summary>
        /// This only writes a note to the host output, whereas Android starts an activity to view
        /// the URI, so no browser or dialer opens here.
        /// </summary>
        public void OpenUriAction(Uri uri) => _nota("OPEN URI " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => _ui.Temporizar(interval, callback);

        public void QuitApplication() => _nota("QUIT: the app asked to close");

        // Nothing is drawn: a rough size so a layout pass, if the app forces one, has numbers.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Android measures the real native view, but this estimates: 7 units per character
            // (plus 16 for a button) by 20 high, each capped by any finite, non-negative
            // constraint. For example, Label "Hola" with width constraint 10 gives 10×20.
            double ancho = 100, alto = 20;
            if (view is Label etiqueta)
                ancho = 7 * (etiqueta.Text?.Length ?? 0);
            else if (view is Button boton)
                ancho = 16 + 7 * (boton.Text?.Length ?? 0);
            if (!double.IsInfinity(widthConstraint) && widthConstraint >= 0)
                ancho = Math.Min(ancho, widthConstraint);
            if (!double.IsInfinity(heightConstraint) && heightConstraint >= 0)
                alto = Math.Min(alto, heightConstraint);
            return new SizeRequest(new Size(ancho, alto));
        }
    }

    /// <summary>A portrait phone: 360×640 units at scale 2.</summary>
    internal sealed class InfoDispositivo : DeviceInfo
    {
        public InfoDispositivo() => CurrentOrientation = DeviceOrientation.Portrait;

        public override Size PixelScreenSize => new Size(720, 1280);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 2;
    }

    /// <summary>Animation clock: about 60 ticks a second, each run on the UI thread.</summary>
    internal sealed class TickerTexto : Ticker, IDisposable
    {
        private Timer _reloj;
        private int _pendiente;

        protected override void EnableTimer()
        {
            _reloj?.Dispose();
            // Ticks come from a thread-pool timer firing every 16 ms, not from the display's
            // animation frames as on Android.
            _reloj = new Timer(_ =>
            {
                // One tick queued at a time, however slow the UI thread is.
                if (Interlocked.Exchange(ref _pendiente, 1) == 1)
                    return;
                Device.BeginInvokeOnMainThread(() =>
                {
                    Volatile.Write(ref _pendiente, 0);
                    SendSignals();
                });
            }, null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _reloj?.Dispose();
            _reloj = null;
        }

        public void Dispose() => DisableTimer();
    }

    /// <summary>The platform's system styles (Device.Styles keys), as Application's constructor asks.</summary>
    internal sealed class RecursosSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var recursos = new ResourceDictionary();
            recursos[Device.Styles.TitleStyleKey] = Estilo(24);
            recursos[Device.Styles.SubtitleStyleKey] = Estilo(16);
            recursos[Device.Styles.BodyStyleKey] = Estilo(16);
            recursos[Device.Styles.CaptionStyleKey] = Estilo(12);
            recursos[Device.Styles.ListItemTextStyleKey] = Estilo(16);
            recursos[Device.Styles.ListItemDetailTextStyleKey] = Estilo(14);
            return recursos;
        }

        private static Style Estilo(double tamano)
        {
            var estilo = new Style(typeof(Label));
            estilo.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = tamano });
            return estilo;
        }
    }

    /// <summary>The app's private storage (UriImageSource's cache), in a folder under /tmp.</summary>
    internal sealed class AlmacenAislado : IIsolatedStorageFile
    {
        private readonly string _raiz = Path.Combine(Path.GetTempPath(), "obvato-host-store");

        private string Ruta(string path) => Path.Combine(_raiz, path ?? "");

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Ruta(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Ruta(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Ruta(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Ruta(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            var ruta = Ruta(path);
            Directory.CreateDirectory(Path.GetDirectoryName(ruta));
            return Task.FromResult<Stream>(new FileStream(ruta, mode, access, share));
        }
    }
}

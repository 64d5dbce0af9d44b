using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using OBVATO.CyvaLia.Host;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Helpers.Constants;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OBVATO.CyvaLia.Mobile.Tests
{
    /// <summary>
    /// The stand-in league server, started once on a free loopback port for the whole run.
    /// </summary>
    public sealed class ServidorFixture : IDisposable
    {
        private readonly WebApplication vgo_servidor;

        public ServidorFixture()
        {
            vgo_servidor = ServidorLiga.Crear("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "liga.json"), ApiConstantes.cgs_Usuario, ApiConstantes.cgs_Clave);
            vgo_servidor.Use((ctx, next) =>
            {
                var peticion = ctx.Request.Path + ctx.Request.QueryString;
                Peticiones.Enqueue(peticion);
                var falla = Falla;
                if (falla != null && falla.Partes.All(peticion.Contains) && Interlocked.CompareExchange(ref Falla, null, falla) == falla)
                {
                    ctx.Response.StatusCode = falla.Estado;
                    return Task.CompletedTask;
                }
                return next(ctx);
            });
            vgo_servidor.StartAsync().Wait();
            Url = vgo_servidor.Urls.First();
        }

        public string Url { get; }

        /// <summary>Each request's path and query, in the order received.</summary>
        public ConcurrentQueue<string> Peticiones { get; } = new();

        /// <summary>The next request whose path and query hold all the parts gets this status and no body.</summary>
        public Falla Falla;

        public void Dispose() => vgo_servidor.StopAsync().Wait();
    }

    public sealed record Falla(int Estado, string[] Partes);

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<ServidorFixture>
    {
    }

    /// <summary>
    /// Each test runs the real App in the host as a person would, with its own settings file.
    /// </summary>
    [Collection("App")]
    public abstract class Sesion : IDisposable
    {
        private readonly ServidorFixture vgo_servidor;
        protected Anfitrion Host;
        protected string Pantalla;

        protected Sesion(ServidorFixture servidor)
        {
            vgo_servidor = servidor;
            Environment.SetEnvironmentVariable("CYVALIA_SETTINGS", Path.Combine(Path.GetTempPath(), $"cyvalia-{Guid.NewGuid():N}.json"));
            Settings.SettingsApiUrl = servidor.Url;
            servidor.Falla = null;
        }

        /// <summary>Starts the app, as the phone does, and keeps its first screen.</summary>
        protected void Iniciar()
        {
            Host?.Dispose();
            Host = Anfitrion.Iniciar(() => new App());
            Pantalla = Host.Pantalla();
            Assert.DoesNotContain("EXCEPTION", Pantalla);
        }

        /// <summary>Runs a host command; on the phone an exception the app lets through closes it.</summary>
        protected string Ejecutar(string comando)
        {
            Pantalla = Host.Ejecutar(comando);
            Assert.DoesNotContain("EXCEPTION", Pantalla);
            return Pantalla;
        }

        /// <summary>Taps the numbered thing on the screen whose line holds the text.</summary>
        protected string Tocar(string texto)
        {
            var numero = Numero(texto);
            Assert.True(numero.Length > 0, $"nothing to tap with '{texto}' on:\n{Pantalla}");
            return Ejecutar("tap " + numero);
        }

        /// <summary>The number of the first numbered line holding the text.</summary>
        protected string Numero(string texto) => Regex.Match(Pantalla, @"^\[(\d+)\] [^\n]*" + Regex.Escape(texto), RegexOptions.Multiline).Groups[1].Value;

        /// <summary>Opens a page as the flyout's detail, for the pages that no menu entry opens.</summary>
        protected string Abrir(Func<Xamarin.Forms.Page> crear)
        {
            Host.EnHilo(() => ((Xamarin.Forms.FlyoutPage)Host.App.MainPage).Detail = crear());
            return Pantalla = Host.Pantalla();
        }

        /// <summary>The server answers the next request holding all the parts with this status and no body.</summary>
        protected void Fallar(int estado, params string[] partes) => vgo_servidor.Falla = new Falla(estado, partes);

        /// <summary>The person scrolls the shown page's list away and back to its end: its last row appears again.</summary>
        protected string VolverAlFinal(string lista)
        {
            Host.EnHilo(() =>
            {
                var pagina = ((FlyoutPage)Host.App.MainPage).Detail;
                var vista = (pagina is NavigationPage navegacion ? navegacion.CurrentPage : pagina).FindByName<ListView>(lista);
                var filas = ((ITemplatedItemsView<Cell>)vista).TemplatedItems;
                vista.SendCellAppearing(vista.IsGroupingEnabled ? filas.GetGroup(filas.Count - 1).HeaderContent : filas[filas.Count - 1]);
            });
            return Pantalla = Host.Pantalla();
        }

        protected string ServidorUrl => vgo_servidor.Url;

        protected ConcurrentQueue<string> Peticiones => vgo_servidor.Peticiones;

        public void Dispose() => Host?.Dispose();
    }
}

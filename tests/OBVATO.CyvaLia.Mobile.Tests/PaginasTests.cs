/*
 * Checks pages with fixed content. The information pages show their texts, and the sponsor banner
 * starts at its first picture. Pages the menu cannot open are built directly with Abrir, and back
 * from each must return to PrincipalPage. Tests cover GenericWebPage's link handling, the login
 * form's required fields, and the banner: once it has moved on, the next page's banner starts from
 * the same picture.
 */
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.View;
using OBVATO.EbaTv.Mobile.Views;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xunit;

namespace OBVATO.CyvaLia.Mobile.Tests
{
    public class PaginasTests : Sesion
    {
        public PaginasTests(ServidorFixture servidor) : base(servidor)
        {
        }

        [Fact]
        public void InformationPages_ShowTheirTextsAndBanner()
        {
            Settings.SettingsAgendaEnabled = true;
            Iniciar();
            // The banner starts at the first of its eleven pictures.
            Assert.Contains("Carousel 1/11: Patrocinador01.jpg", Pantalla);
            Assert.Contains("Hospedaje", Pantalla);
            Assert.Contains("Noche de cultura costarricense", Pantalla);

            Tocar("Menu.png");
            Tocar("Agenda");
            Assert.Contains("Domingo 20 de octubre", Pantalla);
            Assert.Contains("Ceremonia de premiación", Pantalla);
            Assert.Contains("Fiesta de bienvenida", Pantalla);
            Assert.DoesNotContain("Agenda-Day", Pantalla);

            Tocar("Menu.png");
            Tocar("Sedes");
            Assert.Contains("• Dirección: Autopista General Cañas", Pantalla);

            Tocar("Menu.png");
            Tocar("Dedicado a");
            Assert.Contains("MARTA SOLÍS", Pantalla);

            // The first back leaves Dedicado a for the page whose welcome text shows, and a second
            // back reaches PrincipalPage.
            Ejecutar("back");
            Assert.Contains("¡Bienvenidos!", Pantalla);
            Ejecutar("back");
            Assert.Contains("== PrincipalPage", Pantalla);
        }

        [Fact]
        public void PagesNoMenuOpens_ShowTheirTextsAndGoBackHome()
        {
            Iniciar();
            // Each page is built by a factory, so every case gets a fresh instance.
            var paginas = new (Func<Xamarin.Forms.Page>, string)[]
            {
                (() => new ComunicadoPage(), "Aviso a todos los participantes"),
                (() => new PatrocinadoresPage(), "Pepsi"),
                (() => new PatronAceitadoPage(), "Patrón de aceite"),
                (() => new InvitadosPage(), "Invitados especiales"),
            };
            foreach (var (crear, texto) in paginas)
            {
                Abrir(crear);
                Assert.Contains(texto, Pantalla);
                Assert.Contains("Carousel ", Pantalla);
                Ejecutar("back");
                Assert.Contains("== PrincipalPage", Pantalla);
            }

            // These two pages are only checked for their content, and the test ends without going
            // back.
            Abrir(() => new TestPage());
            Assert.Contains("Principal", Pantalla);
            Assert.Contains("Lorem ipsum", Pantalla);
            Abrir(() => new UrlPage());
            Assert.Contains("WebView: https://www.facebook.com/example-tournament-page", Pantalla);
        }

        [Fact]
        public void GenericWeb_OpensOutsideLinksInTheBrowserAndKeepsItsOwn()
        {
            Iniciar();
            GenericWebPage portal = null;
            // The instance is kept in portal so that the same page can be shown again further
            // down. Built with true, it loads its own address in the WebView without calling
            // Launcher.
            Abrir(() => portal = new GenericWebPage(true, "Portal", "https://portal.example/leads/inicio"));
            Assert.Contains("WebView: https://portal.example/leads/inicio", Pantalla);
            Assert.DoesNotContain("Launcher.OpenAsync", Pantalla);

            // Built with false, the page hands its address to Launcher and cancels the WebView's
            // own navigation.
            Abrir(() => new GenericWebPage(false));
            Assert.Contains("Launcher.OpenAsync: http://www.google.com/", Pantalla);
            Assert.Contains("WebView: http://www.google.com (cancelled)", Pantalla);

            // Shown again, the page opens an outside link once and goes back one step a tap.
            Abrir(() => portal);
            int atras = 0;
            Host.EnHilo(() =>
            {
                var web = (IWebViewController)portal.FindByName<WebView>("wv_Generic");
                // GoBackRequested fires when the page asks its WebView to go back, and atras
                // counts these requests.
                web.GoBackRequested += (s, e) => atras++;
                // A Navigating event to an outside address stands for a tapped link.
                web.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://www.example.org/"));
            });
            // Events sent inside EnHilo do not update Pantalla, so the screen text is read again.
            Pantalla = Host.Pantalla();
            // Exactly one Launcher line must appear, so showing the page a second time must not
            // make it handle the link twice.
            Assert.Single(Regex.Matches(Pantalla, "Launcher.OpenAsync: https://www.example.org/"));
            Tocar("Image: Back.png");
            Assert.Equal(1, atras);
        }

        [Fact]
        public void Login_AsksForEachRequiredField()
        {
            Iniciar();
            Abrir(() => new LoginPage());
            // With both fields empty, the user name is reported first.
            Tocar("Ingresar a Leads");
            Assert.Contains("ALERT Error: El usuario es requerido.", Pantalla);

            // Once a user name has been typed into the entry whose placeholder is Usuario, the
            // password is the next field reported.
            Ejecutar($"type {Numero("Entry: (Usuario)")} ana@example.com");
            Tocar("Ingresar a Leads");
            Assert.Contains("ALERT Error: El password es requerido.", Pantalla);
        }

        [Fact]
        public void Banner_RotatesAndTheNextPageStartsWhereItStopped()
        {
            Iniciar();
            // The wait is long enough for the banner to move on one picture, to 2 of 11.
            Thread.Sleep(5500);
            Pantalla = Host.Pantalla();
            Assert.Contains("Carousel 2/11: Patrocinador02.jpg", Pantalla);

            Abrir(() => new ComunicadoPage());
            // A new page's banner starts from the picture where the last one stopped, not from the
            // first.
            Assert.Contains("Carousel 2/11: Patrocinador02.jpg", Pantalla);
        }
    }
}

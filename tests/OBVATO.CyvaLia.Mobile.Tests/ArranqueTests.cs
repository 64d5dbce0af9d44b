/*
 * Checks the app's start and its token handling. Iniciar must show the splash screen with a
 * three-part version, then the invitation page with its menu, and must leave a token stored. The
 * default menu must have Agenda and Línea alta missing. GlobalServices.GetToken must keep a token
 * while its stored expiry lies ahead and ask for a new one once that expiry has passed. When the
 * service cannot be reached, GetToken stores an empty token with an expiry already in the past.
 */
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Services;
using Xunit;

namespace OBVATO.CyvaLia.Mobile.Tests
{
    public class ArranqueTests : Sesion
    {
        public ArranqueTests(ServidorFixture servidor) : base(servidor)
        {
        }

        [Fact]
        public void Start_ShowsTheHomeDetailUnderTheFlyoutWithItsMenu()
        {
            Iniciar();

            // (.*\n)* lets any number of lines sit between the version line and the invitation
            // page's header, so only the order of the three is fixed.
            Assert.Matches(@"== SplashScreenPage ==\nActivityIndicator: running\nVersión \d+\.\d+\.\d+\n(.*\n)*== InvitacionPage", Pantalla);
            Assert.Contains("Inscripción", Pantalla);
            Assert.False(string.IsNullOrEmpty(Settings.SettingsToken));

            Ejecutar("tap " + Numero("Menu.png"));
            Assert.Contains("== MenuPage", Pantalla);
            foreach (var entrada in new[] { "Home.png | Inicio", "Sedes.png | Sedes", "Dedicados.png | Dedicado a", "Language.png | Idioma", "Estadísticas", "Estadisticas.png | Por evento", "Facebook.png | Facebook" })
                Assert.Contains(entrada, Pantalla);
            // Agenda and Línea alta only show when their settings flags are set, and this test
            // sets none of them (MenuTests sets them to true).
            Assert.DoesNotContain("Agenda", Pantalla);
            Assert.DoesNotContain("Línea alta", Pantalla);
        }

        [Fact]
        public async Task Token_AskedWhenExpiredAndReusedWhileValid()
        {
            await GlobalServices.GetToken();
            string primero = Settings.SettingsToken;
            Assert.False(string.IsNullOrEmpty(primero));
            // The new expiry must fall 23 to 24 hours from now, so an expiry of about one day
            // passes and one of a few minutes does not.
            Assert.InRange(Settings.SettingsExpirationToken, DateTime.Now.AddHours(23), DateTime.Now.AddHours(24));

            // While the expiry still lies ahead, a second call must leave the stored token as it
            // is.
            await GlobalServices.GetToken();
            Assert.Equal(primero, Settings.SettingsToken);

            // Moving the expiry a minute into the past makes the next call fetch a new token,
            // which must differ from the first.
            Settings.SettingsExpirationToken = DateTime.Now.AddMinutes(-1);
            await GlobalServices.GetToken();
            Assert.NotEqual(primero, Settings.SettingsToken);
        }

        [Fact]
        public async Task Token_NothingStoredWhenTheServiceDoesNotAnswer()
        {
            // Nothing is expected to answer at this local address, so the token request fails.
            Settings.SettingsApiUrl = "http://127.0.0.1:9";

            await GlobalServices.GetToken();

            Assert.Equal(string.Empty, Settings.SettingsToken);
            Assert.True(Settings.SettingsExpirationToken < DateTime.Now);
        }
    }
}

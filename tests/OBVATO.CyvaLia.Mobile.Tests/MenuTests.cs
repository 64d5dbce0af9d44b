/*
 * Turns on the three optional menu entries, then opens each menu entry in turn. Each entry must
 * open its page, and back must land on PrincipalPage instead of the menu. Por evento and Línea
 * alta both open the tournament list. The Facebook entry opens no page: it hands its address to
 * Launcher, and PrincipalPage stays shown.
 */
using OBVATO.CyvaLia.Mobile.Helpers;
using Xunit;

namespace OBVATO.CyvaLia.Mobile.Tests
{
    public class MenuTests : Sesion
    {
        public MenuTests(ServidorFixture servidor) : base(servidor)
        {
        }

        [Fact]
        public void Menu_EachEntryOpensItsPageAndBackLandsOnPrincipal()
        {
            // These flags add the Agenda, Asignación de turnos and Línea alta entries, which the
            // default menu lacks.
            Settings.SettingsAgendaEnabled = true;
            Settings.SettingsTurnoAsignacionEnabled = true;
            Settings.SettingsEstadisticasLineaAltaEnabled = true;
            Iniciar();

            var entradas = new[]
            {
                ("Home.png | Inicio", "InvitacionPage"),
                ("Calendar.png | Agenda", "AgendaPage"),
                ("Sedes.png | Sedes", "SedesPage"),
                ("Dedicados.png | Dedicado a", "DedicadosPage"),
                ("TurnoAsignacion.png | Asignación de turnos", "TurnoPage"),
                ("Language.png | Idioma", "LanguagePage"),
                ("Estadisticas.png | Por evento", "TorneosPage"),
                ("LineaAlta.png | Línea alta", "TorneosPage"),
            };
            foreach (var (entrada, pagina) in entradas)
            {
                // The menu is opened again for each entry, since every back returns to
                // PrincipalPage.
                Tocar("Menu.png");
                Assert.Contains("== MenuPage", Pantalla);
                Tocar(entrada);
                Assert.Contains($"== {pagina}", Pantalla);
                Ejecutar("back");
                Assert.Contains("== PrincipalPage", Pantalla);
            }

            Tocar("Menu.png");
            Tocar("Facebook");
            // The Launcher stub prints the address instead of opening a browser, so the screen
            // text shows it.
            Assert.Contains("Launcher.OpenAsync: https://www.facebook.com/example-tournament-page", Pantalla);
            Assert.Contains("== PrincipalPage", Pantalla);
        }
    }
}

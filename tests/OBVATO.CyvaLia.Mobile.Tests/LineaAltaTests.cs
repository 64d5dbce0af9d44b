/*
 * Checks the Línea alta screen, which the settings flag turns on. It lists the best games of a
 * tournament in groups headed by gender and category. The list loads in pages, and the test counts
 * the requests made for them. Both the back command and the Back.png image must return to the
 * tournament list.
 */
using System.Text.RegularExpressions;
using OBVATO.CyvaLia.Mobile.Helpers;
using Xunit;

namespace OBVATO.CyvaLia.Mobile.Tests
{
    public class LineaAltaTests : Sesion
    {
        public LineaAltaTests(ServidorFixture servidor) : base(servidor)
        {
        }

        [Fact]
        public void HighGame_GroupsTheBestGamesByGenderAndCategoryInPages()
        {
            // The menu entry only appears with this flag set.
            Settings.SettingsEstadisticasLineaAltaEnabled = true;
            Iniciar();
            Tocar("Menu.png");
            Tocar("Línea alta");
            // The request log is cleared just before the tournament is tapped, so only the calls
            // made by the Línea alta page are counted.
            Peticiones.Clear();
            Tocar("Campeonato Regional de Boliche 2025");

            Assert.Contains("== EstadisticasLineaAltaPage", Pantalla);
            Assert.Contains("-- Femenino - Regular --\n", Pantalla);
            // The hour is matched only by its form, two digits, a colon and two digits, so the
            // test does not depend on the exact time shown.
            Assert.Matches(@"-- Femenino - Regular --\n\[\d+\] DOM\.png \| Ximena Herrera Cordero \| Pines \| : \| 279 \| Evento \| : \| Individual - Serie Clasificatoria \| Fecha \| : \| 14/10/2025 \| Hora \| : \| \d\d:\d\d\n", Pantalla);
            Assert.Contains("-- Femenino - Máster --\n-- Femenino - Élite --", Pantalla);
            // The sixteenth group comes with the second page; both last headers of the first page
            // appear at once, yet each page is asked for once, in order.
            Assert.Contains("-- Masculino - Dorada --", Pantalla);
            // The pageNumber values of the Línea alta calls must be exactly 0, 1 and 2: three
            // pages, each asked for once and in that order.
            Assert.Equal(new[] { "0", "1", "2" }, Peticiones.Where(p => p.Contains("LineaAlta")).Select(p => Regex.Match(p, @"pageNumber=(\d+)").Groups[1].Value));

            Ejecutar("back");
            Assert.Contains("== TorneosPage", Pantalla);
            // The same page, left through its Back.png image instead, must also return to the
            // tournament list.
            Tocar("Campeonato Regional de Boliche 2025");
            Tocar("Image: Back.png");
            Assert.Contains("== TorneosPage", Pantalla);
        }
    }
}

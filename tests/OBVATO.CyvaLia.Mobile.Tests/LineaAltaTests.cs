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
            Settings.SettingsEstadisticasLineaAltaEnabled = true;
            Iniciar();
            Tocar("Menu.png");
            Tocar("Línea alta");
            Tocar("Campeonato Regional de Boliche 2025");

            Assert.Contains("== EstadisticasLineaAltaPage", Pantalla);
            Assert.Contains("-- Femenino - Regular --\n", Pantalla);
            Assert.Matches(@"-- Femenino - Regular --\n\[\d+\] DOM\.png \| Ximena Herrera Cordero \| Pines \| : \| 279 \| Evento \| : \| Individual - Serie Clasificatoria \| Fecha \| : \| 14/10/2025 \| Hora \| : \| \d\d:\d\d\n", Pantalla);
            Assert.Contains("-- Femenino - Máster --\n-- Femenino - Élite --", Pantalla);
            // The sixteenth group comes with the second page.
            Assert.Contains("-- Masculino - Dorada --", Pantalla);

            Ejecutar("back");
            Assert.Contains("== TorneosPage", Pantalla);
            Tocar("Campeonato Regional de Boliche 2025");
            Tocar("Image: Back.png");
            Assert.Contains("== TorneosPage", Pantalla);
        }
    }
}

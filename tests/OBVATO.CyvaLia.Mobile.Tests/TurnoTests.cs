/*
 * Drives the turn-assignment screens end to end against the league server fixture. Each test
 * starts the app, picks a date, gender and category through Elegir or opens a page directly, then
 * checks the screen text. Fallar arms a single server failure before the request it targets, so a
 * test can check that the app survives it and that the next request works. Dates are built from
 * the current month.
 */
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.View;
using Xunit;

namespace OBVATO.CyvaLia.Mobile.Tests
{
    public class TurnoTests : Sesion
    {
        public TurnoTests(ServidorFixture servidor) : base(servidor)
        {
        }

        /// <summary>Opens Turno asignación from the menu and fills the day of this month, gender and category.</summary>
        private void Elegir(int dia, string genero, string categoria)
        {
            // Turned on before Iniciar starts the app; the Tocar on the menu entry below asserts
            // that the entry is shown.
            Settings.SettingsTurnoAsignacionEnabled = true;
            Iniciar();
            Tocar("Menu.png");
            Tocar("Asignación de turnos");
            // The day must exist in the current month: for example, 31 in a 30-day month makes the
            // DateTime constructor throw.
            Ejecutar($"date {Numero("DatePicker")} {new DateTime(DateTime.Today.Year, DateTime.Today.Month, dia):yyyy-MM-dd}");
            // A null gender leaves the gender picker unset, which the required-fields test relies
            // on.
            if (genero != null)
                Ejecutar($"pick {Numero("Picker: (-) {Femenino")} {genero}");
            Ejecutar($"pick {Numero("Picker: (-) {Regular")} {categoria}");
            Tocar("Button: Aceptar");
        }

        [Fact]
        public void IndividualTurns_ListTheDayInTwoPagesAndBackKeepsTheChoice()
        {
            Elegir(10, "Femenino", "Regular");

            Assert.Contains("== TurnoIndividualPage", Pantalla);
            Assert.Contains($"10/{DateTime.Today:MM/yyyy}", Pantalla);
            Assert.Contains("] GUA.png | Diana Navarro Vargas | Turno 1 - 08:00\n", Pantalla);
            Assert.Contains("[22] PAN.png | Ximena Jiménez Guzmán | Turno 2 - 13:00\n", Pantalla);

            Ejecutar("back");
            Assert.Contains("== TurnoPage", Pantalla);
            Assert.Contains($"DatePicker: {DateTime.Today:yyyy-MM}-10", Pantalla);
            Assert.Contains("Picker: Femenino {", Pantalla);
            Assert.Contains("Picker: Regular {", Pantalla);
        }

        [Fact]
        public void TeamTurns_ListTeamsWithTheirPlayers()
        {
            Elegir(10, "Masculino", "Regular");

            Assert.Contains("== TurnoEquiposPage", Pantalla);
            Assert.Matches(@"\] [^|\n]+ \| [^|\n]+ \| Turno \d", Pantalla);
            Tocar("Image: Back.png");
            Assert.Contains("Picker: Masculino {", Pantalla);
        }

        [Fact]
        public void Turns_ADayWithoutTurnsShowsNoResultsAndAMissingFieldIsAsked()
        {
            // The 20th has no turns in the server's data, so the app shows the no-results alert.
            Elegir(20, "Femenino", "Regular");
            Assert.Contains("ALERT Información: No hay resultados.", Pantalla);

            Elegir(10, null, "Regular");
            Assert.Contains("ALERT Error: Todos los campos son requeridos.", Pantalla);
            Assert.Contains("== TurnoPage", Pantalla);
        }

        [Fact]
        public void AFailedTurnPage_IsAskedForAgainWhenTheLastRowsAppearAgain()
        {
            // The trailing ampersand keeps the match from also catching pageNumber=10. Only the
            // first matching request fails, because the fixture clears Falla when it is used.
            Fallar(500, "ListMobile", "pageNumber=1&");
            Elegir(10, "Femenino", "Regular");
            Assert.DoesNotContain("Ximena Jiménez Guzmán", Pantalla);
            VolverAlFinal("TurnoList");
            Assert.Contains("[22] PAN.png | Ximena Jiménez Guzmán | Turno 2 - 13:00\n", Pantalla);

            Ejecutar("back");
            // The picker line now shows the chosen gender, so it is found by "Picker: Femenino"
            // rather than "(-)".
            Ejecutar($"pick {Numero("Picker: Femenino")} Masculino");
            // Armed again because the first failure was used up.
            Fallar(500, "ListMobile", "pageNumber=1&");
            Tocar("Button: Aceptar");
            Assert.DoesNotContain("[26]", Pantalla);
            VolverAlFinal("TurnoList");
            Assert.Contains("[26] Venezuela | Sergio Aguilar Cruz | Turno 2 - 12:30", Pantalla);
        }

        [Fact]
        public void AnEmptyOrFailedReply_LeavesTheTurnPagesAsTheyAre()
        {
            // A 204 reply has no body. Only the first Aceptar gets it, so the second Aceptar loads
            // the list.
            Fallar(204, "ListMobile");
            Elegir(10, "Femenino", "Regular");
            Assert.Contains("== TurnoPage", Pantalla);
            Tocar("Button: Aceptar");
            Assert.Contains("== TurnoIndividualPage", Pantalla);

            Tocar("Menu.png");
            // With an empty gender reply, the picker is left without options: "(-) {}".
            Fallar(204, "Genero/List");
            Tocar("Asignación de turnos");
            Assert.Contains("Picker: (-) {}", Pantalla);

            // Abrir is needed here because no menu entry opens this page.
            Fallar(500, "Torneo/List");
            Abrir(() => new TorneosTurnoAsignacionPage());
            Assert.Contains("== TorneosTurnoAsignacionPage", Pantalla);
            Assert.DoesNotContain("ActivityIndicator: running", Pantalla);
        }

        [Fact]
        public void TournamentFirstRoute_GoesFromGenderAndCategoryToTodaysTeamTurns()
        {
            Iniciar();
            Abrir(() => new TorneosTurnoAsignacionPage());
            Assert.Contains("== GeneroPage", Pantalla);

            Tocar("Masculino");
            Tocar("Regular");
            Assert.Contains("== TurnoEquiposPage", Pantalla);
            Assert.Contains(DateTime.Today.ToString("dd/MM/yyyy"), Pantalla);
        }
    }
}

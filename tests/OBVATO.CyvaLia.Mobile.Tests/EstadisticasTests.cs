/*
 * Drives the statistics screens against the test server. The path runs from the menu through Por
 * evento, a tournament, a gender and a category to the event list, then to a standings page. The
 * tests check list order and paging, each kind of standings (individual, pairs, teams, knockout),
 * stepwise back navigation, the "no results" alerts, and recovery after a call made to fail with
 * Fallar. Where the screen text is not enough, a lambda inside Host.EnHilo reads the live
 * Xamarin.Forms views into a local, and the test asserts on that local afterwards.
 */
using OBVATO.CyvaLia.Mobile.View;
using Xamarin.Forms;
using Xunit;

namespace OBVATO.CyvaLia.Mobile.Tests
{
    public class EstadisticasTests : Sesion
    {
        public EstadisticasTests(ServidorFixture servidor) : base(servidor)
        {
        }

        /// <summary>Menu, Por evento, the main tournament, a gender and a category: its events.</summary>
        private void IrAEventos(string genero = "Femenino", string categoria = "Regular")
        {
            // Reuses the category path and taps one category. The defaults Femenino and Regular
            // lead to the event list most tests use.
            IrACategorias(genero);
            Tocar(categoria);
        }

        /// <summary>Menu, Por evento, the main tournament and a gender: the categories.</summary>
        private void IrACategorias(string genero)
        {
            // Every path starts with Iniciar, so a test never depends on the page an earlier one
            // left open.
            Iniciar();
            Tocar("Menu.png");
            Tocar("Por evento");
            Tocar("Campeonato Regional de Boliche 2025");
            Tocar(genero);
        }

        [Fact]
        public void Events_ShowInOrderAndTheSecondPageArrivesAsTheListIsShown()
        {
            IrAEventos();

            Assert.Contains("== EventosPage", Pantalla);
            // Comparing IndexOf positions in the screen text pins the order of the three events.
            Assert.True(Pantalla.IndexOf("Eliminación Individual") < Pantalla.IndexOf("Individual - Serie Final"));
            Assert.True(Pantalla.IndexOf("Individual - Serie Final") < Pantalla.IndexOf("Todo Evento"));
            // Row 26 is present and row 27 is not, so the list holds 26 events, and those past the
            // first page were already loaded while the list was shown.
            Assert.Contains("[26] Equipos - Jornada 6", Pantalla);
            Assert.DoesNotContain("[27]", Pantalla);

            // An event kind the app does not route stays on the list.
            Tocar("Todo Evento");
            Assert.Contains("== EventosPage", Pantalla);
        }

        [Fact]
        public void Individual_ShowsStandingsInPagesAndBackReturnsStepByStep()
        {
            IrAEventos();
            Tocar("Individual - Serie Clasificatoria");

            Assert.Contains("== EstadisticasIndividualListViewPage", Pantalla);
            // A tie shares its position: both players with 1254 pins are ranked 4. The averages
            // here equal pins over six games, for example 1342 / 6 = 223.67.
            Assert.Contains("1 | DOM.png | Ximena Herrera Cordero | 1342 | 223.67", Pantalla);
            Assert.Contains("4 | PAN.png | Patricia Medina Mora | 1254 | 209.00", Pantalla);
            Assert.Contains("4 | PAN.png | Sofía Villalobos Reyes | 1254 | 209.00", Pantalla);
            // Position 20 is only reached once the later pages of standings have loaded.
            Assert.Contains("20 | MEX.png | Irene Alvarado Guzmán | 959 | 159.83", Pantalla);

            // Alternating the back command and the Back.png image walks back one page per step:
            // events, categories, genders, then tournaments.
            Ejecutar("back");
            Assert.Contains("== EventosPage", Pantalla);
            Assert.Contains("Individual - Serie Clasificatoria", Pantalla);
            Tocar("Image: Back.png");
            Assert.Contains("== CategoriaPage", Pantalla);
            Tocar("Image: Back.png");
            Assert.Contains("== GeneroPage", Pantalla);
            Ejecutar("back");
            Assert.Contains("== TorneosPage", Pantalla);
        }

        [Fact]
        public void Doubles_ShowEachPairThenItsPlayersInPages()
        {
            IrAEventos();
            Tocar("Dobles | NextList.png");

            Assert.Contains("== EstadisticasDoblesPage", Pantalla);
            // The closing \n makes sure nothing else follows on the pair's row. The pair's 2498
            // pins over twelve games give 208.17.
            Assert.Contains("1 | CRC.png | Santana / Gómez | 2498 | 208.17\n", Pantalla);
            // The player row is matched from the closing bracket of its bracketed number, so the
            // number itself is not checked. 1282 / 6 = 213.67.
            Assert.Contains("] CRC.png | Carolina Gómez Díaz | 1282 | 213.67\n", Pantalla);
            Assert.Contains("12 | PUR.png | Mora / López | 1999 | 166.58", Pantalla);

            Tocar("Image: Back.png");
            Assert.Contains("Dobles | NextList.png", Pantalla);
        }

        [Fact]
        public void Teams_ShowEachTeamThenItsPlayersInPages()
        {
            IrAEventos();
            Tocar("Equipos | NextList.png");

            Assert.Contains("== EstadisticasEquiposPage", Pantalla);
            // A team's average in this data is pins over all of its games: 4715 / 24 = 196.46, and
            // Colombia's 3258 / 18 = 181.00.
            Assert.Contains("1 | PAN.png | Panamá | 4715 | 196.46\n", Pantalla);
            Assert.Contains("] PAN.png | Sofía Villalobos Reyes | 1317 | 219.50\n", Pantalla);
            Assert.Contains("7 | COL.png | Colombia | 3258 | 181.00", Pantalla);

            // The back command returns to the event list, the same place the Back.png image
            // reaches in the pairs test.
            Ejecutar("back");
            Assert.Contains("Equipos | NextList.png", Pantalla);
        }

        [Fact]
        public void Knockout_ShowsRoundsMatchesSetsAndWinnersEachOnItsOwnRow()
        {
            IrAEventos();
            Tocar("Eliminación Individual");

            // Each match is written one item per line: first player, "-", second player, then
            // first score, "-", second score.
            Assert.Contains("Cuartos de final\nMariana Barrantes Rojas\n-\nDiana Solís Santana\n176\n-\n240\n", Pantalla);
            Assert.Contains("Ganador: Diana Solís Santana\nCarolina Gómez Díaz\n", Pantalla);
            // The final has no winner yet: it names nobody.
            Assert.EndsWith("Final\nCarolina Gómez Díaz\n-\nSilvia Santana Barrantes\n", Pantalla);

            // Each match's winner row comes before the next match's header, never on the same row.
            var filas = new List<(int Fila, string Texto)>();
            Host.EnHilo(() =>
            {
                // The detail page of the FlyoutPage is the knockout page. The first StackLayout
                // inside the ScrollView sv_current is the first round, and its first Grid holds
                // that round's matches.
                var pagina = (ContentPage)((FlyoutPage)Host.App.MainPage).Detail;
                var ronda = pagina.FindByName<ScrollView>("sv_current").Content.LogicalChildren.OfType<StackLayout>().First();
                var rejilla = ronda.Children.OfType<Grid>().First();
                // Each grid child is a StackLayout whose first Label carries the text, paired here
                // with the child's grid row.
                filas.AddRange(rejilla.Children.Select(c => (Grid.GetRow(c), ((Label)((StackLayout)c).Children[0]).Text)));
            });
            var ganador = filas.First(f => f.Texto.StartsWith("Ganador"));
            var siguiente = filas.First(f => f.Texto == "Carolina Gómez Díaz");
            // Carolina Gómez Díaz's first row is the next match's header, so if the winner sits on
            // row 4 that header must sit on row 5.
            Assert.Equal(ganador.Fila + 1, siguiente.Fila);

            Ejecutar("back");
            Assert.Contains("Eliminación Individual", Pantalla);
        }

        [Fact]
        public void NoResults_ForAnEventWithoutStandingsAndACategoryWithoutEvents()
        {
            // The Senior category lists an event with no standings behind it.
            IrAEventos("Femenino", "Senior");
            Tocar("Dobles Senior");
            Assert.Contains("ALERT Información: No hay resultados.", Pantalla);

            // Back keeps the gender and the category, whose ids differ here.
            Ejecutar("back");
            Assert.Contains("Individual Senior | NextList.png", Pantalla);
            // Two backs return to the gender list, so another gender and category can be picked.
            Ejecutar("back");
            Ejecutar("back");
            Tocar("Masculino");
            Tocar("Juvenil");
            // Juvenil in Masculino has no events, so the alert shows and the event page stays open
            // with nothing in it.
            Assert.Contains("ALERT Información: No hay resultados.", Pantalla);
            Assert.Contains("== EventosPage", Pantalla);
        }

        [Fact]
        public void AFailedList_StopsTheIndicatorAndTheListLoadsWhenOpenedAgain()
        {
            Iniciar();
            Tocar("Menu.png");
            // With the tournament list answered by a 500, the loading indicator must still stop.
            // Opening the entry again must load the list, which shows that the failure is not
            // kept.
            Fallar(500, "Torneo/List");
            Tocar("Por evento");
            Assert.DoesNotContain("ActivityIndicator: running", Pantalla);
            Tocar("Menu.png");
            Tocar("Por evento");
            Tocar("Campeonato Regional de Boliche 2025");

            // The same check for the category list: the page opens, its indicator stops, and going
            // back and tapping again loads the categories.
            Fallar(500, "Categoria/List");
            Tocar("Femenino");
            Assert.Contains("== CategoriaPage", Pantalla);
            Assert.DoesNotContain("ActivityIndicator: running", Pantalla);
            Ejecutar("back");
            Tocar("Femenino");
            Assert.Contains("Regular | NextList.png", Pantalla);

            Fallar(500, "Estadisticas/Individuales?");
            // The standings page is built directly here instead of through the lists, so its own
            // failed first call is what is tested.
            Abrir(() => new EstadisticasIndividualPage(1, 1, 1, 1, "Individual - Serie Clasificatoria"));
            Assert.DoesNotContain("ActivityIndicator: running", Pantalla);
        }

        [Fact]
        public void AFailedPage_IsAskedForAgainWhenTheLastRowsAppearAgain()
        {
            IrAEventos();
            // Each case gives the row to tap, the call to fail and the text of the list's last
            // row.
            var casos = new[]
            {
                ("Individual - Serie Clasificatoria", "Individuales/Mobile", "20 | MEX.png | Irene Alvarado Guzmán"),
                ("Dobles | NextList.png", "Dobles/Mobile", "12 | PUR.png | Mora / López"),
                ("Equipos | NextList.png", "Equipos/Mobile", "7 | COL.png | Colombia"),
            };
            foreach (var (evento, llamada, ultimaFila) in casos)
            {
                // Page numbers start at 0, as the Línea alta test shows, so failing pageNumber=1
                // lets the first page through and holds back the page that holds the last row.
                Fallar(500, llamada, "pageNumber=1&");
                Tocar(evento);
                Assert.DoesNotContain(ultimaFila, Pantalla);
                // Bringing the list's last rows into view again must ask for the failed page
                // again, and this time it loads.
                VolverAlFinal("EstadisticasList");
                Assert.Contains(ultimaFila, Pantalla);
                // Going back returns to the event list, where the next case's row can be tapped.
                Ejecutar("back");
            }
        }

        [Fact]
        public void RowColours_AlternateByIndexAndPairRowsStandOut()
        {
            IrACategorias("Femenino");
            var colores = FondosDeFilas("lv_categorias");
            // Category rows alternate white and light grey by their index.
            Assert.Equal(new[] { Color.White, Color.FromHex("#EFEFEF"), Color.White }, colores.Take(3));

            Tocar("Regular");
            Tocar("Dobles | NextList.png");
            colores = FondosDeFilas("EstadisticasList");
            // In the pairs list each pair row is dark and is followed by its two white player
            // rows, which gives dark, white, white, dark.
            Assert.Equal(new[] { Color.FromHex("#333333"), Color.FromHex("#ffffff"), Color.FromHex("#ffffff"), Color.FromHex("#333333") }, colores.Take(4));
        }

        /// <summary>The background of each row's grid in the named list of the shown page.</summary>
        private List<Color> FondosDeFilas(string lista)
        {
            var colores = new List<Color>();
            Host.EnHilo(() =>
            {
                var pagina = ((FlyoutPage)Host.App.MainPage).Detail;
                var vista = pagina.FindByName<ListView>(lista);
                foreach (var item in vista.ItemsSource)
                {
                    // Each row is rebuilt from the list's ItemTemplate, with the list as parent
                    // and the item as binding context. The colour therefore comes from the
                    // template's bindings for every item in ItemsSource, whether or not that item
                    // is shown.
                    var celda = (ViewCell)vista.ItemTemplate.CreateContent();
                    celda.Parent = vista;
                    celda.BindingContext = item;
                    colores.Add(celda.View.BackgroundColor);
                }
            });
            return colores;
        }

        [Fact]
        public void IndividualGrid_ShowsTheStandingsNumberedInOrder()
        {
            Iniciar();
            Abrir(() => new EstadisticasIndividualPage(1, 1, 1, 1, "Individual - Serie Clasificatoria"));

            // The grid puts one cell per line after the four headers. It numbers rows in order, so
            // of the two players tied on 1254 the second gets 5, where the list showed 4 for both.
            // Its average prints as 209, not 209.00.
            Assert.Contains("Pos\nJugador(a)\nPuntos\nPromedio\n1\nXimena Herrera Cordero\n1342\n223.67\n", Pantalla);
            Assert.Contains("5\nSofía Villalobos Reyes\n1254\n209\n", Pantalla);

            Ejecutar("back");
            Assert.Contains("Individual - Serie Clasificatoria | NextList.png", Pantalla);
        }
    }
}

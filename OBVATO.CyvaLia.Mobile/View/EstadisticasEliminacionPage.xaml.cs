/*
 * Shows elimination-round statistics for one event: each time the page appears it builds a new
 * view model, requests the event's statistics from the web API and, when rows come back, replaces
 * the content of the named ScrollView with a layout built in code. CreatePage makes one card per
 * statistics item, and CreateGrid lays out each item's matches as a three-column grid with player
 * A, a separator and player B, plus score rows and a winner row. The identifiers passed to the
 * constructor feed the view model, the API query and back navigation. Leaving the page turns off
 * the top banner's rotation.
 */
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.ViewModel;
using System;
using System.Collections.Generic;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstadisticasEliminacionPage : ContentPage
    {
        /// <summary>
        /// Name given to FindByName when looking up the top banner carousel in the XAML.
        /// </summary>
        private const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        /// <summary>
        /// Alternates with ConfigurationColor.AlternateGridRowColor to stripe both the statistics
        /// cards and the score rows.
        /// </summary>
        private const string cgs_WhiteColor = "#ffffff";
        /// <summary>
        /// Replaced in every OnAppearing, so it holds no state across visits; OnDisappearing relies
        /// on OnAppearing having set it first.
        /// </summary>
        private EstadisticasEliminacionViewModel vgvm_viewModel;
        /// <summary>
        /// The constructor arguments are kept in these fields so that each appearance can rebuild
        /// the view model and back navigation can reopen the event list with the same tournament,
        /// gender and category; of them, only the event id goes into the API query.
        /// </summary>
        private int vgi_IdTorneo;
        private int vgi_IdEvento;
        private byte vgby_IdCategoria;
        private byte vgby_IdGenero;
        private string vgs_NombreEvento;

        public EstadisticasEliminacionPage(
            int IdTorneo,
            int IdEvento,
            byte IdCategoria,
            byte IdGenero,
            string NombreEvento)
        {
            vgi_IdTorneo = IdTorneo;
            vgi_IdEvento = IdEvento;
            vgby_IdCategoria = IdCategoria;
            vgby_IdGenero = IdGenero;
            vgs_NombreEvento = NombreEvento;
            // The fields are assigned before InitializeComponent, so they are already set whenever
            // the page later appears.
            this.InitializeComponent();
            this.Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
            NavigationPage.SetHasNavigationBar(this, false);
            this.SetValue(VisualElement.BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            this.SetValue(NavigationPage.BarTextColorProperty, Color.White);
            var lv_estadisticasList = this.FindByName<ListView>(name: "lv_estadisticasList");
            // The lookup result is checked because FindByName returns null when no element in the
            // XAML has that name; the handler is attached once, here, rather than on every
            // appearance.
            if (lv_estadisticasList != null) lv_estadisticasList.ItemSelected += OnEstadisticaSelected;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cast throws InvalidCastException unless the application's MainPage is a
            // FlyoutPage; the view model receives it so it can work with the flyout.
            vgvm_viewModel = new EstadisticasEliminacionViewModel(vgi_IdTorneo, vgi_IdEvento, vgby_IdCategoria, vgby_IdGenero, vgs_NombreEvento, (FlyoutPage)Application.Current.MainPage);
            this.BindingContext = vgvm_viewModel;
            // Neither call is awaited: LoadEstadisticas is async void, so OnAppearing returns
            // while the request is still pending, and the page is filled in later.
            LoadBannerEvents();
            LoadEstadisticas();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Turns off banner rotation while the page is hidden; the next OnAppearing builds a
            // new view model in any case.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        private async void LoadEstadisticas()
        {
            // IsBusy is set before the request and cleared at the end of the method, so it stays
            // set while the response is pending.
            vgvm_viewModel.IsBusy = true;
            WebApiManager apiManager = new WebApiManager("Bearer", Settings.SettingsToken);
            var response = await apiManager.GetAsync<List<EstadisticasEliminacionModel>>("Estadisticas/Eliminacion?IdEvento=" + vgi_IdEvento);
            // The null-conditional operator turns a null response into a failed comparison, so a
            // missing response, a non-OK status or IsCorrect being false shows no message and only
            // clears IsBusy.
            if (response?.StatusCode == HttpStatusCode.OK)
            {
                if (response != null && response.IsCorrect)
                {
                    // When Data is null the list is not replaced, and the checks below work on
                    // whatever the view model already holds.
                    if (response.Data != null) vgvm_viewModel.EstadisticasList = new System.Collections.ObjectModel.ObservableCollection<EstadisticasEliminacionModel>(response.Data);
                    
                    if (vgvm_viewModel.EstadisticasList != null)
                    {
                        if (vgvm_viewModel.EstadisticasList.Count > 0)
                        {
                            var sv_current = this.FindByName<ScrollView>(name: "sv_current");
                            // The whole ScrollView content is swapped for a newly built layout, so
                            // nothing from an earlier load stays on screen.
                            if (sv_current != null) sv_current.Content = CreatePage(vgvm_viewModel);
                        }
                        else
                        {
                            ShowMessage("Información", "No hay resultados", "OK");
                        }
                    }
                    else
                    {
                        ShowMessage("Información", "No hay resultados", "OK");
                    }
                }
            }
            vgvm_viewModel.IsBusy = false;
        }

        /// <summary>
        /// Builds the page content from the view model's list; it returns an empty vertical stack
        /// when the list is null or empty.
        /// </summary>
        private StackLayout CreatePage(EstadisticasEliminacionViewModel vm)
        {
            StackLayout stack = new StackLayout
            {
                Spacing = 15,
                Margin = new Thickness(0, 10, 0, 0),
                Padding = 0,
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            if (vm.EstadisticasList != null && vm.EstadisticasList.Count > 0)
            {
                string rowColor = ConfigurationColor.AlternateGridRowColor;
                for (int i = 0; i < vm.EstadisticasList.Count; i++)
                {
                    // The colour is flipped before it is used, so the stripes begin with white:
                    // items 0, 1 and 2 get white, the alternate colour and white again.
                    if (rowColor == ConfigurationColor.AlternateGridRowColor)
                        rowColor = cgs_WhiteColor;
                    else
                        rowColor = ConfigurationColor.AlternateGridRowColor;

                    StackLayout stkPadre = new StackLayout
                    {
                        Spacing = 5,
                        Margin = new Thickness(0, 0, 0, 0),
                        Padding = 10,
                        BackgroundColor = Color.FromHex(rowColor),
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    StackLayout stkLabelNombre = new StackLayout
                    {
                        BackgroundColor = Color.Transparent,
                        Orientation = StackOrientation.Vertical
                    };
                    
                    var lbl_ResultadosTitulo = new Label
                    {
                        Text = vm.EstadisticasList[i].Nombre,
                        LineBreakMode = LineBreakMode.WordWrap,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize = vm.SubTitleFontSize,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Color.FromHex(vm.MenuBodyBackgroundColor),
                    };

                    stkLabelNombre.Children.Add(lbl_ResultadosTitulo);

                    stkPadre.Children.Add(stkLabelNombre);
                    // Each card holds the item's name and then the grid of its matches; CreateGrid
                    // handles a null or empty match list.
                    stkPadre.Children.Add(CreateGrid(vm.EstadisticasList[i].Partidos));

                    stack.Children.Add(stkPadre);
                }
            }

            return stack;
        }

        public void ShowMessage(string pls_title, string pls_message, string pls_button)
        {
            // DisplayAlert is marshalled to the main thread so callers on other threads can use
            // this; the alert's task is not awaited, so the method returns at once.
            Device.BeginInvokeOnMainThread(() => DisplayAlert(pls_title, pls_message, pls_button));
        }

        private void OnEstadisticaSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }

        private void LoadBannerEvents()
        {
            var cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);
            if (cvc_bannerSuperior != null) cvc_bannerSuperior.PositionSelected += (object e, PositionSelectedEventArgs x) =>
            {
                // Copies the carousel's current position into App.BannerSuperiorPosition each time
                // a position is selected.
                App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
            };
        }

        private Grid CreateGrid(List<EstadisticasEliminacionPartidoModel> partidos)
        {
            Grid grid = new Grid
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(0, 0, 0, 0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent
            };
            // Star widths of 49, 2 and 49 give each player column 49% of the width and the centre
            // "-" column 2%.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(49, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(49, GridUnitType.Star) });

            if (partidos != null && partidos.Count > 0)
            {
                var partidosCount = partidos.Count;
                for (int i = 0; i < partidosCount; i++)
                {
                    // Every match needs a header row, a winner row and one row per player
                    // statistic, so n statistics take n + 2 rows; for example, 3 statistics take 5
                    // rows.
                    grid.RowDefinitions.Add(new RowDefinition());
                    grid.RowDefinitions.Add(new RowDefinition());
                    if (partidos[i].EstadisticasJugadores != null)
                    {
                        for (int j = 0; j < partidos[i].EstadisticasJugadores.Count; j++)
                        {
                            grid.RowDefinitions.Add(new RowDefinition());
                        }
                    }
                }

                // The header and winner rows take their font size from a new BaseModel, while
                // score cells use the LabelGridFontSize of each statistic.
                BaseModel bsmodel = new BaseModel();

                // rowCount is the grid row being filled. For a first match with 3 statistics, its
                // header goes in row 0, its scores in rows 1 to 3, its winner in row 4, and the
                // next match's header in row 5, which matches the rows defined above.
                int rowCount = 0;
                for (int i = 0; i < partidos.Count; i++)
                {
                    StackLayout stack = LigaGridCustom.NewTextGridHeader(partidos[i].NombreCompletoA, bsmodel.LabelGridFontSize, LayoutOptions.Center, false, false, false);
                    grid.Children.Add(stack, 0, rowCount);

                    stack = LigaGridCustom.NewTextGridHeader("-", bsmodel.LabelGridFontSize, LayoutOptions.Center, false, true, false);
                    grid.Children.Add(stack, 1, rowCount);

                    stack = LigaGridCustom.NewTextGridHeader(partidos[i].NombreCompletoB, bsmodel.LabelGridFontSize, LayoutOptions.Center, false, false, false);
                    grid.Children.Add(stack, 2, rowCount);

                    string rowColor = ConfigurationColor.AlternateGridRowColor;
                    // The null check sits in the loop condition, so a match whose
                    // EstadisticasJugadores list is null gets only its header and winner rows.
                    for (int j = 0; partidos[i].EstadisticasJugadores != null && j < partidos[i].EstadisticasJugadores.Count; j++)
                    {
                        rowCount++;
                        // Within each match the score rows start white and then alternate,
                        // independently of the card stripes.
                        if (rowColor == ConfigurationColor.AlternateGridRowColor)
                            rowColor = cgs_WhiteColor;
                        else
                            rowColor = ConfigurationColor.AlternateGridRowColor;

                        // The fifth argument is true only for the side with the strictly higher
                        // points; on a tie both sides get false.
                        if (partidos[i].EstadisticasJugadores[j].PuntosA > partidos[i].EstadisticasJugadores[j].PuntosB)
                        {
                            stack = LigaGridCustom.NewTextGridCell(partidos[i].EstadisticasJugadores[j].PuntosA.ToString(), partidos[i].EstadisticasJugadores[j].LabelGridFontSize, rowColor, LayoutOptions.Center, true, false);
                        }
                        else
                        {
                            stack = LigaGridCustom.NewTextGridCell(partidos[i].EstadisticasJugadores[j].PuntosA.ToString(), partidos[i].EstadisticasJugadores[j].LabelGridFontSize, rowColor, LayoutOptions.Center, false, false);
                        }
                        grid.Children.Add(stack, 0, rowCount);

                        stack = LigaGridCustom.NewTextGridCell("-", partidos[i].EstadisticasJugadores[j].LabelGridFontSize, rowColor, LayoutOptions.Center, false, true);
                        grid.Children.Add(stack, 1, rowCount);

                        if (partidos[i].EstadisticasJugadores[j].PuntosB > partidos[i].EstadisticasJugadores[j].PuntosA)
                        {
                            stack = LigaGridCustom.NewTextGridCell(partidos[i].EstadisticasJugadores[j].PuntosB.ToString(), partidos[i].EstadisticasJugadores[j].LabelGridFontSize, rowColor, LayoutOptions.Center, true, false);
                        }
                        else
                        {
                            stack = LigaGridCustom.NewTextGridCell(partidos[i].EstadisticasJugadores[j].PuntosB.ToString(), partidos[i].EstadisticasJugadores[j].LabelGridFontSize, rowColor, LayoutOptions.Center, false, false);
                        }
                        grid.Children.Add(stack, 2, rowCount);
                    }

                    // Moves past the last score row, or past the header when there are no
                    // statistics, to the row for the winner.
                    rowCount++;
                    stack = new StackLayout();
                    // A match with no winner set yet keeps the empty row.
                    if (partidos[i].IdGanador == partidos[i].IdJugadorA)
                    {
                        stack = LigaGridCustom.NewTextGridHeader(ResourceHelper.GetResource("Ganador") + ": " + partidos[i].NombreCompletoA, bsmodel.LabelGridFontSize, LayoutOptions.Center, true, false, true);
                    }
                    else if (partidos[i].IdGanador == partidos[i].IdJugadorB)
                    {
                        stack = LigaGridCustom.NewTextGridHeader(ResourceHelper.GetResource("Ganador") + ": " + partidos[i].NombreCompletoB, bsmodel.LabelGridFontSize, LayoutOptions.Center, true, false, true);
                    }
                    // Added to the grid even when it is still the empty StackLayout, so the row
                    // count stays the same for every match.
                    grid.Children.Add(stack, 0, rowCount);
                    // The winner row spans all three columns instead of sitting in the column of
                    // player A.
                    Grid.SetColumnSpan(stack, 3);
                    // Moves rowCount to the header row of the next match.
                    rowCount++;
                }
            }

            return grid;
        }

        /// <summary>
        /// Returning true suppresses the default navigation pop. Back goes to the event list by
        /// replacing the flyout Detail with the same tournament, gender and category.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new EventosPage(vgi_IdTorneo, vgby_IdGenero, vgby_IdCategoria);
            return true;
        }
    }
}

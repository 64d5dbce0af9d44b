/*
 * Shows one event's individual player statistics as a ranking table. The page keeps the
 * tournament, event, category, gender and event name passed to its constructor. Each time it
 * appears, it builds a new view model, binds it, hooks the top banner carousel and calls the web
 * API. A successful, non-empty reply fills the view model's list, and CreateGrid turns that list
 * into a five-column Grid that becomes the content of the sv_current scroll view. Leaving the page
 * turns banner rotation off, and the back button replaces the flyout detail with the event list
 * instead of popping the page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Abstractions;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.ViewModel;
using System.Net;


namespace OBVATO.CyvaLia.Mobile.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstadisticasIndividualPage : ContentPage
    {
        // CString
        const string cgs_cvcBannerSuperior = "cvc_bannerSuperior";
        const string cgs_WhiteColor = "#ffffff";
        //CVar
        EstadisticasIndividualViewModel vgvm_viewModel;
        /// <summary>
        /// Kept from the constructor so every OnAppearing can rebuild the view model and the
        /// request, and so the back button can return to the matching event list.
        /// </summary>
        int vgi_IdTorneo;
        int vgi_IdEvento;
        byte vgby_IdCategoria;
        byte vgby_IdGenero;
        string vgs_NombreEvento;

        public EstadisticasIndividualPage(int IdTorneo, int IdEvento, byte IdCategoria,
                  byte IdGenero, string NombreEvento)
        {
            this.vgi_IdTorneo = IdTorneo;
            this.vgi_IdEvento = IdEvento;
            this.vgby_IdCategoria = IdCategoria;
            this.vgby_IdGenero = IdGenero;
            this.vgs_NombreEvento = NombreEvento;

            // InitializeComponent must run before the FindByName lookup below, or the named
            // ListView would not exist yet and no handler would be attached.
            InitializeComponent();

            //Mover el Header y el contenido debajo de la barra superior, iOS no requiere ningun calculo
            Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);

            //Esta pantalla no necesita tener una barra de navegacion
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(BackgroundColorProperty, ConfigurationColor.MenuBodyBackgroundColor);
            SetValue(NavigationPage.BarTextColorProperty, Color.White);

            //Objetos de la págica
            ListView lv_estadisticasList = this.FindByName<ListView>("lv_estadisticasList");

            //Events
            if (lv_estadisticasList != null) lv_estadisticasList.ItemSelected += OnEstadisticaSelected;
        }

        /// <summary>
        /// Runs on every appearance, so coming back to the page discards the previous view model
        /// and fetches the statistics again. The FlyoutPage cast throws InvalidCastException if the
        /// application's main page is of any other type.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            //Inicializar el ViewModel y valores relacionados
            vgvm_viewModel = new EstadisticasIndividualViewModel(this.vgi_IdTorneo, this.vgi_IdEvento,
                  this.vgby_IdCategoria, this.vgby_IdGenero, this.vgs_NombreEvento,
                  (FlyoutPage)Application.Current.MainPage);

            // Set before loading starts, so the IsBusy changes made in LoadEstadisticas act on the
            // view model the page is bound to.
            BindingContext = vgvm_viewModel;

            this.LoadBannerEvents();

            //Cargar información
            this.LoadEstadisticas();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Relies on OnAppearing having already created vgvm_viewModel; it clears the rotation
            // flag on the view model the page was using.
            vgvm_viewModel.BannerSuperiorRotationEnabled = false;
        }

        /// <summary>
        /// Metodo que invoca al web api para buscar estadisticas del torneo
        /// </summary>
        private async void LoadEstadisticas()
        {
            // The caller does not wait for this async void method, so OnAppearing returns before
            // the data arrives.
            vgvm_viewModel.IsBusy = true;

            WebApiManager apiManager = new WebApiManager("Bearer", Settings.SettingsToken);

            // Only the tournament and event ids go into the query. For IdTorneo 5 and IdEvento 12
            // the path is Estadisticas/Individuales?IdTorneo=5&IdEvento=12, and category, gender
            // and name are not sent.
            ApiResponseModel<List<EstadisticasIndividualModel>> response =
                  await apiManager.GetAsync<List<EstadisticasIndividualModel>>
                                (string.Format("Estadisticas/Individuales?IdTorneo={0}&IdEvento={1}"
                                , vgi_IdTorneo, vgi_IdEvento));

            // A null response makes the ?. comparison false. A missing or non-OK reply, or one
            // whose IsCorrect is false, shows no alert and only clears IsBusy.
            if (response?.StatusCode == HttpStatusCode.OK)
            {
                if (response != null && response.IsCorrect)
                {
                    //Cargar Estadisticas List
                    if (response.Data != null) vgvm_viewModel.EstadisticasList =
                              new System.Collections.ObjectModel.ObservableCollection<EstadisticasIndividualModel>(response.Data);

                    //Actualizar estadisticas a mostrar
                    if (vgvm_viewModel.EstadisticasList != null)
                    {
                        // An empty list and a null list lead to the same no-results alert, and in
                        // both cases the scroll view keeps whatever content it already had.
                        if (vgvm_viewModel.EstadisticasList.Count > 0)
                        {
                            ScrollView sv_current = this.FindByName<ScrollView>("sv_current");
                            // The new grid replaces the scroll view's whole content instead of
                            // being added to it.
                            if (sv_current != null) sv_current.Content = CreateGrid(vgvm_viewModel);
                        }
                        else ShowMessage("Información", "No hay resultados", "OK");
                    }
                    else ShowMessage("Información", "No hay resultados", "OK");
                }
            }
            // Cleared on every reply, so the indicator never stays on once the request returns.
            vgvm_viewModel.IsBusy = false;
        }

        /// <summary>
        /// Metodo que muestra un nuevo titulo con mensaje
        /// </summary>
        /// <param name="pls_title"></param>
        ///<param name="pls_message"></param>
        public void ShowMessage(string pls_title, string pls_message, string pls_button)
        {
            // BeginInvokeOnMainThread queues the alert on the UI thread. The DisplayAlert task is
            // not awaited, so ShowMessage returns at once and does not wait for the button press.
            Device.BeginInvokeOnMainThread(() => DisplayAlert(pls_title, pls_message, pls_button));
        }

        private void OnEstadisticaSelected(object sender, SelectedItemChangedEventArgs e)
        {
            FlyoutPage lfp_master = (FlyoutPage)Application.Current.MainPage;
            EstadisticasIndividualModel lm_estadistica = (EstadisticasIndividualModel)e.SelectedItem;
        }

        /// <summary>
        /// Registrar el cambio de posicion del carrusel superior
        /// </summary>
        private void LoadBannerEvents()
        {
            // Looked up by the constant name; the handler is attached only when a carousel with
            // that name exists.
            CarouselViewControl cvc_bannerSuperior =
                    this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);
            if (cvc_bannerSuperior != null)
                cvc_bannerSuperior.PositionSelected += (s, e) =>
                {
                    // Each selected position is stored in the static App.BannerSuperiorPosition,
                    // so the value outlives this page instance.
                    App.BannerSuperiorPosition = cvc_bannerSuperior.Position;
                };

        }

        /// <summary>
        /// Metodo que cree el grid para mostrar las estadisticsa
        /// </summary>
        /// <returns></returns>
        private Grid CreateGrid(EstadisticasIndividualViewModel vm)
        {
            // A null or empty list returns this grid with no rows, columns or children.
            Grid grid = new Grid
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(0, 0, 0, 0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.Transparent
            };

            //RowDefinition
            if (vm.EstadisticasList != null && vm.EstadisticasList.Count > 0)
            {
                // Adds one row per player, plus one more below for the headers. Three players give
                // four rows: headers in row 0 and players in rows 1 to 3.
                for (int i = 0, cnt = vm.EstadisticasList.Count; i < cnt; i++)
                {
                    grid.RowDefinitions.Add(new RowDefinition());
                }

                //Para los headers            
                grid.RowDefinitions.Add(new RowDefinition());

                //ColumnDefinitions
                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(0, GridUnitType.Auto),
                });

                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(0, GridUnitType.Auto),
                });

                // The player name column is the only star-sized one, so it takes all the width
                // left after the auto-sized position, flag, points and average columns.
                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(100, GridUnitType.Star),
                });

                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(0, GridUnitType.Auto),
                });

                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(0, GridUnitType.Auto),
                });

                // The new BaseModel only supplies the header font size; data cells use each item's
                // own LabelGridFontSize.
                BaseModel vlm_baseModel = new BaseModel();

                StackLayout lsl_headerTable;

                lsl_headerTable = Helpers.LigaGridCustom.NewTextGridHeader("Pos",
                      vlm_baseModel.LabelGridFontSize, LayoutOptions.Center, false);
                grid.Children.Add(lsl_headerTable, 0, 0);

                // A blank header sits above the flag column.
                lsl_headerTable = Helpers.LigaGridCustom.NewTextGridHeader(" ",
                      vlm_baseModel.LabelGridFontSize, LayoutOptions.Center, false);
                grid.Children.Add(lsl_headerTable, 1, 0);

                lsl_headerTable = Helpers.LigaGridCustom.NewTextGridHeader("Jugador(a)",
                       vlm_baseModel.LabelGridFontSize, LayoutOptions.Start, false);
                grid.Children.Add(lsl_headerTable, 2, 0);

                lsl_headerTable = Helpers.LigaGridCustom.NewTextGridHeader("Puntos",
                       vlm_baseModel.LabelGridFontSize, LayoutOptions.Center, false);
                grid.Children.Add(lsl_headerTable, 3, 0);

                lsl_headerTable = Helpers.LigaGridCustom.NewTextGridHeader("Promedio",
                       vlm_baseModel.LabelGridFontSize, LayoutOptions.Center, false);
                grid.Children.Add(lsl_headerTable, 4, 0);


                // Seeded with the alternate color so that the first flip makes row 1 white. After
                // that, rows switch: row 2 gets the alternate color, row 3 white, and so on. The
                // position shown in each row is the list index plus one, so the ranking follows
                // the order the API returned.
                string color = Helpers.ConfigurationColor.AlternateGridRowColor;

                // La primera fila es la de los encabezados
                for (int indexRow = 0; indexRow < vm.EstadisticasList.Count; indexRow++)
                {
                    //Alterar Color de fondo
                    if(color.Equals(Helpers.ConfigurationColor.AlternateGridRowColor)) color = cgs_WhiteColor;
                    else color = Helpers.ConfigurationColor.AlternateGridRowColor;
                    

                    //Posicion
                    grid.Children.Add(
                          Helpers.LigaGridCustom.NewTextGridCell((indexRow + 1).ToString(), vm.EstadisticasList[indexRow].LabelGridFontSize,
                               color, LayoutOptions.Center, false),
                          0, indexRow + 1);

                    
                    //Bandera del pais
                    grid.Children.Add(
                          Helpers.LigaGridCustom.NewImageGridCell(vm.EstadisticasList[indexRow].UrlImagenPais, color, LayoutOptions.Center),
                          1, indexRow + 1);

                    //Nombre del jugador
                    grid.Children.Add(
                          Helpers.LigaGridCustom.NewTextGridCell(vm.EstadisticasList[indexRow].NombreCompleto, vm.EstadisticasList[indexRow].LabelGridFontSize,
                               color, LayoutOptions.Start, false),
                          2, indexRow + 1);

                    //Total de puntos
                    grid.Children.Add(
                          Helpers.LigaGridCustom.NewTextGridCell(vm.EstadisticasList[indexRow].TotalPuntos.ToString(), vm.EstadisticasList[indexRow].LabelGridFontSize,
                               color, LayoutOptions.Center, false),
                          3, indexRow + 1);

                    //Promedio
                    grid.Children.Add(
                          Helpers.LigaGridCustom.NewTextGridCell(vm.EstadisticasList[indexRow].Promedio.ToString(), vm.EstadisticasList[indexRow].LabelGridFontSize,
                               color, LayoutOptions.Center, false),
                          4, indexRow + 1);

                }
            }
            return grid;
        }

        
        /// <summary>
        /// Returning true consumes the hardware back button. Instead of popping a page, the flyout
        /// detail is replaced with the event list for the same tournament, gender and category. The
        /// cast requires MainPage to be a FlyoutPage.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            FlyoutPage lfp_master = (FlyoutPage)Application.Current.MainPage;
            // The arguments go in the order tournament, gender, category, which differs from this
            // page's constructor, where category comes before gender.
            lfp_master.Detail = new EventosPage(vgi_IdTorneo, vgby_IdGenero, vgby_IdCategoria);
            return true;
        }        
    }

}

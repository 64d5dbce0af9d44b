using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.Helpers
{
    /// <summary>
    /// Construye controles específicos para utilizar en la tabla de Calendario
    /// </summary>
    public static class LigaGridCustom
    {
        /// <summary>
        /// Crear control que despliega un texto
        /// </summary>
        /// <param name="pls_texto">Texto a desplegar</param>
        /// <param name="pld_fontSize">Tamaño de letra</param>
        /// <param name="pls_color">Color de fondo</param>
        /// <param name="plo_horizontalOptions">Alineación horizontal</param>
        /// <param name="plb_bold">Indica si el texto es en negrita</param>
        /// <param name="plb_esSeparador">Indica si es una celda tipo "separador"</param>
        /// <returns>Control del texto a desplegar</returns>
        public static StackLayout NewTextGridCell(string pls_texto, double pld_fontSize, string pls_color, LayoutOptions plo_horizontalOptions, bool plb_bold = false, bool plb_esSeparador = false)
        {
            // Each call builds a new StackLayout and Label, so a cell can be placed in only one
            // grid position; build one per cell rather than reusing an instance.
            var lo_stackLayout = new StackLayout
            {
                Children =
                {
                    new Label
                    {
                        // The label never wraps, so long text is clipped and row height stays set
                        // by the font size, which keeps rows of the standings grid even.
                        Text = pls_texto,
                        FontSize = pld_fontSize,
                        HorizontalOptions = plo_horizontalOptions,
                        TextColor = Color.Black,
                        LineBreakMode = LineBreakMode.NoWrap,
                        FontAttributes = plb_bold == true ? FontAttributes.Bold : FontAttributes.None,
                        VerticalTextAlignment = plb_esSeparador == true ? TextAlignment.Center : TextAlignment.Start
                    }
                },
                Padding = plb_esSeparador == true ? 0 : 5,
                BackgroundColor = Color.FromHex(pls_color),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Color.FromHex is given pls_color above, so the caller must pass a valid hex string
            // such as "#FFFFFF".
            return lo_stackLayout;
        }

        /// <summary>
        /// Crear control que despliega un texto blanco sobre color de fondo
        /// </summary>
        /// <param name="pls_texto">Texto a desplegar</param>
        /// <param name="pld_fontSize">Tamaño de letra</param>
        /// <param name="plo_horizontalOptions">Alineación horizontal</param>
        /// <param name="plb_bold">Indica si el texto es en negrita</param>
        /// <param name="plb_esSeparador">Indica si es una celda tipo "separador"</param>
        /// <param name="plb_esGanador">Indica si es una celda de ganador</param>
        /// <returns>Control del texto a desplegar</returns>
        public static StackLayout NewTextGridHeader(string pls_texto, double pld_fontSize, LayoutOptions plo_horizontalOptions, bool plb_bold = false, bool plb_esSeparador = false, bool plb_esGanador = false)
        {
            // Header cells differ from body cells in white text and a background fixed by
            // plb_esGanador rather than taken from the caller.
            var lo_stackLayout = new StackLayout
            {
                Children =
                {
                    new Label
                    {
                        // Separator headers drop the padding to zero and center the text
                        // vertically, so they stay thin between header blocks.
                        Text = pls_texto,
                        FontSize = pld_fontSize,
                        HorizontalOptions = plo_horizontalOptions,
                        TextColor = Color.White,
                        LineBreakMode = LineBreakMode.NoWrap,
                        FontAttributes = plb_bold == true ? FontAttributes.Bold : FontAttributes.None,
                        VerticalTextAlignment = plb_esSeparador == true ? TextAlignment.Center : TextAlignment.Start
                    }
                },
                Padding = plb_esSeparador == true ? 0 : 5,
                BackgroundColor = plb_esGanador == true ? Color.FromHex("#333333") : Color.FromHex(ConfigurationColor.MenuBodyBackgroundColor),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Winner headers use the same dark "#333333" as team cells; the rest take the menu
            // body color from ConfigurationColor.
            return lo_stackLayout;
        }

        /// <summary>
        /// Crear control que despliega una imagen
        /// </summary>
        /// <param name="pls_url">Dirección de la imagen a desplegar</param>
        /// <param name="pls_color">Color de fondo</param>
        /// <param name="plo_horizontalOptions">Alineación horizontal</param>
        /// <returns>Control de la imagen a desplegar</returns>
        public static StackLayout NewImageGridCell(string pls_url, string pls_color, LayoutOptions plo_horizontalOptions)
        {
            // Image cells keep padding 5 and no vertical fill, so they line up with text cells
            // that are not separators.
            var lo_stackLayout = new StackLayout
            {
                Children =
                {
                    new Image
                    {
                        // The string is turned into an ImageSource by Xamarin.Forms, so it may be
                        // a remote URL or a local resource name.
                        Source = pls_url,
                        Aspect = Aspect.AspectFit,
                        WidthRequest = 20,
                        HorizontalOptions = plo_horizontalOptions,
                        VerticalOptions = LayoutOptions.Start
                    }
                },
                Padding = 5,
                BackgroundColor = Color.FromHex(pls_color)
            };

            // The width is fixed at 20 and AspectFit keeps the ratio, so wide logos shrink to fit
            // rather than widen the column.
            return lo_stackLayout;
        }

        /// <summary>
        /// Crear control que despliega un texto escribiendo hacía la derecha en una Caja de color negro
        /// </summary>
        /// <param name="pls_texto">Texto a desplegar</param>
        /// <param name="pld_fontSize">Tamaño de letra</param>
        /// <param name="plo_horizontalOptions">Alineación horizontal</param>
        /// <returns>Control del texto a desplegar</returns>
        public static StackLayout NewTextEquipoGridCell(string pls_texto, double pld_fontSize, LayoutOptions plo_horizontalOptions)
        {
            // Team cells always use white text on "#333333", whatever the column, so team names
            // stand out from the score cells.
            var lo_stackLayout = new StackLayout
            {
                Children =
                {
                    new Label
                    {
                        Text = pls_texto,
                        FontSize = pld_fontSize,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = plo_horizontalOptions,
                        TextColor = Color.White,
                        LineBreakMode = LineBreakMode.NoWrap
                    }
                },
                Padding = 5,
                BackgroundColor = Color.FromHex("#333333")
            };

            // Unlike NewTextGridCell, there is no vertical fill, so the dark box is only as tall
            // as its own text plus padding.
            return lo_stackLayout;
        }
        /// <summary>
        /// Crear control que despliega un texto escribiendo hacía la derecha en una Caja de color negro
        /// </summary>
        /// <param name="pls_texto">Texto a desplegar</param>
        /// <param name="pld_fontSize">Tamaño de letra</param>
        /// <param name="plo_horizontalOptions">Alineación horizontal</param>
        /// <returns>Control del texto a desplegar</returns>
        public static StackLayout NewTextDoblesGridCell(string pls_texto, double pld_fontSize, LayoutOptions plo_horizontalOptions)
        {
            // This builds the same control as NewTextEquipoGridCell; both are kept so the pairs
            // and team columns can be styled apart later without touching callers.
            var lo_stackLayout = new StackLayout
            {
                Children =
                {
                    new Label
                    {
                        Text = pls_texto,
                        FontSize = pld_fontSize,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = plo_horizontalOptions,
                        TextColor = Color.White,
                        LineBreakMode = LineBreakMode.NoWrap
                    }
                },
                Padding = 5,
                BackgroundColor = Color.FromHex("#333333")
            };

            // The label never wraps, so long pair names are clipped instead of making the row
            // taller.
            return lo_stackLayout;
        }

    }

}

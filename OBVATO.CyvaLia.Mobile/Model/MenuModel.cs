using System;
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;

namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Opción del menú lateral: un título, un separador o una página, con o sin icono.
    /// </summary>
    public class MenuModel : BaseModel
    {
        public string Etiqueta { get; set; }
        public bool EsTitulo { get; set; }
        public string TituloPagina { get; set; }
        public string IconSource { get; set; }
        public bool EsMenuItem { get; set; }
        public Type TargetType { get; set; }
        public Flujo Flujo { get; set; }
        public string UrlPage { get; set; }
        public bool EsExterno { get; set; }
        public bool EsSeparador { get; set; }
        public bool MostrarBackButton { get; set; }

        /// <summary>
        /// Una página con icono muestra la imagen junto a la etiqueta; sin icono, solo la etiqueta.
        /// </summary>
        public bool EsMenuItemConIcono => EsMenuItem && !string.IsNullOrEmpty(IconSource);
        public bool EsMenuItemSinIcono => EsMenuItem && string.IsNullOrEmpty(IconSource);

        public string MenuSeparadorColor => ConfigurationColor.MenuSeparadorColor;
        public string MenuTextoColor => ConfigurationColor.MenuTextoColor;
        public double MenuItemFontSize => ResourcesStyle.FontSize(nameof(MenuItemFontSize));
    }
}

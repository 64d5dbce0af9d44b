namespace OBVATO.CyvaLia.Mobile.Helpers
{
    /// <summary>
    /// Colores de la aplicación en hexadecimal, para Color.FromHex y para los enlaces de las
    /// páginas.
    /// </summary>
    public static class ConfigurationColor
    {
        public const string MenuBodyBackgroundColor = "#0B3D91";
        public const string MenuSeparadorColor = "#C8102E";
        public const string MenuTextoColor = "#FFFFFF";
        public const string ContentBackgroundColor = "#FFFFFF";
        /// <summary>
        /// Las filas alternas se comparan como texto con "#ffffff", así que este valor debe ser
        /// otro.
        /// </summary>
        public const string AlternateGridRowColor = "#EFEFEF";
    }
}

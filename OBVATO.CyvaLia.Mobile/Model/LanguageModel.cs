namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Idioma que se puede escoger: Siglas es el nombre de la cultura ("en", "es").
    /// </summary>
    public class LanguageModel
    {
        public string Siglas { get; set; }
        public string Nombre { get; set; }
    }
}

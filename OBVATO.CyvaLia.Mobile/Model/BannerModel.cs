namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Imagen del banner superior.
    /// </summary>
    public class BannerModel
    {
        public string UrlImagen { get; set; }
    }
}

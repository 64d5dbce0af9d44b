namespace OBVATO.CyvaLia.Mobile.Helpers.Constants
{
    /// <summary>
    /// Credenciales de la aplicación para pedir el token de acceso al api.
    /// </summary>
    public static class ApiConstantes
    {
        public const string cgs_Usuario = "cyvalia.movil";
        public const string cgs_Clave = "Liga.Movil.2026";
    }
}

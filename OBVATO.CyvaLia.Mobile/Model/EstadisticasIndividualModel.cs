namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Posición de un jugador en un evento individual.
    /// </summary>
    public class EstadisticasIndividualModel : BaseModel
    {
        public int Posicion { get; set; }
        public string UrlImagenPais { get; set; }
        public string NombreCompleto { get; set; }
        public int TotalPuntos { get; set; }
        public decimal Promedio { get; set; }
        public string PromedioString => Promedio.ToString("0.00");
    }
}

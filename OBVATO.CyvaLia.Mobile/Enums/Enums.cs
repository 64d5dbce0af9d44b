namespace OBVATO.CyvaLia.Mobile.Enums
{
    /// <summary>
    /// Indica el tipo de competencia ofrecido en las solicitudes a los WebService
    /// </summary>
    public enum Flujo
    {
        /// <summary>
        /// These values are sent to the web services, so the numbers must not be changed.
        /// </summary>
        EstadisticasPorEvento = 1,            
        TurnoAsignacion = 2,
        EstadisticasLineaAlta = 3
    }

    /// <summary>
    /// Indica los tipos de clasificación posibles
    /// </summary>
    public enum TipoClasificacion
    {
        Individual = 1,
        Parejas = 2,
        /// <summary>
        /// These values are compared with server data, so the numbers must stay fixed; the member
        /// name is used as written.
        /// </summary>
        Rquipos = 3
    }

}

namespace OBVATO.CyvaLia.Mobile.Constantes
{
    /// <summary>
    /// Tipos de evento que envía el api; los números deben coincidir con los del servidor.
    /// </summary>
    public enum TipoEvento
    {
        Round_Robin = 1,
        Eliminacion = 2
    }
}

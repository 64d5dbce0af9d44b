using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OBVATO.CyvaLia.Mobile.Helpers;

namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Líneas altas de un género y una categoría.
    /// </summary>
    public class EstadisticasLineaAltaModel
    {
        public byte IdGenero { get; set; }
        public byte IdCategoria { get; set; }
        public string GeneroCategoria { get; set; }
        public List<EstadisticasLineaAltaDetalleModel> DetalleList { get; set; }
    }

    /// <summary>
    /// Un juego de línea alta: jugador, pines, evento, fecha y hora.
    /// </summary>
    public class EstadisticasLineaAltaDetalleModel : BaseModel
    {
        public string UrlImagenPais { get; set; }
        public string JugadorNombreCompleto { get; set; }
        public int Puntos { get; set; }
        public string EventoNombre { get; set; }
        public DateTime Fecha { get; set; }
        public string FechaString => Fecha.ToString("dd/MM/yyyy");
        public string HoraString => Fecha.ToString("HH:mm");
    }

    /// <summary>
    /// Grupo de la lista agrupada: su encabezado se enlaza a este objeto, por eso lleva también el
    /// tamaño y el color del encabezado.
    /// </summary>
    public class GroupedEstadisticasLineaAltaModel : ObservableCollection<EstadisticasLineaAltaDetalleModel>
    {
        public string GeneroCategoria { get; set; }
        public double SubTitleFontSize => ResourcesStyle.FontSize(nameof(SubTitleFontSize));
        public string MenuBodyBackgroundColor => ConfigurationColor.MenuBodyBackgroundColor;
    }
}

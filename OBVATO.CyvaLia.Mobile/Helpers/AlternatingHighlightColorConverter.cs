using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.Helpers
{
    /// <summary>
    /// Color de fondo de una fila según su posición en la lista que se pasa como parámetro: las
    /// filas pares en blanco y las impares en AlternateGridRowColor.
    /// </summary>
    public class AlternatingHighlightColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int li_index = 0;
            // Sin lista o con la lista aún vacía, la fila toma el color de la primera.
            if (parameter is ListView plv_lista && plv_lista.ItemsSource != null)
            {
                foreach (var item in plv_lista.ItemsSource)
                {
                    if (Equals(item, value))
                        break;
                    li_index++;
                }
            }
            return li_index % 2 == 0 ? Color.White : Color.FromHex(ConfigurationColor.AlternateGridRowColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

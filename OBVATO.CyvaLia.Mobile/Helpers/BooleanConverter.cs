using System;
using System.Globalization;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.Helpers
{
    /// <summary>
    /// Pasa un valor booleano tal cual; cualquier otro valor es falso.
    /// </summary>
    public class BooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool plb_valor && plb_valor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool plb_valor && plb_valor;
        }
    }
}

using System;
using System.Globalization;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.Helpers
{
    /// <summary>
    /// Niega un valor booleano: mientras IsBusy es verdadero, la lista queda oculta.
    /// </summary>
    public class BooleanNegationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool plb_valor && plb_valor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool plb_valor && plb_valor);
        }
    }
}

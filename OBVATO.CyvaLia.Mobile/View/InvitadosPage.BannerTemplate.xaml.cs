/*
 * Builds the banner item template: each item becomes a stretched, transparent-backed image whose
 * source is bound to the item's UrlImagen property.
 */
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile.View
{
    public partial class InvitadosPage : ContentPage
    {
        private DataTemplate CrearPlantillaBanner()
        {
            // The factory runs for each rendered item, so every banner gets its own Image
            // instance.
            return new DataTemplate(() =>
            {
                // Aspect.Fill stretches the picture to the view's bounds without keeping its
                // proportions.
                var imagen = new Image
                {
                    Aspect = Aspect.Fill,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent
                };
                imagen.SetBinding(Image.SourceProperty, "UrlImagen");
                return imagen;
            });
        }
    }
}

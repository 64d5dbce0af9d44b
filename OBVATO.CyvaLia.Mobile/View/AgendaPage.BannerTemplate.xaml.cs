/*
 * Loads the page's XAML at runtime, keeps the top banner carousel found by name, and builds a
 * full-size image template for banner items whose source binds to each item's UrlImagen.
 */
using Xamarin.Forms;
using CarouselView.FormsPlugin.Abstractions;

namespace OBVATO.CyvaLia.Mobile.View {
	public partial class AgendaPage : global::Xamarin.Forms.ContentPage {

		void __InitComponentRuntime ()
		{
			// Must run first, because FindByName only finds elements once the XAML tree exists.
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::OBVATO.CyvaLia.Mobile.View.AgendaPage));

			this.cvc_bannerSuperior = this.FindByName<CarouselViewControl>(cgs_cvcBannerSuperior);
		}

		private CarouselViewControl cvc_bannerSuperior;

		private sealed class BannerItemTemplate {
			internal object[] parentValues;
			internal AgendaPage root;

			internal object LoadDataTemplate() {
				var image = new Image {
					Aspect = Aspect.Fill,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor = Color.Transparent
				};
				// The path is resolved against each carousel item's BindingContext.
				image.SetBinding(Image.SourceProperty, "UrlImagen");
				return image;
			}
		}
	}
}

/*
 * Builds the side menu of a flyout layout. It binds a MenuViewModel, pads the page by the app's
 * top and bottom insets, hides the navigation bar and listens for menu selections. Picking an item
 * closes the flyout and swaps the flyout's Detail for a NavigationPage built from the item, or
 * opens an external URI instead. The selection is then cleared so that the same item can be tapped
 * again.
 */
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace OBVATO.CyvaLia.Mobile.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : ContentPage
	{
		public MenuPage()
		{
			InitializeComponent();
			BindingContext = new MenuViewModel();
			Padding = new Thickness(0, App.PaddingTop, 0, App.PaddingBottom);
			// FindByName returns null when no element has that name, so the handler is attached
			// only if the list exists.
			var listView = this.FindByName<ListView>("lv_MenuOptionModel");
			if (listView != null)
				listView.ItemSelected += OnItemSelected;
			NavigationPage.SetHasNavigationBar(this, false);
		}

		void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem as MenuModel;

			if (item != null)
			{
				// Items that aren't menu items are only deselected.
				if (item.EsMenuItem)
				{
					// The cast throws unless the main page is a FlyoutPage.
					FlyoutPage _mainPage = (FlyoutPage)Application.Current.MainPage;
					_mainPage.IsPresented = false;

					NavigationPage navPage;

					// Known page types get their constructor arguments from the item. Any other
					// type goes to the last branch.
					if (item.TargetType == typeof(TestPage))
					{
						navPage = new NavigationPage(new TestPage(item.TituloPagina));
					}
					else if (item.TargetType == typeof(TurnoPage))
					{
						navPage = new NavigationPage(new TurnoPage());
					}
					else if (item.TargetType == typeof(TorneosPage))
					{
						navPage = new NavigationPage(new TorneosPage(item.Flujo));
					}
					else if (item.TargetType == typeof(GenericWebPage))
					{
						if (Device.RuntimePlatform == Device.UWP)
						{
							navPage = new NavigationPage(new GenericWebPage(item.MostrarBackButton, item.TituloPagina, item.UrlPage));
						}
						else
						{
							navPage = new NavigationPage(new GenericWebPage(item.MostrarBackButton, item.TituloPagina, item.UrlPage));
						}
					}
					else
					{
						// External items hand UrlPage to the system launcher and return before
						// Detail is replaced. A malformed URI throws inside the try.
						if (item.EsExterno)
						{
							((ListView)sender).SelectedItem = null;
							try
							{
                                Launcher.OpenAsync(new System.Uri(item.UrlPage));
                            }
							catch (System.Exception) { }
							return;
						}
						else
						{
							// TargetType needs a public parameterless constructor and must derive
							// from Page, otherwise creation or the cast throws.
							navPage = new NavigationPage((Page)System.Activator.CreateInstance(item.TargetType));
							navPage.Title = item.TituloPagina;
						}
					}

					// Clearing SelectedItem raises ItemSelected again with null, which the null
					// check ignores.
					_mainPage.Detail = navPage;
					((ListView)sender).SelectedItem = null;
				}
				else
				{
					((ListView)sender).SelectedItem = null;
				}
			}
		}
	}
}

using System.Windows.Input;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    /// <summary>
    /// Vista modelo de las páginas con encabezado propio: el icono del menú abre el menú lateral.
    /// </summary>
    public class CustomMenuViewModel : BaseViewModel
    {
        private FlyoutPage vgo_masterPage;

        public ICommand MenuCommand { get; protected set; }

        public CustomMenuViewModel(FlyoutPage masterPage)
        {
            vgo_masterPage = masterPage;
            MenuCommand = new Command(OnMenuCommand);
        }

        public void OnMenuCommand()
        {
            vgo_masterPage.IsPresented = true;
        }
    }
}

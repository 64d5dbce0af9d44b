/*
 * Holds the individual statistics list for one event and the back navigation to the events page of
 * the same tournament, gender and category. No request is made in this class: EstadisticasList is
 * filled by whoever assigns it, and each assignment raises the change notification so bound views
 * refresh.
 */
using System;
using System.Collections.ObjectModel;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.View;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    public class EstadisticasIndividualViewModel : BannerSuperiorViewModel
    {
        #region Constant Strings
        const string cgs_EstadisticasList = "EstadisticasList";
        const string cgs_IdTorneo = "IdTorneo";
        #endregion
        #region Variables
        /// <summary>
        /// Tournament, category and gender are kept to rebuild EventosPage when going back.
        /// </summary>
        private int vgi_IdTorneo;
        private int vgi_IdEvento;
        private byte vgby_IdCategoria;
        private byte vgby_IdGenero;

        private ObservableCollection<EstadisticasIndividualModel> _estadisticasList;
        public ObservableCollection<EstadisticasIndividualModel> EstadisticasList
        {
            get { return _estadisticasList; }
            set {
                _estadisticasList = value;
                OnPropertyChanged(cgs_EstadisticasList);
            }
        }
        #endregion

        public EstadisticasIndividualViewModel(int pli_IdTorneo, int pli_IdEvento, byte plby_IdCategoria, byte plby_IdGenero, String pls_title, FlyoutPage masterPage)
            : base(pls_title, masterPage)
        {
            vgi_IdTorneo = pli_IdTorneo;
            vgi_IdEvento = pli_IdEvento;
            vgby_IdCategoria = plby_IdCategoria;
            vgby_IdGenero = plby_IdGenero;
            BackCommand = new Command(OnBackCommand);
        }
        #region Commands and Methods

        public System.Windows.Input.ICommand BackCommand { get; protected set; }
        /// <summary>
        /// Throws InvalidCastException if Application.Current.MainPage is not a FlyoutPage.
        /// </summary>
        public void OnBackCommand()
        {
            ((FlyoutPage)Application.Current.MainPage).Detail = new EventosPage(vgi_IdTorneo, vgby_IdGenero, vgby_IdCategoria);
        }
        #endregion
    }
}

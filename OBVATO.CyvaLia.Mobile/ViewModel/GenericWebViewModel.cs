/*
 * Carries a title, a page URL and a back-button flag for a view to bind, each set once in the
 * constructor; every setter raises a property change under its own name so bindings update.
 */
using System;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    public class GenericWebViewModel : CustomMenuViewModel
    {
        #region Constant Strings
        const string cgs_MostrarBackButton = "MostrarBackButton";
        #endregion
        #region Variables
        /// <summary>
        /// Backing store for Title; only the Title property reads or writes it.
        /// </summary>
        private string _title { get; set; }
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }
        /// <summary>
        /// Backing store for UrlPage.
        /// </summary>
        private string _urlPage { get; set; }
        public string UrlPage
        {
            get { return _urlPage; }
            set
            {
                _urlPage = value;
                OnPropertyChanged("UrlPage");
            }
        }
        private bool _MostrarBackButton;
        public bool MostrarBackButton
        {
            get { return _MostrarBackButton; }
            set
            {
                _MostrarBackButton = value;
                OnPropertyChanged(cgs_MostrarBackButton);
            }
        }
        #endregion

        public GenericWebViewModel(String pls_title, String pls_urlPage, bool plb_mostrarBackButton, FlyoutPage masterPage)
            : base(masterPage)
        {
            Title = pls_title;
            UrlPage = pls_urlPage;
            MostrarBackButton = plb_mostrarBackButton;
        }
    }
}

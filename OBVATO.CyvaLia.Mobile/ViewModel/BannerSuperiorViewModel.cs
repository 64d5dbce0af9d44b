using System;
using System.Collections.ObjectModel;
using System.Linq;
using OBVATO.CyvaLia.Mobile.Model;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    /// <summary>
    /// Vista modelo de las páginas con título y banner superior: el banner muestra las imágenes de
    /// los patrocinadores, empieza donde quedó la última vez (App.BannerSuperiorPosition) y rota
    /// mientras BannerSuperiorRotationEnabled está encendido.
    /// </summary>
    public class BannerSuperiorViewModel : CustomMenuViewModel
    {
        #region Constantes
        /// <summary>
        /// Segundos entre imágenes, los mismos del AutoplayInterval de los carruseles.
        /// </summary>
        private const int cgi_segundosRotacion = 5;
        private const int cgi_cantidadPatrocinadores = 11;
        #endregion

        #region Variables
        private string _title;
        private bool _isBusy;
        private bool _isApiBusy;
        private int _bannerSuperiorPosition;
        #endregion

        public BannerSuperiorViewModel(string pls_title, FlyoutPage masterPage) : base(masterPage)
        {
            Title = pls_title;
            BannerSuperiorList = new ObservableCollection<BannerModel>(Enumerable.Range(1, cgi_cantidadPatrocinadores)
                .Select(li_numero => new BannerModel { UrlImagen = $"Patrocinador{li_numero:00}.jpg" }));
            _bannerSuperiorPosition = App.BannerSuperiorPosition % BannerSuperiorList.Count;
            BannerSuperiorRotationEnabled = true;
            Device.StartTimer(TimeSpan.FromSeconds(cgi_segundosRotacion), RotarBanner);
        }

        #region Propiedades
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// Encendido mientras hay una llamada al api en curso.
        /// </summary>
        public bool IsApiBusy
        {
            get { return _isApiBusy; }
            set
            {
                _isApiBusy = value;
                OnPropertyChanged(nameof(IsApiBusy));
            }
        }

        public bool BannerSuperiorRotationEnabled { get; set; }

        public ObservableCollection<BannerModel> BannerSuperiorList { get; }

        public int BannerSuperiorPosition
        {
            get { return _bannerSuperiorPosition; }
            set
            {
                _bannerSuperiorPosition = value;
                OnPropertyChanged(nameof(BannerSuperiorPosition));
            }
        }

        /// <summary>
        /// Con varias imágenes se muestra el carrusel; con una sola, la imagen fija.
        /// </summary>
        public bool CarouselVisible => BannerSuperiorList.Count > 1;
        public bool BannerUrlImagenVisible => BannerSuperiorList.Count == 1;
        public string BannerUrlImagen => BannerSuperiorList.FirstOrDefault()?.UrlImagen;
        #endregion

        /// <summary>
        /// Pasa a la siguiente imagen; al apagarse la rotación, el temporizador se detiene.
        /// </summary>
        private bool RotarBanner()
        {
            if (!BannerSuperiorRotationEnabled)
                return false;

            BannerSuperiorPosition = (BannerSuperiorPosition + 1) % BannerSuperiorList.Count;
            return true;
        }
    }
}

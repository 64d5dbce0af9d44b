/*
 * Passes the title to the base constructor and assigns Title again; NoHayResultados is a public
 * callback slot that this class never invokes.
 */
using System;
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.View;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    public class InvitacionViewModel : BannerSuperiorViewModel
    {
        #region Variables
        public Action NoHayResultados;
        #endregion
        public InvitacionViewModel(String pls_title, FlyoutPage masterPage)
            : base(pls_title, masterPage)
        {
            Title = pls_title;
        }
    }
}

/*
 * Loads the list from "Torneo/List" with the bearer token from Settings and exposes it through
 * TorneoList for binding. It does no navigation. The constructor starts the load without awaiting
 * it, and IsBusy covers the request. The list is set only when the status is OK, IsCorrect holds
 * and Data is non-null.
 */
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OBVATO.CyvaLia.Mobile.Enums;
using Xamarin.Forms;
using System.Net;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    public class TorneoViewModel : BannerSuperiorViewModel
    {
        /// <summary>
        /// Name passed to OnPropertyChanged; it must equal the property name for bindings to pick
        /// up the new list.
        /// </summary>
        const string cgs_TorneoList = "TorneoList";

        private ObservableCollection<TorneoModel> _torneoList;

        public ObservableCollection<TorneoModel> TorneoList
        {
            get { return _torneoList; }
            set
            {
                _torneoList = value;
                OnPropertyChanged(cgs_TorneoList);
            }
        }

        public TorneoViewModel(string pls_title, FlyoutPage masterPage) : base(pls_title, masterPage)
        {
            LoadTorneoList();
        }

        public async void LoadTorneoList()
        {
            IsBusy = true;
            WebApiManager webApiClient = new WebApiManager("Bearer", Settings.SettingsToken);
            ApiResponseModel<List<TorneoModel>> result = await webApiClient.GetAsync<List<TorneoModel>>("Torneo/List");

            // IsBusy is reset whatever the reply, so a failed load leaves an empty list.
            if (result?.StatusCode == HttpStatusCode.OK)
            {
                if (result.Data != null && result.IsCorrect)
                {
                    // An empty but valid reply is still assigned, so the view gets an empty
                    // collection rather than moving to another page.
                    if (result.Data != null)
                    {
                        // Each load swaps in a new collection, so views are refreshed by the
                        // setter's change notice, not by item events.
                        TorneoList = new ObservableCollection<TorneoModel>(result.Data);
                        
                    }
                }
            }
            IsBusy = false;
        }
    }
}

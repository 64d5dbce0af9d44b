/*
 * Fetches the list from "Torneo/List" with the bearer token from Settings as soon as the view
 * model is built. When the reply holds items, it stores them in TorneoList and replaces the
 * FlyoutPage detail with a GeneroPage for the first entry's IdTorneo in the TurnoAsignacion flow.
 * An empty list leads to an InvitacionPage instead. The constructor starts the load without
 * awaiting it, so it returns before any data arrives, and IsBusy marks the wait.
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
    public class TorneoTurnoAsignacionViewModel : BannerSuperiorViewModel
    {
        /// <summary>
        /// Name passed to OnPropertyChanged; it has to match the TorneoList property's name, or
        /// bound views will not refresh.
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

        public TorneoTurnoAsignacionViewModel(string pls_title, FlyoutPage masterPage) : base(pls_title, masterPage)
        {
            LoadTorneoList();
        }

        public async void LoadTorneoList()
        {
            IsBusy = true;
            WebApiManager webApiClient = new WebApiManager("Bearer", Settings.SettingsToken);
            // The reply is read in three steps: HTTP status OK, then IsCorrect with non-null Data,
            // then the item count.
            ApiResponseModel<List<TorneoModel>> result = await webApiClient.GetAsync<List<TorneoModel>>("Torneo/List");

            // IsBusy is reset whatever the reply; after a failed load the page stays, empty.
            if (result?.StatusCode == HttpStatusCode.OK)
            {
                if (result.Data != null && result.IsCorrect)
                {
                    // Only a list with at least one item reaches GeneroPage, because that page is
                    // built from element 0's IdTorneo.
                    if (result.Data != null && result.Data.Count > 0)
                    {
                        TorneoList = new ObservableCollection<TorneoModel>(result.Data);
                        ((FlyoutPage)Application.Current.MainPage).Detail = new GeneroPage(TorneoList[0].IdTorneo, Flujo.TurnoAsignacion);
                    }
                    else
                    {
                        ((FlyoutPage)Application.Current.MainPage).Detail = new InvitacionPage();
                    }
                }
            }
            IsBusy = false;
        }
    }
}

/*
 * Offers a fixed choice of two languages and applies the one picked. LoadLanguageList fills the
 * list and preselects from the saved setting. ChangeLanguageCommand runs OnCambiarLanguage, which
 * saves the code, switches the culture of the multilingual plugin and AppResources, shows a
 * confirmation, rebuilds the side menu and opens InvitacionPage. That last step needs MainPage to
 * be a FlyoutPage whose Flyout has a MenuViewModel as its binding context, or the casts throw.
 */
using OBVATO.CyvaLia.Mobile.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

using Plugin.Multilingual;

using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.Resources;
using OBVATO.CyvaLia.Mobile.Helpers;

using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    public class LanguageViewModel : BaseViewModel
    {
        public Action NoHayResultados;

        private ObservableCollection<LanguageModel> _languageList;
        /// <summary>
        /// Assigning this public field directly skips the change notice that SelectedLanguage
        /// raises, so a bound picker would not update.
        /// </summary>
        public LanguageModel _selectedLanguage;



        public ObservableCollection<LanguageModel> LanguageList
        {
            get
            {
                return (_languageList);
            }
            set
            {
                _languageList = value;
                OnPropertyChanged("LanguageList");
            }
        }
        public LanguageModel SelectedLanguage
        {
            get
            {
                return (_selectedLanguage);
            }
            set
            {
                _selectedLanguage = value;
                OnPropertyChanged("SelectedLanguage");
            }
        }

        public ICommand ChangeLanguageCommand { protected set; get; }
        public LanguageViewModel()
        {
            // LoadLanguageList replaces this empty collection at once with a new one.
            LanguageList = new ObservableCollection<LanguageModel>();
            LoadLanguageList();
            // The command is created after the list is loaded, so the first selection is already
            // in place before it can run.
            ChangeLanguageCommand = new Command(OnCambiarLanguage);
        }
        /// <summary>
        /// Runs only when a language is picked; with nothing selected the command does nothing and
        /// shows no alert.
        /// </summary>
        public async void OnCambiarLanguage()
        {
            if (SelectedLanguage != null)
            {
                //Cambiar el idioma
                Settings.SettingsLanguage = SelectedLanguage.Siglas;
                // The code comes from the list, so it is "en" or "es" here.
                CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(SelectedLanguage.Siglas);
                // AppResources must take the same culture, or strings read from the resources keep
                // the old language.
                AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;

                // The alert texts are read after the culture switch, so they appear in the new
                // language. The menu reload and page swap that follow wait until the alert is
                // dismissed.
                await Application.Current.MainPage.DisplayAlert(ResourceHelper.GetResource("Informacion"),
                                                                    ResourceHelper.GetResource("IdiomaCambiadoCorrectamente"),
                                                                    ResourceHelper.GetResource("Aceptar"));
                ((MenuViewModel)((FlyoutPage)Application.Current.MainPage).Flyout.BindingContext).LoadMenuOptions();
                //Redirect
                ((FlyoutPage)Application.Current.MainPage).Detail = new InvitacionPage();
            }
        }

        /// <summary>
        /// Only "en" and "es" are offered; a saved code that matches neither leaves
        /// SelectedLanguage null.
        /// </summary>
        public void LoadLanguageList()
        {
            List<LanguageModel> lstLanguages = new List<LanguageModel>();
            lstLanguages.Add(new LanguageModel() { Siglas = "en", Nombre = "English" });
            lstLanguages.Add(new LanguageModel() { Siglas = "es", Nombre = "Español" });
            LanguageList = new ObservableCollection<LanguageModel>(lstLanguages);

            if (!string.IsNullOrEmpty(Settings.SettingsLanguage))
            {
                // The match is case-sensitive, so a saved "EN" finds no entry, while the default
                // branch below lowers the code before comparing.
                SelectedLanguage = LanguageList.Where(x => x.Siglas == Settings.SettingsLanguage).FirstOrDefault();
            }
            else
            {
                // With no saved setting, Spanish is preselected.
                SelectedLanguage = LanguageList.Where(x => x.Siglas.ToLower() == "es").FirstOrDefault();
            }
        }
    }
}

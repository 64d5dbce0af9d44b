/*
 * Builds the side menu as one flat ObservableCollection of MenuModel entries. Each entry is a
 * title, a separator, a page entry with a target page type and flow, or an external link. Small
 * factory methods create each kind with only its own flags set, and LoadMenuOptions lays them out
 * in three titled sections, each title framed by separators. Three settings decide whether the
 * agenda, turn assignment and high-line statistics entries appear. LanguageViewModel calls
 * LoadMenuOptions again after a language change, so the whole list is rebuilt and bound views see
 * a new collection.
 */
using OBVATO.CyvaLia.Mobile.Enums;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Model;
using OBVATO.CyvaLia.Mobile.View;
using System;
using System.Collections.ObjectModel;

namespace OBVATO.CyvaLia.Mobile.ViewModel
{
    /// <summary>
    /// Builds the side menu in display order as groups of titles, separators and page entries.
    /// </summary>
    public class MenuViewModel:BaseViewModel
    {
        const string cgs_MenuOptionModelList = "MenuOptionModelList";
        const string cgs_TituloGrupo = "TituloGrupo";
        private ObservableCollection<MenuModel> _menuOptionModelList;

        /// <summary>
        /// A title entry sets only its label and EsTitulo, and every other flag keeps its default.
        /// </summary>
        private MenuModel MenuOptionTitulo(string pls_titulo)
        {

            return new MenuModel()
            {
                Etiqueta = pls_titulo,
                EsTitulo=true
            };
        }
        /// <summary>
        /// Without a flow argument, the entry takes EstadisticasPorEvento as its flow.
        /// </summary>
        private MenuModel MenuOptionPage<T>(string pls_tituloPagina, string pls_etiqueta, string pls_iconSource)
        {
            // TargetType stores the class named by T, and nothing here constrains T to be a page.
            return new MenuModel()
            {
                TituloPagina = pls_tituloPagina,
                Etiqueta = pls_etiqueta,
                IconSource = pls_iconSource,
                EsMenuItem = true,
                TargetType = typeof(T),
                Flujo = Flujo.EstadisticasPorEvento,

            };
        }

        /// <summary>
        /// Same as the overload above, except that the caller picks the flow.
        /// </summary>
        private MenuModel MenuOptionPage<T>(string pls_tituloPagina, string pls_etiqueta, string pls_iconSource, Flujo flujo)
        {
            return new MenuModel()
            {
                TituloPagina = pls_tituloPagina,
                Etiqueta = pls_etiqueta,
                IconSource = pls_iconSource,
                EsMenuItem = true,
                TargetType = typeof(T),
                Flujo = flujo,

            };
        }
        /// <summary>
        /// External entries carry a URL, and InicioPage is their target type.
        /// </summary>
        private MenuModel MenuOptionExternalPage(string pls_etiqueta, string pls_iconSource, string pls_urlPage)
        {
            // TituloPagina is empty here, unlike internal entries, which take a localized page
            // title.
            return new MenuModel()
            {
                TituloPagina = String.Empty,
                Etiqueta = pls_etiqueta,
                IconSource = pls_iconSource,
                EsMenuItem = true,
                TargetType = typeof(InicioPage),
                UrlPage = pls_urlPage,
                EsExterno = true
            };
        }
        /// <summary>
        /// A separator carries only EsSeparador, with no label or target.
        /// </summary>
        private MenuModel MenuOptionSeparador()
        {
            return new MenuModel()
            {
                EsSeparador = true
            };
        }
        public ObservableCollection<MenuModel> MenuOptionModelList
        {
            get
            {
                return (_menuOptionModelList);
            }

            set
            {
                _menuOptionModelList = value;
                // The name passed here must be the property's, "MenuOptionModelList", or bindings
                // to it get no change notice.
                OnPropertyChanged(cgs_MenuOptionModelList);
            }
        }

        private string _tituloGrupo;

        public string TituloGrupo
        {
            get { return _tituloGrupo; }
            set
            {
                _tituloGrupo = value;
                // TituloGrupo raises its change notice under the name held in cgs_TituloGrupo.
                OnPropertyChanged(cgs_TituloGrupo);
            }
        }

        public MenuViewModel()
        {

            // The menu is built as soon as the view model exists, reading labels in the culture
            // that is current at that moment.
            LoadMenuOptions();
        }
        /// <summary>
        /// Builds a new list each time, so calling this again after a language change rereads the
        /// localized labels.
        /// </summary>
        public void LoadMenuOptions()
        {
            // The property's notice fires while the new list is still empty, and the entries added
            // below reach bound views through the collection's own change events.
            MenuOptionModelList = new ObservableCollection<MenuModel>();

            MenuOptionModelList.Add(MenuOptionTitulo(ResourceHelper.GetResource("Informacion")));
            MenuOptionModelList.Add(MenuOptionSeparador());

            // The Home entry uses the same resource key for its page title and its label, as do
            // the other page entries.
            MenuOptionModelList.Add(MenuOptionPage<InvitacionPage>(ResourceHelper.GetResource("Home"),
                                                   ResourceHelper.GetResource("Home"), "Home.png"));
            // Agenda, turn assignment and high-line statistics appear only when their settings are
            // on.
            if (Settings.SettingsAgendaEnabled)
            {
                MenuOptionModelList.Add(MenuOptionPage<AgendaPage>(ResourceHelper.GetResource("Agenda"),
                                                    ResourceHelper.GetResource("Agenda"), "Calendar.png"));
            }
            // The Sedes and Dedicada entries are added regardless of settings.
            MenuOptionModelList.Add(MenuOptionPage<SedesPage>(ResourceHelper.GetResource("Sedes"),
                                                    ResourceHelper.GetResource("Sedes"), "Sedes.png"));
            MenuOptionModelList.Add(MenuOptionPage<DedicadosPage>(ResourceHelper.GetResource("Dedicada"),
                                                    ResourceHelper.GetResource("Dedicada"), "Dedicados.png"));
            if (Settings.SettingsTurnoAsignacionEnabled)
            {
                MenuOptionModelList.Add(MenuOptionPage<TurnoPage>(ResourceHelper.GetResource("TurnoAsignacion"),
                                                    ResourceHelper.GetResource("TurnoAsignacion"), "TurnoAsignacion.png"));
            }
            MenuOptionModelList.Add(MenuOptionPage<LanguagePage>(ResourceHelper.GetResource("Language"),
                                                    ResourceHelper.GetResource("Language"), "Language.png"));

            // With all three settings on, the list holds 17 entries; with all of them off it holds
            // 14, since each setting adds exactly one entry.
            MenuOptionModelList.Add(MenuOptionSeparador());

            MenuOptionModelList.Add(MenuOptionTitulo(ResourceHelper.GetResource("Estadisticas")));

            MenuOptionModelList.Add(MenuOptionSeparador());

            // Both statistics entries open TorneosPage, and their flow value tells them apart.
            MenuOptionModelList.Add(MenuOptionPage<TorneosPage>(ResourceHelper.GetResource("PorEvento"),
                                                    ResourceHelper.GetResource("PorEvento"), "Estadisticas.png",Flujo.EstadisticasPorEvento));
            // This second TorneosPage entry exists only when the high-line setting is on;
            // otherwise the statistics section shows just the per-event entry.
            if (Settings.SettingsEstadisticasLineaAltaEnabled)
            {
                MenuOptionModelList.Add(MenuOptionPage<TorneosPage>(ResourceHelper.GetResource("LineaAlta"),
                                                    ResourceHelper.GetResource("LineaAlta"), "LineaAlta.png",Flujo.EstadisticasLineaAlta));
            }

            MenuOptionModelList.Add(MenuOptionSeparador());
            
            // The social section has a single entry, the external link below.
            MenuOptionModelList.Add(MenuOptionTitulo(ResourceHelper.GetResource("RedesSociales")));

            MenuOptionModelList.Add(MenuOptionSeparador());

            // This label is the literal text Facebook rather than a resource, so it stays the same
            // in every language.
            MenuOptionModelList.Add(MenuOptionExternalPage("Facebook", "Facebook.png", "https://www.facebook.com/example-tournament-page"));
            
        }
    }
}

using OBVATO.CyvaLia.Mobile.Resources;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Constante que identifica la llave que se utiliza al guardar el token
        /// </summary>
        private const string cgs_SettingsToken = "settings_token";
        /// <summary>
        /// Values are kept in platform storage and outlive restarts of the app.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }
        public static string SettingsToken
        {
            get
            {
                // An empty string means no token has been saved.
                return AppSettings.GetValueOrDefault(cgs_SettingsToken, string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(cgs_SettingsToken, value);
            }
        }

        /// <summary>
        /// Constante que identifica la llave que se utiliza al guardar la fecha de expiración del token
        /// </summary>
        private const string cgs_SettingsExpirationToken = "settings_expirationToken";
        /// <summary>
        /// The date is stored as a DateTime value under the key below.
        /// </summary>
        public static DateTime SettingsExpirationToken
        {
            get
            {
                // When no expiration is stored, the default is one hour in the past, so a fresh
                // install always sees the token as expired.
                return AppSettings.GetValueOrDefault(cgs_SettingsExpirationToken, DateTime.Now.AddHours(-1));
            }
            set
            {
                AppSettings.AddOrUpdateValue(cgs_SettingsExpirationToken, value);
            }
        }

        /// <summary>
        /// Constante que identifica la llave que se utiliza al guardar el idioma seleccionado en el ultimo login
        /// </summary>
        private const string cgs_SettingsLanguage = "settings_language";
        public static string SettingsLanguage
        {
            get
            {
                // Spanish is used until a language is saved; this value is also sent as
                // Accept-Language on API calls.
                return AppSettings.GetValueOrDefault(cgs_SettingsLanguage, "es");
            }
            set
            {
                AppSettings.AddOrUpdateValue(cgs_SettingsLanguage, value);
            }
        }

        /// <summary>
        /// Constante que identifica la llave que se utiliza para guardar si el módulo de asignación de turnos está habilitado
        /// </summary>
        private const string cgs_TurnoAsignacionEnabled = "settings_turnoAsignacionEnabled";
        /// <summary>
        /// Each module flag below defaults to false, so a module stays off until a value is stored
        /// for it.
        /// </summary>
        public static bool SettingsTurnoAsignacionEnabled
        {
            get
            {
                return AppSettings.GetValueOrDefault(cgs_TurnoAsignacionEnabled, false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(cgs_TurnoAsignacionEnabled, value);
            }
        }

        /// <summary>
        /// Constante que identifica la llave que se utiliza para guardar si el módulo de agenda está habilitado
        /// </summary>
        private const string cgs_AgendaEnabled = "settings_agendaEnabled";
        public static bool SettingsAgendaEnabled
        {
            get
            {
                return AppSettings.GetValueOrDefault(cgs_AgendaEnabled, false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(cgs_AgendaEnabled, value);
            }
        }

        /// <summary>
        /// Constante que identifica la llave que se utiliza para guardar si el módulo de estadísticas de linea de alta está habilitado
        /// </summary>
        private const string cgs_EstadisticasLineaAltaEnabled = "settings_estadisticasLineaAltaEnabled";
        public static bool SettingsEstadisticasLineaAltaEnabled
        {
            get
            {
                return AppSettings.GetValueOrDefault(cgs_EstadisticasLineaAltaEnabled, false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(cgs_EstadisticasLineaAltaEnabled, value);
            }
        }

        /// <summary>
        /// Constante que identifica la llave que se utiliza para guardar la dirección raíz del api
        /// </summary>
        private const string cgs_SettingsApiUrl = "settings_apiUrl";
        public static string SettingsApiUrl
        {
            get
            {
                return AppSettings.GetValueOrDefault(cgs_SettingsApiUrl, "https://api.league-service.example");
            }
            set
            {
                AppSettings.AddOrUpdateValue(cgs_SettingsApiUrl, value);
            }
        }

    }
}

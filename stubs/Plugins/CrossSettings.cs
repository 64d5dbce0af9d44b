// Stand-in for Xam.Plugins.Settings (CrossSettings.Current), which NuGet does not serve: only the
// members the app calls, with the values kept in a file (see AlmacenArchivo).
using System;
using System.Globalization;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, DateTime value);
        bool AddOrUpdateValue(string key, bool value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsArchivo();
    }

    internal class SettingsArchivo : ISettings
    {
        public string GetValueOrDefault(string key, string defaultValue)
        {
            return AlmacenArchivo.Obtener(key) ?? defaultValue;
        }

        public DateTime GetValueOrDefault(string key, DateTime defaultValue)
        {
            var valor = AlmacenArchivo.Obtener(key);
            return valor == null ? defaultValue : DateTime.Parse(valor, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            var valor = AlmacenArchivo.Obtener(key);
            return valor == null ? defaultValue : bool.Parse(valor);
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            AlmacenArchivo.Guardar(key, value);
            return true;
        }

        public bool AddOrUpdateValue(string key, DateTime value)
        {
            AlmacenArchivo.Guardar(key, value.ToString("o", CultureInfo.InvariantCulture));
            return true;
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            AlmacenArchivo.Guardar(key, value.ToString());
            return true;
        }
    }
}

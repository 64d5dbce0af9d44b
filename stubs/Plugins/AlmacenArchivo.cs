// Stand-in storage for Xam.Plugins.Settings and Xamarin.Essentials' Preferences, which keep their
// values in the phone's platform storage. Here the values live in one JSON file, so a value
// outlives a restart of the app as on the phone. The file is the one named by the environment
// variable CYVALIA_SETTINGS, else ~/.cyvalia/settings.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.Settings
{
    internal static class AlmacenArchivo
    {
        private static readonly object vgo_lock = new object();

        private static string RutaArchivo
        {
            get
            {
                var ruta = Environment.GetEnvironmentVariable("CYVALIA_SETTINGS");
                return string.IsNullOrEmpty(ruta)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cyvalia", "settings.json")
                    : ruta;
            }
        }

        /// <summary>
        /// The file is read on every call, so a value written by another process (a person editing
        /// the file, the host) is seen at once.
        /// </summary>
        private static Dictionary<string, string> Leer()
        {
            var ruta = RutaArchivo;
            return File.Exists(ruta)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(ruta)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        internal static string Obtener(string pls_llave)
        {
            lock (vgo_lock)
            {
                return Leer().TryGetValue(pls_llave, out var valor) ? valor : null;
            }
        }

        internal static void Guardar(string pls_llave, string pls_valor)
        {
            lock (vgo_lock)
            {
                var valores = Leer();
                valores[pls_llave] = pls_valor;
                var ruta = RutaArchivo;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ruta)));
                File.WriteAllText(ruta, JsonConvert.SerializeObject(valores, Formatting.Indented));
            }
        }
    }
}

// Stand-in for the platform part of Xamarin.Essentials (the NuGet package only holds reference
// code that throws on this machine): Preferences keeps its values in the same file as the
// settings, and Launcher prints the address it would open in the phone's browser.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Settings;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        public static int Get(string key, int defaultValue)
        {
            var valor = AlmacenArchivo.Obtener(key);
            return valor == null ? defaultValue : int.Parse(valor, CultureInfo.InvariantCulture);
        }

        public static void Set(string key, int value)
        {
            AlmacenArchivo.Guardar(key, value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine("Launcher.OpenAsync: " + uri);
            return Task.CompletedTask;
        }
    }
}

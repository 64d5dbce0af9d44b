// Stand-in host: does what the Android head (MainActivity, Forms.Init, LoadApplication) and
// Xamarin.Forms' Android renderer do on the phone, showing the app as text in a terminal.
// This file: the entry point. --api URL points the app's API address setting at the stand-in
// league server, as the phone's would point at the real one.
namespace OBVATO.CyvaLia.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int li_api = Array.IndexOf(args, "--api");
            if (li_api >= 0 && li_api + 1 < args.Length)
                OBVATO.CyvaLia.Mobile.Helpers.Settings.SettingsApiUrl = args[li_api + 1];

            // Console.Out is the app's from here on; the screens go to the real one.
            var terminal = Console.Out;
            using var anfitrion = Anfitrion.Iniciar(() => new OBVATO.CyvaLia.Mobile.App());
            Consola.Bucle(anfitrion, Console.In, terminal, Console.IsInputRedirected);
            return 0;
        }
    }
}

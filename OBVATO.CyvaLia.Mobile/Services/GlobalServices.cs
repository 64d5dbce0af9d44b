using System;
using System.Threading.Tasks;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Helpers.Constants;
using OBVATO.CyvaLia.Mobile.Model;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.Services
{
    /// <summary>
    /// Servicios del arranque de la aplicación: la espera de la pantalla de bienvenida y el token
    /// de acceso al api.
    /// </summary>
    public static class GlobalServices
    {
        /// <summary>
        /// Milisegundos que se muestra la pantalla de bienvenida.
        /// </summary>
        private const int cgi_splashScreenDelay = 1500;

        public static Task SplashScreenDelay()
        {
            var vlo_espera = new TaskCompletionSource<bool>();
            Device.StartTimer(TimeSpan.FromMilliseconds(cgi_splashScreenDelay), () =>
            {
                vlo_espera.SetResult(true);
                return false;
            });
            return vlo_espera.Task;
        }

        /// <summary>
        /// Pide un token nuevo solo cuando el guardado ya venció, y guarda el token y su
        /// vencimiento; mientras siga vigente se reutiliza. Si el api no lo da, no se guarda nada.
        /// </summary>
        public static async Task GetToken()
        {
            if (Settings.SettingsExpirationToken > DateTime.Now)
                return;

            // GetAccessToken bloquea su hilo hasta la respuesta, por eso corre fuera del hilo de la
            // interfaz.
            TokenModel vlo_token = await Task.Run(() => new WebApiManager().GetAccessToken(ApiConstantes.cgs_Usuario, ApiConstantes.cgs_Clave));
            if (vlo_token != null)
            {
                Settings.SettingsToken = vlo_token.AccessToken;
                Settings.SettingsExpirationToken = DateTime.Now.AddSeconds(vlo_token.ExpiresIn);
            }
        }
    }
}

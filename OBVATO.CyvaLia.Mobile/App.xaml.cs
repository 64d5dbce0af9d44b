/*
 * Puts a splash page on screen, builds the flyout menu page behind it, and swaps the flyout in as
 * the main page once the splash delay ends. The constructor and OnStart both go through
 * ShowLoadingScreen. ShowLoadingScreen creates the splash view model that ConfigurarMasterMenu
 * later checks, so that field must be set before the menu is configured. Static properties give
 * pages per-platform layout sizes. They also read and write carousel and banner positions in
 * Xamarin.Essentials Preferences, so saved positions persist between runs.
 */
using System;
using System.Net.Http.Headers;
using System.Reflection;
using OBVATO.CyvaLia.Mobile.Helpers;
using OBVATO.CyvaLia.Mobile.Helpers.Constants;
using OBVATO.CyvaLia.Mobile.Services;
using OBVATO.CyvaLia.Mobile.View;
using OBVATO.CyvaLia.Mobile.ViewModel;
using Plugin.Multilingual;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBVATO.CyvaLia.Mobile
{
    public partial class App : Application
    {
        #region "Atributos"

        /// <summary>
        /// Flyout page built by ConfigurarMasterMenu and assigned as MainPage when the splash wait
        /// ends.
        /// </summary>
        private MainFlyoutPage principalMaster;
        private MenuViewModel masterMenu;
        /// <summary>
        /// Set by ShowLoadingScreen and read by ConfigurarMasterMenu through IsActive, so it must
        /// exist before the menu is configured.
        /// </summary>
        private SplashScreenViewModel vgvm_splashScreen;
        /// <summary>
        /// Position written into both carousel visibility preferences; because it is 0, both of
        /// those getters return 0.
        /// </summary>
        private const int cgi_positionCarrusel = 0;

        #endregion "Atributos"

        #region "Constructor"

        public App()
        {
            // Culture is set first, before the XAML is loaded or the resources are built.
            LocalisationService.SetCultureInfo();

            InitializeComponent();
            // Replaces the resource dictionary that the XAML just loaded with the style resources.
            Resources = new ResourcesStyle();

            Device.SetFlags(new[] { "RadioButton_Experimental", "CarouselView_Experimental", "Visual_Experimental" });

            // OnStart runs this again, building a new splash page and flyout.
            ShowLoadingScreen();
        }

        #endregion "Constructor"

        #region "Propiedades"

        public static int PaddingTop
        {
            get
            {
                // Android and any other platform keep 0; only iOS reserves space at the top.
                int li_tmpPadding = 0;

                // Handle iOS and Android resize for the StatusBar
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        {
                            // 20 units on iOS leave room for the status bar above the page
                            // content.
                            li_tmpPadding = 20;
                        }
                        break;
                }

                return li_tmpPadding;
            }
        }

        public static int PaddingBottom
        {
            get
            {
                int li_tmpPadding = 0;

                // Handle iOS and Android resize for the StatusBar
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        {
                            // iOS also assigns 0, so the bottom padding is 0 on every platform.
                            li_tmpPadding = 0;
                        }
                        break;
                }

                return li_tmpPadding;
            }
        }

        public static double CarouselViewHeight
        {
            get
            {
                // Platforms other than iOS and Android get a height of 0; the other height
                // properties follow the same rule.
                double ld_tmp = 0;

                switch (Device.RuntimePlatform)
                {
                    case Device.iOS: ld_tmp = 280; break;
                    case Device.Android: ld_tmp = 290; break;
                }

                return ld_tmp;
            }
        }

        public static double NewsViewHeight
        {
            get
            {
                double ld_tmp = 0;

                switch (Device.RuntimePlatform)
                {
                    case Device.iOS: ld_tmp = 133; break;
                    case Device.Android: ld_tmp = 138; break;
                }

                return ld_tmp;
            }
        }

        public static double NewsListHeight
        {
            get
            {
                double ld_tmp = 0;

                switch (Device.RuntimePlatform)
                {
                    case Device.iOS: ld_tmp = 133; break;
                    case Device.Android: ld_tmp = 138; break;
                }

                return ld_tmp;
            }
        }

        public static double NewsCarouselViewHeight
        {
            get
            {
                double ld_tmp = 0;

                switch (Device.RuntimePlatform)
                {
                    case Device.iOS: ld_tmp = 142; break;
                    case Device.Android: ld_tmp = 150; break;
                }

                return ld_tmp;
            }
        }

        public static int CarouselViewVisible
        {
            get
            {
                // The write happens before the read, so the getter returns cgi_positionCarrusel
                // every time and overwrites any value saved earlier under this key.
                Preferences.Set("SettingCarouselVisible", cgi_positionCarrusel);

                return Preferences.Get("SettingCarouselVisible", 0);
            }
        }

        public static int NoticiasDeportivasCarouselViewVisible
        {
            get
            {
                Preferences.Set("SettingNoticiasDeportivasCarouselVisible", cgi_positionCarrusel);

                return Preferences.Get("SettingNoticiasDeportivasCarouselVisible", 0);
            }
        }

        public static int BannerSuperiorPosition
        {
            // Reads 0 when no position has been saved yet; PrincipalPage writes here each time its
            // top banner carousel settles on a position.
            get => Preferences.Get("PrincipalPage_BannerSuperiorPosition", 0);
            set => Preferences.Set("PrincipalPage_BannerSuperiorPosition", value);
        }

        public static int BannerInferiorPosition
        {
            get => Preferences.Get("PrincipalPage_BannerInferiorPosition", 0);
            set => Preferences.Set("PrincipalPage_BannerInferiorPosition", value);
        }

        public static int NoticiasDeportivasPosition
        {
            get => Preferences.Get("PrincipalPage_NoticiasDeportivasPosition", 0);
            set => Preferences.Set("PrincipalPage_NoticiasDeportivasPosition", value);
        }

        #endregion "Propiedades"

        #region "Eventos del Ciclo de Vida"

        protected override void OnStart()
        {
            // Handle when your app starts

            ShowLoadingScreen();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        #endregion "Eventos del Ciclo de Vida"

        #region "Master Menu"

        private async void ConfigurarMasterMenu()
        {

            // The view model is created first and handed to the flyout page, and its menu options
            // are loaded only after the page exists.
            masterMenu = new MenuViewModel();

            principalMaster = new MainFlyoutPage(masterMenu);
            
            masterMenu.LoadMenuOptions();
            
            // The delay applies only while the splash is active, so the flyout replaces it at once
            // otherwise.
            if (vgvm_splashScreen.IsActive)
            {
                await GlobalServices.SplashScreenDelay();
            }

            // The splash page stays as MainPage until this assignment.
            MainPage = principalMaster;
        }

        /// <summary>
        /// The page that back leads to from the app's pages: the home page the flyout builds.
        /// </summary>
        public static Page GetHomePage()
        {
            return MainFlyoutPage.CargarPaginaInicio();
        }

        #endregion "Master Menu"

        #region "Loading Screen"

        private async void ShowLoadingScreen()
        {
            // The app's own assembly is passed to the splash view model.
            var currentAssembly = typeof(App).GetTypeInfo().Assembly;
            vgvm_splashScreen = new SplashScreenViewModel(currentAssembly);

            SplashScreenPage vlp_splashScreen = new SplashScreenPage();

            vlp_splashScreen.BindingContext = vgvm_splashScreen;

            // The splash is shown before the menu is configured, so it is on screen while the
            // flyout is built.
            MainPage = vlp_splashScreen;

            // Not awaited: control comes back here when the method reaches its first pending
            // await, so the token request below can start while the menu still waits out the
            // splash delay.
            ConfigurarMasterMenu();

            // This method is async void, so neither the constructor nor OnStart waits for the
            // token.
            await GlobalServices.GetToken();
        }

        #endregion "Loading Screen"
    }
}

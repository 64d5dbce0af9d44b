/*
 * Checks language handling. Picking English on the Idioma page shows the confirmation alert in
 * English, returns to the invitation page, and stores "en" in SettingsLanguage. The menu and the
 * texts then read in English, and a fresh Iniciar still shows English. Resource lookup returns the
 * Spanish text for Spanish, falls back to English for a culture with no texts of its own, and
 * returns the key itself when the key is unknown. A null key gives a fixed marker.
 */
using System.Globalization;
using OBVATO.CyvaLia.Mobile.Helpers;
using Plugin.Multilingual;
using Xunit;

namespace OBVATO.CyvaLia.Mobile.Tests
{
    public class IdiomaTests : Sesion
    {
        public IdiomaTests(ServidorFixture servidor) : base(servidor)
        {
        }

        [Fact]
        public void Language_EnglishChangesAlertMenuAndTextsAndStaysAfterARestart()
        {
            Iniciar();
            Tocar("Menu.png");
            Tocar("Idioma");
            // The picker's line shows the current value followed by its choices in braces.
            Assert.Contains("Picker: Español {English | Español}", Pantalla);

            // Numero finds the picker's number, which the pick command needs.
            Ejecutar($"pick {Numero("Picker")} English");
            Tocar("Button: Aceptar");

            Assert.Contains("ALERT Information: The language was changed successfully. (buttons: Accept) -> Accept", Pantalla);
            Assert.Contains("== InvitacionPage", Pantalla);
            Assert.Contains("Registration includes", Pantalla);
            Assert.Equal("en", Settings.SettingsLanguage);
            Tocar("Menu.png");
            // The first row of the menu is its section header, now in English.
            Assert.Contains("[1] Information\n", Pantalla);
            Assert.Contains("Home.png | Home", Pantalla);
            Assert.Contains("Sedes.png | Venues", Pantalla);
            Assert.Contains("Statistics", Pantalla);

            // A second start takes its language from the stored setting, so no Spanish text is
            // left.
            Iniciar();
            Assert.Contains("Invitation", Pantalla);
            Assert.DoesNotContain("Invitación", Pantalla);
        }

        [Fact]
        public void Resources_FallBackToEnglishThenToTheKey()
        {
            // Setting the culture through CrossMultilingual also sets the UI culture that the
            // lookups use.
            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("es");
            Assert.Equal("Inscripción", ResourceHelper.GetResource("Inscripcion"));
            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("fr");
            Assert.Equal("Registration", ResourceHelper.GetResource("Inscripcion"));
            // A key with no text in any language comes back unchanged.
            Assert.Equal("ClaveQueNoExiste", ResourceHelper.GetResource("ClaveQueNoExiste"));
            Assert.Equal("<Resource Not found>", ResourceHelper.GetResource(null));
        }
    }
}

/*
 * Translates a resource key into text in the user's current culture, for code that builds strings
 * outside XAML. One lazily created ResourceManager, loaded from the assembly holding
 * TranslateExtension, serves every call.
 */
using OBVATO.CyvaLia.Mobile.Resources;
using Plugin.Multilingual;
using System;
using System.Reflection;
using System.Resources;

namespace OBVATO.CyvaLia.Mobile.Helpers
{
    public static class ResourceHelper
    {
        private const string ResourceId = "OBVATO.CyvaLia.Mobile.Resources.AppResources";

        static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(() =>
        {
            return new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        });

        public static string GetResource(string key)
        {
            if (key == null)
                return "<Resource Not found>";

            var culture = CrossMultilingual.Current.CurrentCultureInfo;
            var translation = resmgr.Value.GetString(key, culture);

            // When no resource matches, even after culture fallback, the key itself is returned
            // instead of null.
            if (translation == null)
            {
                translation = key;
            }
            return translation;
        }
    }
}

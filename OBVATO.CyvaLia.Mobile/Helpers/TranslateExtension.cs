/*
 * Markup extension that lets XAML replace its Text key with the matching AppResources string in
 * the user's current culture. It builds its own lazily created ResourceManager over the same
 * resources as ResourceHelper.
 */
using System;
using System.Reflection;
using System.Resources;
using OBVATO.CyvaLia.Mobile.Resources;
using Plugin.Multilingual;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace OBVATO.CyvaLia.Mobile.Helpers
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private const string ResourceId = "OBVATO.CyvaLia.Mobile.Resources.AppResources";

        static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(() =>
        {
            return new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        });

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            var culture = CrossMultilingual.Current.CurrentCultureInfo;
            // Turns a literal backslash-n in the resource into a line break; the null-conditional
            // leaves a missing entry null so the key is used below.
            var translation = resmgr.Value.GetString(Text, culture)?.Replace("\\n", Environment.NewLine);

            if (translation == null)
            {
                translation = Text;
            }

            return translation;
        }
    }
}

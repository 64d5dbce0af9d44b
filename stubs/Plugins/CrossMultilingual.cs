// Stand-in for Plugin.Multilingual (CrossMultilingual.Current), which NuGet does not serve: the
// culture the app's texts are looked up in; setting it sets the UI culture.
using System.Globalization;

namespace Plugin.Multilingual
{
    public interface IMultilingual
    {
        CultureInfo CurrentCultureInfo { get; set; }
    }

    public static class CrossMultilingual
    {
        public static IMultilingual Current { get; } = new Multilingual();
    }

    internal class Multilingual : IMultilingual
    {
        private CultureInfo vgo_cultura = CultureInfo.CurrentUICulture;

        public CultureInfo CurrentCultureInfo
        {
            get => vgo_cultura;
            set
            {
                vgo_cultura = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                CultureInfo.CurrentUICulture = value;
            }
        }
    }
}

using IvmeOlcer.Localization;
using System.Globalization;
using Xamarin.Forms;

[assembly: Dependency(typeof(IvmeOlcer.Droid.Helpers.Localize))]
namespace IvmeOlcer.Droid.Helpers
{
    /// <summary>
    /// The phone's language setting as a .NET culture.
    /// </summary>
    public class Localize : ILocalize
    {
        public void SetLocale()
        {
            var ci = GetCurrentCultureInfo();
            CultureInfo.CurrentCulture = ci;
            CultureInfo.CurrentUICulture = ci;
        }

        public CultureInfo GetCurrentCultureInfo()
        {
            // Java writes tr_TR where .NET writes tr-TR.
            return new CultureInfo(Java.Util.Locale.Default.ToString().Replace("_", "-"));
        }
    }
}

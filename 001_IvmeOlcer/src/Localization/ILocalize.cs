/*
 * SetLocale and GetCurrentCultureInfo; TranslateExtension calls the latter to pick the resource
 * culture.
 */
using System.Globalization;

namespace IvmeOlcer.Localization
{
    public interface ILocalize
    {
        void SetLocale();
        CultureInfo GetCurrentCultureInfo();
    }
}

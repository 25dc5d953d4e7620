/*
 * A XAML markup extension that turns its Text key into a string from the AppResources resource
 * set. The constructor asks the platform ILocalize service for the culture, but only on iOS and
 * Android; elsewhere ci stays null and ResourceManager falls back to the current UI culture. Each
 * ProvideValue call builds a fresh ResourceManager and looks up the key.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Localization
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        CultureInfo ci;
        const string ResourceID = "IvmeOlcer.Resx.AppResources";

        public string Text { get; set; }

        public TranslateExtension()
        {
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
                ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null key gives an empty string instead of a lookup.
            if (Text == null)
                return "";

            var translation = new ResourceManager(ResourceID, typeof(TranslateExtension).GetTypeInfo().Assembly)
                .GetString(Text, ci);

            // A key missing from the resources falls back to the key text itself.
            if (translation == null)
            {
                translation = Text; // returns the key, which GETS DISPLAYED TO THE USER
            }
            return translation;
        }
    }
}

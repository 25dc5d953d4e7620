/*
 * Sets up the app on construction: it stores a zero-valued step entry stamped with the current
 * time in local SQLite, registers the chart license, loads the XAML, applies the device culture on
 * Android and iOS, shows the main page and starts push notifications. When the app starts, it
 * stops the shared geolocator from listening.
 */
using Com.OneSignal;
using IvmeOlcer.Helpers;
using IvmeOlcer.Localization;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Resx;
using IvmeOlcer.Tedarikci;
using IvmeOlcer.Views;
using IvmeOlcer.Views.MasterPage;
using Plugin.Geolocator;
using Plugin.Share;
using Syncfusion.Licensing;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer
{
    public partial class App : Application
    {
        public static string DbName { get; set; } = "IvmeOlcer.db3";
        public static string ServiceAdress { get; set; } = "https://www.service.example/";
        public static string Bismillah = "Senin geçmiş gelecek bütün günahını Allah’ın bağışlaması, sana nimetini eksiksiz vermesi, seni dosdoğru yolda yürütmesi ve Allah’ın sana güçlü bir şekilde yardım etmesi için sana apaçık bir fetih ihsan ettik.İmanlarına iman katsınlar diye müminlerin kalplerine huzur ve güven aşılayan da O’dur.Göklerin ve yerin askerleri yalnız Allah’a aittir ve Allah her şeyi bilmekte, yerinde yapmaktadır.  Böyle yapmıştır ki, mümin erkekleri ve mümin kadınları, orada devamlı kalmak üzere, altından ırmaklar akan cennetlere koysun ve onların kötü fiillerinin üstünü örtsün.Bu Allah katında (onlar için) büyük bir kazançtır.";

        public App()
        {
            using SQLiteManager<AdimBilgi> adimData = new Helpers.SQLiteManager<AdimBilgi>();
            // Every time App is constructed, one more zeroed row is added; the using declaration
            // disposes the manager when the constructor ends.
            AdimBilgi adimBilgi = new AdimBilgi
            {
                ADIMSAYI = 0,
                Kalori = 0,
                Mesafe = 0,
                TarihSaat = DateTime.Now
            };
            adimData.Insert(adimBilgi);
            // Syncfusion expects its license to be registered before any of its controls are
            // created, so this comes before InitializeComponent and the pages.
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            InitializeComponent();
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                // The locale is set first so the culture read on the next line reflects it.
                // Setting AppResources.Culture before AnaSayfa is built makes that page's strings
                // use it.
                DependencyService.Get<ILocalize>().SetLocale();
                AppResources.Culture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            }
            MainPage = new AnaSayfa();
            OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID")
              .EndInit();
        }

        protected override void OnStart()
        {
            // The returned task is not awaited, so startup does not wait for listening to stop.
            CrossGeolocator.Current.StopListeningAsync();
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}

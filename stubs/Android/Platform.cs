// Stand-in for Xamarin.Forms' Android platform layer (Forms.Init, FormsAppCompatActivity), for
// Xamarin.Essentials' Platform, Plugin.CurrentActivity and Plugin.LocalNotifications. Forms itself
// is the real package: this only gives it a platform, a main thread and a screen for its alerts.
using Android.App;
using Android.Content;
using Android.OS;
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using YerTutucu;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static readonly object alarmAbonesi = new object();
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SistemKaynaklari>();
            // Alerts are shown on the phone's screen and answered with their first button.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(alarmAbonesi, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(alarmAbonesi, Page.AlertSignalName, (sayfa, uyari) =>
            {
                Ortam.Yaz("[uyarı] " + uyari.Title + ": " + uyari.Message + " [" + (uyari.Accept ?? uyari.Cancel) + "]");
                uyari.SetResult(true);
            });
        }

        class SistemKaynaklari : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class AndroidDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// These sizes are the same on every run, where the Android platform reads them from
            /// the device's display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        /// <summary>The app's own storage (Forms keeps its image cache there), in the app's data folder.</summary>
        class UygulamaDeposu : IIsolatedStorageFile
        {
            static string Yol(string yol) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "depo", yol);
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Yol(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Yol(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Yol(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTime(Yol(path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Yol(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Yol(path), mode, access, share));
        }

        class AnaTicker : Ticker
        {
            Timer zamanlayici;
            protected override void EnableTimer() => zamanlayici = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() => zamanlayici?.Dispose();
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !global::Android.Sistem.AnaIs.AnaIpliktemi;
            /// <summary>
            /// Always Light, where on Android the theme follows the system's dark mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => global::Android.Sistem.AnaIs.Ekle(action);
            public Ticker CreateTicker() => new AnaTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            /// <summary>
            /// Ignores targetElementType and useOldSizes, which the Android platform takes into
            /// account, and gives Micro, Small and Default the same 14.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Large ? 22 : size == NamedSize.Medium ? 18 : 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
            public IIsolatedStorageFile GetUserStoreForApplication() => new UygulamaDeposu();
            /// <summary>
            /// Only writes the address, where on Android the address is opened in a browser.
            /// </summary>
            public void OpenUriAction(Uri uri) => Ortam.Yaz("[tarayıcı] " + uri);
            public void QuitApplication() { }
            /// <summary>
            /// Measures nothing and gives 0 by 0, where Android measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                var kuyruk = global::Android.Sistem.AnaIs;
                Timer zamanlayici = null;
                zamanlayici = new Timer(_ => kuyruk.Ekle(() => { if (!callback()) zamanlayici.Dispose(); }), null, interval, interval);
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application uygulama;
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            uygulama = application;
            Application.Current = application;
        }

        protected override void OnStart()
        {
            base.OnStart();
            uygulama?.SendStart();
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Both do nothing here, where the real Init keeps the activity for Essentials and
        /// OnRequestPermissionsResult completes pending permission requests.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }
}

namespace Plugin.CurrentActivity
{
    public class CurrentActivityImplementation
    {
        public Activity Activity { get; set; }
        public void Init(Activity activity, Bundle bundle) => Activity = activity;
    }

    public static class CrossCurrentActivity
    {
        public static CurrentActivityImplementation Current { get; } = new CurrentActivityImplementation();
    }
}

namespace Plugin.LocalNotifications
{
    public class LocalNotificationsImplementation
    {
        public static int NotificationIconId { get; set; }
        /// <summary>
        /// Writes the notification at once and ignores id and notifyTime, where the plugin
        /// schedules it for notifyTime.
        /// </summary>
        public void Show(string title, string body, int id, DateTime notifyTime) => Ortam.Yaz("[bildirim] " + title + ": " + body);
    }

    public static class CrossLocalNotifications
    {
        public static LocalNotificationsImplementation Current { get; } = new LocalNotificationsImplementation();
    }
}

// The phone stand-in: plays the device the app runs on. It launches MainActivity as Android does,
// points the app at the server stand-in, keeps the app's data and its own (Android id, address
// book, permission answers) in one folder, turns commands
// into touches, sensor events, alarms and jobs, and renders the current page as text. The tests
// drive the app through this class too.
using Android;
using Android.Hardware;
using IvmeOlcer;
using IvmeOlcer.Droid;
using Microsoft.AspNetCore.Builder;
using Plugin.Geolocator;
using Plugin.Permissions;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfGauge.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ProgressBar;
using Sunucu;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;

using System.Text;
using System.Text.Json;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using YerTutucu;

namespace Cihaz
{
    public class Telefon : IDisposable
    {
        readonly Action<string> yaz;
        readonly WebApplication sunucu;
        readonly SynchronizationContext oncekiBaglam = SynchronizationContext.Current;
        readonly string sunucuAdresi;
        List<Page> gorunenler = new List<Page>();
        List<Tuple<string[], Action>> dokunulabilir = new List<Tuple<string[], Action>>();

        /// <summary>Alerts, notifications, SMS, ads, analytics events and crashes, as they were shown.</summary>
        public List<string> Olaylar { get; } = new List<string>();
        public string VeriKlasoru { get; }
        public MainActivity Aktivite { get; private set; }

        /// <summary>
        /// A new phone with its data in veriKlasoru. Without a server address it starts the server
        /// stand-in on a free loopback port.
        /// </summary>
        public Telefon(string veriKlasoru, string sunucuAdresi = null, Action<string> yaz = null)
        {
            this.yaz = yaz;
            VeriKlasoru = Directory.CreateDirectory(veriKlasoru).FullName;
            if (sunucuAdresi == null)
            {
                sunucu = SunucuUygulamasi.Baslat("http://127.0.0.1:0");
                sunucuAdresi = sunucu.Adres();
            }
            this.sunucuAdresi = sunucuAdresi.TrimEnd('/') + "/";
            HttpIzleyici.Kur();

            Ortam.Yaz = satir => { lock (Olaylar) Olaylar.Add(satir); this.yaz?.Invoke(satir); };
            kayitDosyasi = Path.Combine(VeriKlasoru, "telefon.json");
            kayit = File.Exists(kayitDosyasi) ? JsonSerializer.Deserialize<Kayit>(File.ReadAllText(kayitDosyasi)) : new Kayit();
            Kaydet();
            Ortam.CihazId = kayit.CihazId;
            Ortam.Rehber = kayit.Rehber.Select(Kisi).ToList();
            Ortam.SiradakiFoto = null;
            Ortam.IzinVer = kayit.IzinVer;
            CrossPermissions.Current.Durumlar.Clear();
            Sistem.Sifirla();
            SynchronizationContext.SetSynchronizationContext(Sistem.AnaIs);
            // The app's data folder: LocalApplicationData is read from XDG_DATA_HOME here.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", VeriKlasoru);
            SurecSifirla();
            App.ServiceAdress = this.sunucuAdresi;
            Baglanti(true);
        }

        /// <summary>
        /// As a new process would have it: no subscribers, fresh DependencyService instances and the
        /// app's static fields as their initializers leave them.
        /// </summary>
        static void SurecSifirla()
        {
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Application.Current = null;
            foreach (var tur in new[] { typeof(App).Assembly, typeof(MainActivity).Assembly }.SelectMany(x => x.GetTypes()).Where(x => !x.ContainsGenericParameters))
            {
                foreach (var alan in tur.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(x => !x.IsLiteral && !x.IsInitOnly))
                    alan.SetValue(null, alan.FieldType.IsValueType ? Activator.CreateInstance(alan.FieldType) : null);
                if (tur.TypeInitializer != null)
                {
                    // Reflection runs a type initializer only once; a call from IL runs it again.
                    var calistir = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, tur.Module, true);
                    var il = calistir.GetILGenerator();
                    il.Emit(System.Reflection.Emit.OpCodes.Call, tur.TypeInitializer);
                    il.Emit(System.Reflection.Emit.OpCodes.Ret);
                    calistir.Invoke(null, null);
                }
            }
            var kaydet = typeof(DependencyService).GetMethods().First(x => x.Name == "Register" && x.GetGenericArguments().Length == 2);
            var uygulayan = typeof(DependencyAttribute).GetProperty("Implementor", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var bagimlilik in typeof(MainActivity).Assembly.GetCustomAttributes<DependencyAttribute>())
            {
                var tur = (Type)uygulayan.GetValue(bagimlilik);
                foreach (var arayuz in tur.GetInterfaces().Where(x => x.Assembly == typeof(App).Assembly))
                    kaydet.MakeGenericMethod(arayuz, tur).Invoke(null, null);
            }
        }

        /// <summary>What a phone keeps across starts: its Android id, its address book (name, number) and how it answers permission prompts.</summary>
        class Kayit
        {
            public string CihazId { get; set; } = Guid.NewGuid().ToString("N");
            public List<string[]> Rehber { get; set; } = new List<string[]>();
            public bool IzinVer { get; set; } = true;
        }

        readonly string kayitDosyasi;
        readonly Kayit kayit;

        void Kaydet() => File.WriteAllText(kayitDosyasi, JsonSerializer.Serialize(kayit));

        static Contact Kisi(string[] adVeNumara) => new Contact(adVeNumara[0], new ContactPhone(adVeNumara[1]));

        /// <summary>Launches the app as Android does and returns the first screen.</summary>
        public string Baslat()
        {
            Aktivite = new MainActivity();
            Aktivite.Baslat(null);
            Bekle();
            return Ekran();
        }

        /// <summary>
        /// The internet: the app's own checks fetch an outside host through the process's proxy,
        /// which is the server stand-in while online and nothing while offline.
        /// </summary>
        void Baglanti(bool acik)
        {
            Ortam.Cevrimici = acik;
            HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy(acik ? sunucuAdresi : "http://127.0.0.1:9/", true);
        }

        /// <summary>Runs one command as a user or the world would, waits until the app is quiet, returns the screen.</summary>
        public string Komut(string satir)
        {
            var parca = satir.Trim().Split(' ', 2);
            var arg = parca.Length > 1 ? parca[1].Trim() : "";
            try
            {
                Calistir(parca[0], arg);
            }
            catch (Exception ex)
            {
                // Any exception, from a bad command or from the app's own handlers, is only
                // written as an event and the phone goes on, where on Android an uncaught
                // exception in the app ends its process.
                Ortam.Yaz("[telefon] " + ex.Message);
            }
            Bekle();
            return Ekran();
        }

        void Calistir(string komut, string arg)
        {
            switch (komut)
            {
                case "show": break;
                case "tap": Dokun(arg); break;
                case "type": Bul<InputView>(arg.Split(' ')[0]).Text = arg.Contains(' ') ? arg.Substring(arg.IndexOf(' ') + 1) : ""; break;
                case "pick": Bul<Picker>(arg.Split(' ')[0]).SelectedIndex = int.Parse(arg.Split(' ')[1]); break;
                case "back":
                    if (!Application.Current.MainPage.SendBackButtonPressed())
                        Ortam.Yaz("[telefon] uygulama arka planda");
                    break;
                case "menu": ((MasterDetailPage)Application.Current.MainPage).IsPresented = true; break;
                case "steps":
                    var tur = Sistem.Ozellikler.Contains(Android.Content.PM.PackageManager.FeatureSensorStepDetector) ? SensorType.StepDetector : SensorType.StepCounter;
                    // The detector fires 1 for each step; the counter reports the steps since the phone started.
                    for (int i = 0; i < int.Parse(arg); i++)
                        Sistem.SensorOlayi(tur, tur == SensorType.StepCounter ? ++Sistem.AdimSayaci : 1);
                    break;
                case "speed": CrossGeolocator.Current.KonumBildir(double.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "activity": Sistem.AktiviteBildir(Aktiviteler[arg]); break;
                // Fires every set alarm now, whatever trigger time it was given, where Android
                // fires an alarm only when its time comes.
                case "alarm": Sistem.AlarmlariCal(); break;
                // Runs every scheduled job now, on a new JobService instance, whatever its
                // constraints, where Android's JobScheduler waits until they are met.
                case "job": Sistem.IsleriCalistir(); break;
                case "contact":
                    var bosluk = arg.LastIndexOf(' ');
                    var adVeNumara = new[] { arg.Substring(0, bosluk), arg.Substring(bosluk + 1) };
                    Ortam.Rehber.Add(Kisi(adVeNumara));
                    kayit.Rehber.Add(adVeNumara);
                    Kaydet();
                    break;
                case "pull":
                    var liste = Bul<ListView>(arg);
                    if (liste.IsPullToRefreshEnabled)
                        liste.BeginRefresh();
                    break;
                case "deny":
                case "allow":
                    Ortam.IzinVer = kayit.IzinVer = komut == "allow";
                    Kaydet();
                    break;
                case "kill":
                    // Android stops the app's background services; the activity stays.
                    foreach (var servis in Sistem.Calisanlar.ToList())
                    {
                        Aktivite.StopService(new Android.Content.Intent(Aktivite, servis.GetType()));
                        Ortam.Yaz("[telefon] durduruldu: " + servis.GetType().Name);
                    }
                    break;
                case "photo": Ortam.SiradakiFoto = Path.GetFullPath(arg); break;
                case "offline": Baglanti(false); break;
                case "online": Baglanti(true); break;
                default: Ortam.Yaz("[telefon] bilinmeyen komut: " + komut); break;
            }
        }

        static readonly Dictionary<string, int> Aktiviteler = new Dictionary<string, int>
        {
            ["vehicle"] = 0, ["bicycle"] = 1, ["still"] = 3, ["unknown"] = 4, ["tilting"] = 5, ["walking"] = 7, ["running"] = 8
        };

        /// <summary>Runs the main thread until nothing waits on it or on the thread pool and no request is under way.</summary>
        public void Bekle()
        {
            var son = DateTime.Now.AddSeconds(20);
            for (int sakin = 0; sakin < 5 && DateTime.Now < son; Thread.Sleep(20))
            {
                Sistem.AnaIs.Isle();
                Gorunurluk();
                sakin = Sistem.AnaIs.Bos && HttpIzleyici.Suren == 0 && ThreadPool.PendingWorkItemCount == 0 ? sakin + 1 : 0;
            }
        }

        /// <summary>The pages on screen, outermost first: the menu or the detail, then the top of each navigation stack and each tab page's current page.</summary>
        public List<Page> Zincir()
        {
            var zincir = new List<Page>();
            for (var sayfa = Application.Current?.MainPage; sayfa != null;)
            {
                zincir.Add(sayfa);
                sayfa = sayfa is MasterDetailPage md ? (md.IsPresented ? md.Master : md.Detail)
                    : sayfa is NavigationPage np ? np.Navigation.NavigationStack.LastOrDefault()
                    : sayfa is TabbedPage tp ? tp.CurrentPage
                    : null;
            }
            return zincir;
        }

        /// <summary>Pages that come on screen appear (and can show alerts), pages that leave it disappear.</summary>
        void Gorunurluk()
        {
            var simdi = Zincir();
            foreach (var sayfa in gorunenler.Except(simdi))
                sayfa.SendDisappearing();
            foreach (var sayfa in simdi.Except(gorunenler))
            {
                ((IVisualElementController)sayfa).IsPlatformEnabled = true;
                sayfa.SendAppearing();
            }
            gorunenler = simdi;
        }

        /// <summary>The element with this x:Name on the pages on screen.</summary>
        public T Bul<T>(string ad) where T : class
        {
            return Zincir().Select(x => x.FindByName<object>(ad) as T).LastOrDefault(x => x != null)
                ?? throw new ArgumentException("Ekranda yok: " + ad);
        }

        void Dokun(string hedef)
        {
            Ekran();
            var bulunan = dokunulabilir.FirstOrDefault(x => x.Item1.Any(y => string.Equals(y, hedef, StringComparison.CurrentCultureIgnoreCase)))
                ?? dokunulabilir.FirstOrDefault(x => x.Item1.Any(y => y != null && y.IndexOf(hedef, StringComparison.CurrentCultureIgnoreCase) >= 0));
            if (bulunan == null)
                Ortam.Yaz("[telefon] dokunulacak bir şey yok: " + hedef);
            else
                bulunan.Item2();
        }

        /// <summary>The screen as text: titles, tabs and toolbar, then what the current page shows.</summary>
        public string Ekran()
        {
            var metin = new StringBuilder();
            dokunulabilir = new List<Tuple<string[], Action>>();
            var zincir = Zincir();
            if (zincir.Count == 0)
                return "(ekran boş)";
            var adlar = new Dictionary<object, string>();
            foreach (var sayfa in zincir)
                if (NameScope.GetNameScope(sayfa) is NameScope kapsam)
                    foreach (var ad in (Dictionary<string, object>)typeof(NameScope).GetField("_names", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kapsam))
                        adlar[ad.Value] = ad.Key;
            metin.AppendLine("=== " + string.Join(" > ", zincir.Select(x => x.Title).Where(x => !string.IsNullOrEmpty(x))) + " ===");
            foreach (var tab in zincir.OfType<TabbedPage>())
            {
                metin.AppendLine("Sekmeler: " + string.Join(" | ", tab.Children.Select(x => x == tab.CurrentPage ? "[" + x.Title + "]" : x.Title)));
                foreach (var cocuk in tab.Children)
                    Ekle(() => tab.CurrentPage = cocuk, cocuk.Title);
            }
            var araclar = zincir.SelectMany(x => x.ToolbarItems).ToList();
            if (araclar.Count > 0)
                metin.AppendLine("Araçlar: " + string.Join(" | ", araclar.Select(x => "[" + x.Text + "]")));
            foreach (var arac in araclar)
                Ekle(((IMenuItemController)arac).Activate, arac.Text);
            if (zincir.Last() is ContentPage icerik)
                Yaz(icerik.Content, metin, adlar, "");
            return metin.ToString().TrimEnd();
        }

        void Ekle(Action eylem, params string[] anahtarlar) => dokunulabilir.Add(Tuple.Create(anahtarlar, eylem));

        void Yaz(Element oge, StringBuilder metin, Dictionary<object, string> adlar, string girinti)
        {
            if (oge == null || (oge is VisualElement gorsel && !gorsel.IsVisible))
                return;
            adlar.TryGetValue(oge, out var ad);
            var adli = ad == null ? "" : "(" + ad + ") ";
            void Satir(string s) => metin.AppendLine(girinti + s);
            if (oge is View gorunum)
                foreach (var dokunma in gorunum.GestureRecognizers.OfType<TapGestureRecognizer>())
                    Ekle(() => dokunma.SendTapped(gorunum), ad);
            switch (oge)
            {
                case Label etiket:
                    if (!string.IsNullOrEmpty(etiket.Text))
                        Satir(etiket.Text);
                    return;
                case Button dugme:
                    Satir("[" + dugme.Text + "]" + (dugme.IsEnabled ? "" : " (kapalı)"));
                    Ekle(() => { if (dugme.IsEnabled) ((IButtonController)dugme).SendClicked(); }, dugme.Text, ad);
                    return;
                case Entry giris:
                    Satir(adli + giris.Placeholder + ": " + giris.Text);
                    return;
                case SearchBar arama:
                    Satir(adli + arama.Placeholder + ": " + arama.Text);
                    return;
                case Picker secici:
                    Satir(adli + secici.Title + ": " + (secici.SelectedIndex >= 0 ? secici.Items[secici.SelectedIndex] : "") + " (" + secici.Items.Count + " seçenek)");
                    return;
                case Image resim:
                    Satir(adli + "[resim: " + (resim.Source is FileImageSource dosya ? dosya.File : resim.Source is UriImageSource uri ? uri.Uri.ToString() : resim.Source == null ? "" : "fotoğraf") + "]");
                    return;
                case SfCircularProgressBar halka:
                    Satir(adli + "halka " + halka.Progress + " (" + halka.Minimum + "-" + halka.Maximum + ")");
                    Yaz(halka.Content, metin, adlar, girinti + "  ");
                    return;
                case SfCircularGauge gosterge:
                    Satir(adli + "gösterge " + string.Join(", ", gosterge.Scales.SelectMany(x => x.Pointers).Select(x => x.Value)));
                    return;
                case SfChart grafik:
                    foreach (var seri in grafik.Series)
                        Satir(adli + "grafik: " + string.Join("; ", seri.Noktalar().Select(x => (x.Key is DateTime gun ? gun.ToString("dd.MM") : x.Key) + "=" + x.Value)));
                    return;
                case SfRadioButton radyo:
                    Satir((radyo.IsChecked ? "(•) " : "( ) ") + radyo.Text);
                    Ekle(() => { if (radyo.IsEnabled && ((VisualElement)radyo.Parent).IsEnabled) radyo.IsChecked = true; }, radyo.Text, ad);
                    return;
                case ListView liste:
                    var gruplar = liste.IsGroupingEnabled ? (liste.ItemsSource ?? new object[0]).Cast<object>().ToList() : new List<object> { liste.ItemsSource ?? new object[0] };
                    foreach (var grup in gruplar)
                    {
                        if (liste.IsGroupingEnabled)
                            Satir("— " + grup.GetType().GetProperty("Key")?.GetValue(grup) + " —");
                        foreach (var oge2 in ((System.Collections.IEnumerable)grup).Cast<object>().ToList())
                        {
                            var hucre = (ViewCell)liste.ItemTemplate.CreateContent();
                            hucre.BindingContext = oge2;
                            var satir = new StringBuilder();
                            Yaz(hucre.View, satir, new Dictionary<object, string>(), "");
                            var yazilar = satir.ToString().Split('\n').Select(x => x.Trim()).Where(x => x.Length > 0 && !x.StartsWith("[resim")).ToArray();
                            Satir("• " + string.Join(" | ", yazilar));
                            Ekle(() => liste.SelectedItem = oge2, yazilar);
                        }
                    }
                    return;
            }
            foreach (var cocuk in ((IElementController)oge).LogicalChildren)
                Yaz(cocuk, metin, adlar, girinti);
        }

        public void Dispose()
        {
            Baglanti(true);
            SynchronizationContext.SetSynchronizationContext(oncekiBaglam);
            sunucu?.StopAsync().Wait();
        }

        /// <summary>Counts the HTTP requests under way, so that waiting for a quiet app includes them.</summary>
        sealed class HttpIzleyici : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            static int suren;
            static bool kuruldu;
            public static int Suren => suren;

            public static void Kur()
            {
                if (kuruldu)
                    return;
                kuruldu = true;
                DiagnosticListener.AllListeners.Subscribe(new HttpIzleyici());
            }

            public void OnNext(DiagnosticListener dinleyici)
            {
                if (dinleyici.Name == "HttpHandlerDiagnosticListener")
                    dinleyici.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> olay)
            {
                if (olay.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref suren);
                else if (olay.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref suren);
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }
}

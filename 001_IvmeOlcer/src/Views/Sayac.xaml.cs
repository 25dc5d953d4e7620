/*
 * A Xamarin.Forms page that shows step counts as progress bars: a day total and a resettable
 * session count, each with derived calories and kilometres, plus an elapsed timer, an activity
 * status and a GPS speed gauge. The constructor reads the goal from the stored user record and
 * seeds the day total from the step counter service. If the service reports zero, it uses today's
 * saved step rows instead. Each "adimSayi" message updates the day bars and advances the session
 * counter kept in sayi, which BtnSifirla_Clicked clears. GetHiz handles location permission and
 * wires speed into the gauge.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Models.LocalModels;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Diagnostics;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sayac : ContentPage
    {
        double kalori;
        double km;
        /// <summary>
        /// Session step count, seeded from the service's SonAktivite when the field is initialised,
        /// before the constructor body runs.
        /// </summary>
        int sayi = DependencyService.Get<IStepCounter>().SonAktivite;
        /// <summary>
        /// Default goal, kept when no stored goal is found.
        /// </summary>
        int hedef = 10000;
        Stopwatch stopWatch = new Stopwatch();
        IFirebaseAnalytics eventTracker;
        public Sayac()
        {
            InitializeComponent();
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
            Title = Resx.AppResources.AdimlarSayfaBaslik;
            DependencyService.Get<IStepCounter>().InitSensorService();
            var kullanicilar = new SQLiteManager<KullaniciBilgi>();
            var adimlar = new SQLiteManager<AdimBilgi>();
            // The stored HEDEF replaces the default only when it is present and nonzero, which
            // also keeps the later deg % hedef test from dividing by zero.
            var kullanici = kullanicilar.GetSart(x => x.ID != 0);
            if (kullanici != null && kullanici.HEDEF != null && kullanici.HEDEF != 0)
                hedef = (int)kullanici.HEDEF;
            int deger = 0;
            // A zero from the service falls back to the sum of ADIMSAYI over rows dated today.
            if (DependencyService.Get<IStepCounter>().Steps == 0)
                deger = adimlar.GetAll().Where(x => x.TarihSaat.Date == DateTime.Now.Date).Sum(x => x.ADIMSAYI);
            else
                deger = DependencyService.Get<IStepCounter>().Steps;
            prgSayacToplam.Progress = deger;
            // Each step counts as 0.000762 km and 0.04 kcal, so 10000 steps give 7.62 km and 400
            // kcal.
            prgKmToplamSayac.Progress = Math.Round(deger * 0.000762, 2);
            prgKaloriToplamSayac.Progress = deger * 0.04;
            prgSayac.Progress = sayi;
            if (kullanici != null && kullanici.HEDEF != null && kullanici.HEDEF != 0)
                prgKaloriToplamSayac.Maximum = Convert.ToInt32(kullanici.HEDEF * 0.04);
            else
                prgKaloriToplamSayac.Maximum = 2500;
            gosterge.Value = 0;
            MessagingCenter.Unsubscribe<object, string>(this, "adimSayi");
            MessagingCenter.Subscribe<object, string>(this, "adimSayi", (sender, value) =>
            {
                // The message carries the day total as a string, parsed here as a double.
                double deg = Convert.ToDouble(value);
                prgSayacToplam.Progress = deg;
                prgKaloriToplamSayac.Progress = (int)(deg * 0.04);
                prgKmToplamSayac.Progress = Math.Round(deg * 0.000762, 2);
                // When the day total lands on an exact multiple of the goal, the bar is rebased to
                // the next goal span. With goal 10000 at 20000 it runs from 20000 to 30000, split
                // into four colour ranges of 2500 each (integer division).
                if (deg != 0 && deg % hedef == 0)
                {
                    prgSayacToplam.Minimum = deg;
                    prgSayacToplam.Maximum = deg + hedef;
                    prgSayacToplam.EasingEffect = Syncfusion.XForms.ProgressBar.EasingEffects.Cubic;
                    Random rnd = new Random();
                    // Next(0, 255) excludes its upper bound, so each channel is 0 to 254.
                    renkToplamBir.Color = Color.FromRgb(rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255));
                    renkToplamBir.Start = deg;
                    renkToplamBir.End = deg + hedef / 4;
                    renkToplamIki.Color = Color.FromRgb(rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255));
                    renkToplamIki.Start = deg + hedef / 4;
                    renkToplamIki.End = deg + hedef / 2;
                    renkToplamUc.Color = Color.FromRgb(rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255));
                    renkToplamUc.Start = deg + hedef / 2;
                    renkToplamUc.End = deg + (hedef * 3) / 4;
                    renkToplamDort.Color = Color.FromRgb(rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255));
                    renkToplamDort.Start = deg + (hedef * 3) / 4;
                    renkToplamDort.End = deg + hedef;
                }
                // The same rebasing applies to the session bar in 500-step spans with 125-step
                // colour ranges, for example 1000 to 1500. It is tested on sayi before this
                // message's increment.
                if (sayi != 0 && sayi % 500 == 0)
                {
                    prgSayac.Minimum = sayi;
                    prgSayac.Maximum = sayi + 500;
                    prgSayac.EasingEffect = Syncfusion.XForms.ProgressBar.EasingEffects.Cubic;
                    Random rnd = new Random();
                    renkBir.Color = Color.FromRgb(rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255));
                    renkBir.Start = sayi;
                    renkBir.End = sayi + 125;
                    renkIki.Color = Color.FromRgb(rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255));
                    renkIki.Start = sayi + 125;
                    renkIki.End = sayi + 250;
                    renkUc.Color = Color.FromRgb(rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255));
                    renkUc.Start = sayi + 250;
                    renkUc.End = sayi + 375;
                    renkDort.Color = Color.FromRgb(rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255));
                    renkDort.Start = sayi + 375;
                    renkDort.End = sayi + 500;
                }
                // Post-increment: the bar shows the count before this message, while calories and
                // km below use the incremented count. Each message adds one session step, whatever
                // value it carries.
                prgSayac.Progress = sayi++;
                kalori = sayi * 0.04;
                prgKaloriSayac.Progress = (int)kalori;
                km = sayi * 0.000762;
                prgKmSayac.Progress = Math.Round(km, 2);
            });
            // Returning true keeps the one-second timer repeating. Start has no effect on a
            // running Stopwatch, so the first tick starts it, and after a reset the next tick
            // restarts it from zero.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                stopWatch.Start();
                // For example, 3725000 ms is 3725 s, shown as 1 : 2 : 5.
                int secondsGap = (int)stopWatch.ElapsedMilliseconds / 1000 % 60;
                int minuteGap = (int)stopWatch.ElapsedMilliseconds / 1000 / 60 % 60;
                int hourGap = (int)stopWatch.ElapsedMilliseconds / 1000 / 3600;
                lblTimer.Text = hourGap + " : " + minuteGap + " : " + secondsGap;
                return true;
            });
            MessagingCenter.Subscribe<object, string>(this, "aktiviteDurum", (sender, value) =>
            {
                // The message value is an image file name used directly as the icon source. Any
                // name not listed below gets the unknown status text.
                imgDurum.Source = value;
                if (value == "duruyor.png")
                    lblDurum.Text = Resx.AppResources.DurumDuruyorText;
                else if (value == "arabada.png")
                    lblDurum.Text = Resx.AppResources.DurumArabadaText;
                else if (value == "bisiklet.png")
                    lblDurum.Text = Resx.AppResources.DurumBisikletText;
                else if (value == "elinde.png")
                    lblDurum.Text = Resx.AppResources.DurumElindeText;
                else if (value == "kos.png")
                    lblDurum.Text = Resx.AppResources.DurumKosuyorText;
                else if (value == "yuruyor.png")
                    lblDurum.Text = Resx.AppResources.DurumYuruyorText;
                else
                    lblDurum.Text = Resx.AppResources.DurumBilinmiyorText;
            });
            GetHiz();
        }

        ~Sayac()
        {
            // The stop call is not awaited from the finalizer.
            CrossGeolocator.Current.StopListeningAsync();
        }

        public async void GetHiz()
        {
            // The status is checked, requested if not granted, then checked again. Only a grant
            // after that second check starts location listening.
            var locationPermissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
            if (locationPermissionStatus != PermissionStatus.Granted)
                await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);

            locationPermissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
            if (locationPermissionStatus == PermissionStatus.Granted)
            {
                var locator = CrossGeolocator.Current;
                // Updates are requested at most every 500 ms and 10 m. The one-off position fetch,
                // with a one-minute timeout, is awaited but its result is discarded.
                await locator.StartListeningAsync(TimeSpan.FromMilliseconds(500), 10);
                locator.DesiredAccuracy = 50;
                await locator.GetPositionAsync(TimeSpan.FromMinutes(1), null, false);
                if (locator.IsGeolocationEnabled && locator.IsGeolocationAvailable)
                {
                    // The speed handler is attached only when geolocation is both enabled and
                    // available.
                    locator.PositionChanged += Locator_PositionChanged;
                }
                gosterge.Value = 0;
            }
        }

        private void Locator_PositionChanged(object sender, PositionEventArgs e)
        {
            // Speed is in metres per second; times 3.6 gives km/h, so 5 m/s shows 18.
            gosterge.Value = e.Position.Speed * 3.6;
        }

        private void BtnSifirla_Clicked(object sender, EventArgs e)
        {
            // Only session state is cleared: the stopwatch, the service's SonAktivite, sayi and
            // the session bars. The day total bars and their colour ranges stay as they are.
            stopWatch.Reset();
            DependencyService.Get<IStepCounter>().SonAktivite = 0;
            prgSayac.Minimum = 0;
            prgSayac.Maximum = 500;
            sayi = 0;
            prgSayac.Progress = 0;
            kalori = 0;
            prgKaloriSayac.Progress = 0;
            km = 0;
            prgKmSayac.Progress = 0;
            eventTracker.SendEvent("SifirlaSayac", "Sayac", "Sifirlandi");
        }
    }
}

/*
 * Feeds step, speed, activity and raw accelerometer input to the app through a Telefon from Ortak,
 * then checks the rings, labels, gauge, MessagingCenter messages and SQLite rows that result. Each
 * test opens its own phone with a fresh data folder, except the first, which hands one folder on
 * to two later phones to check that saved rows carry the day total across restarts.
 */
using Android;
using Android.Content.PM;
using Android.Hardware;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Resx;
using Syncfusion.SfGauge.XForms;
using Syncfusion.XForms.ProgressBar;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xunit;

namespace IvmeOlcer.Tests
{
    public class SayacTests
    {
        [Fact]
        public void AdimSensoru_GunToplaminiGonderirVeHerYuzAdimdaSonSatiraYazar()
        {
            string klasor;
            using (var telefon = Ortak.Telefon())
            {
                var mesajlar = new List<string>();
                // Each step sends one adimSayi message carrying the running day total as text, so
                // 150 steps give 150 messages and the last one is "150".
                MessagingCenter.Subscribe<object, string>(this, "adimSayi", (s, deger) => mesajlar.Add(deger));
                telefon.Komut("steps 150");
                Assert.Equal(150, mesajlar.Count);
                Assert.Equal("150", mesajlar.Last());
                // The newest row is written at each hundredth step, so after 150 steps it holds
                // 100 and the other 50 are not in it yet; the test expects 4 calories for those
                // 100.
                var son = Ortak.Satirlar<AdimBilgi>().OrderBy(x => x.ID).Last();
                Assert.Equal(100, son.ADIMSAYI);
                Assert.Equal(4, son.Kalori.Value, 3);
                klasor = telefon.VeriKlasoru;
            }
            // After a restart the day total goes on from today's saved rows.
            using (var telefon = Ortak.Telefon(klasor: klasor))
            {
                // The reopened phone starts its total at the 100 saved steps, not at 150, because
                // only the row contents outlive the phone; 100 more steps bring it to 200.
                Assert.Equal(100, telefon.Bul<SfCircularProgressBar>("prgSayacToplam").Progress);
                telefon.Komut("steps 100");
                Assert.Equal(200, telefon.Bul<SfCircularProgressBar>("prgSayacToplam").Progress);
            }
            // Started by the system alone, on a phone with a step counter only, the service goes on
            // from the newest row and counts each step once.
            using (var telefon = new Cihaz.Telefon(klasor, App.ServiceAdress))
            {
                Sistem.Ozellikler.Remove(PackageManager.FeatureSensorStepDetector);
                Android.App.Application.Context.StartForegroundService(new Android.Content.Intent(Android.App.Application.Context, typeof(Droid.ArkaPlanServisler.AdimSayServis)));
                telefon.Bekle();
                telefon.Komut("steps 100");
                // 200 and not 300: the newest row left by the earlier phones held 100, and the 100
                // new steps were added to it once.
                Assert.Equal(200, Ortak.Satirlar<AdimBilgi>().OrderBy(x => x.ID).Last().ADIMSAYI);
            }
        }

        [Fact]
        public void SayacEkrani_HalkalarSifirlaDurumHizVeSure()
        {
            using (var telefon = Ortak.Telefon())
            {
                telefon.Komut("steps 120");
                Assert.Equal(120, telefon.Bul<SfCircularProgressBar>("prgSayacToplam").Progress);
                Assert.Equal(4, telefon.Bul<SfCircularProgressBar>("prgKaloriToplamSayac").Progress);
                Assert.Equal(0.09, telefon.Bul<SfCircularProgressBar>("prgKmToplamSayac").Progress);
                Assert.Equal(119, telefon.Bul<SfCircularProgressBar>("prgSayac").Progress);

                // Sifirla resets the session ring only: 5 more steps move it to 4 while the day
                // total goes on from 120 to 125, and the reset is sent as an analytics event.
                telefon.Komut("tap Sıfırla");
                telefon.Komut("steps 5");
                Assert.Equal(4, telefon.Bul<SfCircularProgressBar>("prgSayac").Progress);
                Assert.Equal(125, telefon.Bul<SfCircularProgressBar>("prgSayacToplam").Progress);
                Assert.Contains("[analitik] SifirlaSayac {Sayac=Sifirlandi}", telefon.Olaylar);

                telefon.Komut("speed 5");
                Assert.Equal(18, telefon.Bul<NeedlePointer>("gosterge").Value);

                // A pause of just over a second lets the timer move on; show refreshes the screen,
                // and the label's first two fields are still zero.
                Thread.Sleep(1100);
                telefon.Komut("show");
                Assert.StartsWith("0 : 0 : ", telefon.Bul<Label>("lblTimer").Text);
            }
        }

        [Fact]
        public void Halkalar_OturumBesYuzdeVeGunHedefindeYenidenBaslar()
        {
            using (var telefon = Ortak.Telefon())
            {
                // With 501 steps the session has passed its first 500, so its ring now spans 500
                // to 1000.
                telefon.Komut("steps 501");
                Assert.Equal(500, telefon.Bul<SfCircularProgressBar>("prgSayac").Minimum);
                Assert.Equal(1000, telefon.Bul<SfCircularProgressBar>("prgSayac").Maximum);

                using (var manager = new Helpers.SQLiteManager<KullaniciBilgi>())
                    manager.Insert(new KullaniciBilgi { HEDEF = 600 });
                telefon.Komut("menu");
                telefon.Komut("tap Adımlar");
                telefon.Komut("steps 99");
                // The goal of 600 and 600 steps in all (501 + 99) restart the day ring at 600 with
                // a top of 1200, and the calorie ring's maximum becomes 24.
                var toplam = telefon.Bul<SfCircularProgressBar>("prgSayacToplam");
                Assert.Equal(600, toplam.Minimum);
                Assert.Equal(1200, toplam.Maximum);
                Assert.Equal(24, telefon.Bul<SfCircularProgressBar>("prgKaloriToplamSayac").Maximum);
            }
        }

        [Fact]
        public void AktiviteTanima_SayacDurumunuVeAdimSaymayiBelirler()
        {
            using (var telefon = Ortak.Telefon())
            {
                var sayilsinMi = new List<bool>();
                // The aktivite message says whether steps are counted: true for running, then
                // false in a vehicle and false when the activity is unknown.
                MessagingCenter.Subscribe<object, bool>(this, "aktivite", (s, deger) => sayilsinMi.Add(deger));
                telefon.Komut("activity running");
                Assert.Equal(AppResources.DurumKosuyorText, telefon.Bul<Label>("lblDurum").Text);
                Assert.Equal("kos.png", ((FileImageSource)telefon.Bul<Image>("imgDurum").Source).File);
                telefon.Komut("activity vehicle");
                Assert.Equal(AppResources.DurumArabadaText, telefon.Bul<Label>("lblDurum").Text);
                telefon.Komut("activity unknown");
                Assert.Equal(AppResources.DurumBilinmiyorText, telefon.Bul<Label>("lblDurum").Text);
                Assert.Equal(new[] { true, false, false }, sayilsinMi);
            }
        }

        /// <summary>
        /// Sends dongu pairs of readings, every axis first fark above 9.8 and then fark below it,
        /// so each pair swings by 2 × fark.
        /// </summary>
        static void Ivme(float fark, int dongu)
        {
            for (int i = 0; i < dongu; i++)
            {
                Sistem.SensorOlayi(SensorType.Accelerometer, 9.8f + fark, 9.8f + fark, 9.8f + fark);
                Sistem.SensorOlayi(SensorType.Accelerometer, 9.8f - fark, 9.8f - fark, 9.8f - fark);
            }
        }

        [Fact]
        public void Ivmeolcer_YurumeSayilirTitremeVeAraciSayilmaz()
        {
            using (var telefon = Ortak.Telefon(() => Sistem.Ozellikler.Clear()))
            {
                var sayac = (Helpers.IStepCounter)DependencyService.Get<Helpers.IStepCounter>();
                // A swing of 0.5 counts no step, twenty swings of 5 count 19, and in a vehicle the
                // same twenty swings add nothing.
                Ivme(0.5f, 20);
                Assert.Equal(0, sayac.Steps);
                Ivme(5, 20);
                Assert.Equal(19, sayac.Steps);
                telefon.Komut("activity vehicle");
                Ivme(5, 20);
                Assert.Equal(19, sayac.Steps);
            }
        }
    }
}

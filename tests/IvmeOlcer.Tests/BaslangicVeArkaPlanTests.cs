/*
 * Checks what starting the phone sets up and how the background parts keep steps reaching the
 * server. After Ortak.Telefon, the tests read Sistem's running services (Calisanlar), alarms
 * (Alarmlar), jobs (Isler) and Android version (Surum). They stop services with kill, feed
 * readings with steps, and fire the alarm and job commands. SunucudakiGun reads back the server's
 * day for a number.
 */
using Android;
using IvmeOlcer.Droid.ArkaPlanServisler;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Tedarikci;
using IvmeOlcer.Views;
using IvmeOlcer.Views.MasterPage;
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace IvmeOlcer.Tests
{
    public class BaslangicVeArkaPlanTests
    {
        [Fact]
        public void Baslangic_ServisAlarmlarIsVeSayacSekmesi()
        {
            using (var telefon = Ortak.Telefon())
            {
                // Startup leaves the step service running, two alarms scheduled and job 1071
                // registered. It also shows the Sayac tab inside the detail NavigationPage and
                // creates the database file in the phone's data folder.
                Assert.Contains(Sistem.Calisanlar, x => x is AdimSayServis);
                Assert.Equal(2, Sistem.Alarmlar.Count);
                Assert.True(Sistem.Isler.ContainsKey(1071));
                var ana = Assert.IsType<AnaSayfa>(Application.Current.MainPage);
                var tab = Assert.IsType<AnaTabSayfa>(((NavigationPage)ana.Detail).CurrentPage);
                Assert.IsType<Views.Sayac>(tab.CurrentPage);
                Assert.True(File.Exists(Path.Combine(telefon.VeriKlasoru, App.DbName)));
            }
        }

        [Fact]
        public void GorevYenileAlarmi_DurmusAdimServisiniYenidenBaslatir()
        {
            // API 26 refuses a plain service start from the background.
            using (var telefon = Ortak.Telefon(() => Sistem.Surum = Android.OS.BuildVersionCodes.O))
            {
                // The counter is taken once. While no step service runs, readings leave its Steps
                // at 0; after the alarm restarts the service, the next 10 steps count.
                var sayac = DependencyService.Get<Helpers.IStepCounter>();
                telefon.Komut("kill");
                Assert.DoesNotContain(Sistem.Calisanlar, x => x is AdimSayServis);
                telefon.Komut("steps 10");
                Assert.Equal(0, sayac.Steps);
                telefon.Komut("alarm");
                Assert.Contains(Sistem.Calisanlar, x => x is AdimSayServis);
                telefon.Komut("steps 10");
                Assert.Equal(10, sayac.Steps);
            }
        }

        /// <summary>
        /// When Data is null, the text "null" makes JsonConvert return null rather than throw.
        /// </summary>
        static Models.Sayac SunucudakiGun(string numara) => Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Sayac>(
            Ortak.Sonuc(new ServisYoneticisi<Models.Sayac>().Getir("Sayac/GetirSayac?telNo=" + numara)).Data?.ToString() ?? "null");

        [Fact]
        public void AlarmVeIs_BugununAdimlariniSunucuyaGonderir()
        {
            var numara = Ortak.YeniNumara();
            using (var telefon = Ortak.Telefon())
            {
                telefon.Dogrula(numara);
                telefon.Komut("steps 120");
                telefon.Komut("alarm");
                // Only 100 of the 120 steps reach the server at the alarm. After 80 more, the job
                // sends 200 (120 + 80) and logs its end with id 1071.
                Assert.Equal(100, SunucudakiGun(numara).ADIM);
                // The alarm schedules itself again, so there are still two.
                Assert.Equal(2, Sistem.Alarmlar.Count);

                telefon.Komut("steps 80");
                telefon.Komut("job");
                Assert.Equal(200, SunucudakiGun(numara).ADIM);
                Assert.Contains("[iş] bitti: 1071", telefon.Olaylar);
            }
        }

        [Fact]
        public void Aktarim_KullaniciYokkenHicbirSeyGondermezAmaAlarmiYenidenKurar()
        {
            using (var telefon = Ortak.Telefon())
            {
                // With no user, the alarm must pass without an error event and still leave two
                // alarms.
                telefon.Komut("steps 100");
                telefon.Komut("alarm");
                Assert.Equal(2, Sistem.Alarmlar.Count);
                Assert.DoesNotContain(telefon.Olaylar, x => x.StartsWith("[hata]"));
            }
        }

        [Fact]
        public void GunDegisimi_GunuGonderirYeniSatirAcarVeHedefeGoreBildirir()
        {
            var numara = Ortak.YeniNumara();
            using (var telefon = Ortak.Telefon())
            {
                // A row opened earlier today stays the day's row.
                Ortak.Guncelle<AdimBilgi>(x => x.OrderBy(y => y.ID).Last(), x => x.TarihSaat = DateTime.Today);
                // Steps on a row dated today go into that row: the row count stays and its
                // ADIMSAYI becomes 100.
                var ilkSatirlar = Ortak.Satirlar<AdimBilgi>().Count;
                telefon.Komut("steps 100");
                Assert.Equal(ilkSatirlar, Ortak.Satirlar<AdimBilgi>().Count);
                Assert.Equal(100, Ortak.Satirlar<AdimBilgi>().OrderBy(y => y.ID).Last().ADIMSAYI);

                // With no user yet the new row still opens; nothing is sent or shown.
                Ortak.SatiriEskit();
                telefon.Komut("steps 100");
                Assert.Equal(0, Ortak.Satirlar<AdimBilgi>().OrderBy(y => y.ID).Last().ADIMSAYI);
                Assert.DoesNotContain(telefon.Olaylar, x => x.StartsWith("[hata]") || x.Contains(Resx.AppResources.SuHatirlatBildirimBaslikText));

                telefon.Dogrula(numara);
                // A goal of 1000 makes the coming day change end below goal.
                Ortak.Guncelle<KullaniciBilgi>(x => x.First(), x => x.HEDEF = 1000);
                Ortak.SatiriEskit();
                var satirlar = Ortak.Satirlar<AdimBilgi>().Count;

                telefon.Komut("steps 150");

                // At the change, the server's day shows 100 of the 150 steps, and one new row
                // opens at 0. Both goal and water notifications then appear.
                Assert.Equal(100, SunucudakiGun(numara).ADIM);
                Assert.Equal(satirlar + 1, Ortak.Satirlar<AdimBilgi>().Count);
                Assert.Equal(0, Ortak.Satirlar<AdimBilgi>().OrderBy(y => y.ID).Last().ADIMSAYI);
                Assert.Contains(telefon.Olaylar, x => x.StartsWith("[bildirim] " + Resx.AppResources.PushGayretBaslik));
                Assert.Contains(telefon.Olaylar, x => x.StartsWith("[bildirim] " + Resx.AppResources.SuHatirlatBildirimBaslikText));

                // The new row counts from the 50 steps not yet written; the day total leaves yesterday's rows out.
                telefon.Komut("steps 150");
                // The 50 carried steps plus 150 new ones give 200, in both the row and the
                // counter's Steps.
                Assert.Equal(200, Ortak.Satirlar<AdimBilgi>().OrderBy(y => y.ID).Last().ADIMSAYI);
                Assert.Equal(200, DependencyService.Get<Helpers.IStepCounter>().Steps);
            }
        }
    }
}

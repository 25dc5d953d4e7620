/*
 * Checks the statistics pages and their view models. The first test reads each page's chart text
 * from the screen and the named progress bars. The second writes step rows straight into SQLite,
 * then checks daily totals, the seven-day window and the all-time record.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Models.ViewModels;
using Syncfusion.SfChart.XForms;
using Syncfusion.XForms.ProgressBar;
using System;
using System.Linq;
using Xunit;

namespace IvmeOlcer.Tests
{
    public class IstatistikTests
    {
        [Fact]
        public void Istatistikler_HerSekmeYenileyinceBugununAdimlariniGosterir()
        {
            using (var telefon = Ortak.Telefon())
            {
                telefon.Komut("steps 120");
                telefon.Komut("tap İstatistikler");
                var ekran = telefon.Komut("tap Geri");
                // The chart line pairs today's date, as dd.MM, with its step total.
                Assert.Contains("grafik: " + DateTime.Now.ToString("dd.MM") + "=120", ekran);
                telefon.Komut("tap Kalori İstatistikleri");
                // Calories and distance use a comma as decimal mark: 4,8 is 120 × 0.04, and
                // 0,09144 is 120 × 0.000762.
                Assert.Contains("=4,8", telefon.Komut("tap Geri"));
                telefon.Komut("tap Mesafe");
                Assert.Contains("=0,09144", telefon.Komut("tap Geri"));
                telefon.Komut("tap Rekorlar");
                telefon.Komut("tap Geri");
                Assert.Equal(120, telefon.Bul<SfCircularProgressBar>("prgAdim").Progress);
                // 0.09 is 0.09144 at two decimals.
                Assert.Equal(0.09, telefon.Bul<SfCircularProgressBar>("prgKm").Progress);
            }
        }

        [Fact]
        public void GorunumModelleri_GuneGoreToplarVeSonYediGunuVerir()
        {
            using (var telefon = Ortak.Telefon())
            {
                telefon.Komut("steps 30");
                using (var manager = new SQLiteManager<AdimBilgi>())
                {
                    // Days 9 to 1 back get 100 steps and 4 kcal per day of age at 10:00. Yesterday
                    // also gets a second row, and today gets a row with no counts set.
                    for (int gun = 9; gun >= 1; gun--)
                        manager.Insert(new AdimBilgi { TarihSaat = DateTime.Today.AddDays(-gun).AddHours(10), ADIMSAYI = 100 * gun, Kalori = 4 * gun });
                    manager.Insert(new AdimBilgi { TarihSaat = DateTime.Today.AddDays(-1).AddHours(12), ADIMSAYI = 50, Kalori = 2 });
                    manager.Insert(new AdimBilgi { TarihSaat = DateTime.Now });
                }

                var adim = new AdimIstatistikViewModel().Data;
                Assert.Equal(7, adim.Count);
                Assert.Equal(DateTime.Today, adim[0].Key.Date);
                // Today is the counter's 30. Yesterday sums its two rows: 100 + 50 = 150 steps and
                // 4 + 2 = 6 kcal. Entries run newest first.
                Assert.Equal(30, adim[0].Value);
                Assert.Equal(150, adim[1].Value);
                Assert.Equal(DateTime.Today.AddDays(-6), adim[6].Key.Date);

                var kalori = new KaloriIstatistikViewModel().Data;
                Assert.Equal(6, kalori[1].Value, 3);
                Assert.Equal(7, new MesafeIstatistikViewModel().Data.Count);

                var rekor = new TumZamanlarIstatistikViewModel().Rekorlar;
                // The record looks past the seven days: day 9 back holds 900 steps and 36 kcal.
                Assert.Equal(900, rekor.ADIMSAYI);
                Assert.Equal(36, rekor.Kalori.Value, 3);
                Assert.Equal(DateTime.Today.AddDays(-9), rekor.TarihSaat.Date);
            }
        }
    }
}

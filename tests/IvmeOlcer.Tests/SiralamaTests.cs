/*
 * Checks the ranking page against the shared server: Kullanici registers a number and posts a
 * day's steps for it, then the page is opened or pulled and its lines, detail page, ad events and
 * refresh spinner are read back. The test users get step counts above eight million so that they
 * lead the list.
 */
using Android;
using IvmeOlcer.Models;
using IvmeOlcer.Tedarikci;
using IvmeOlcer.Views;
using System;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace IvmeOlcer.Tests
{
    public class SiralamaTests
    {
        /// <summary>
        /// Ortak.Sonuc finishes the registration before the step row is posted for the same number.
        /// </summary>
        static void Kullanici(string numara, int adim)
        {
            Ortak.Sonuc(new ServisYoneticisi<KisilerSer>().Gotur("Kisiler/KisiKaydet", new KisilerSer { TELEFONNO = numara, KULLANICIMI = true }));
            Ortak.Sonuc(new ServisYoneticisi<Models.Sayac>().Gotur("Sayac/SayacEkle?telNo=" + numara, new Models.Sayac { ADIM = adim, T_GUN = DateTime.Now }));
        }

        [Fact]
        public void Siralama_SiralarNumaralarAdimsizlariAtarVeDetayAcar()
        {
            using (var telefon = Ortak.Telefon())
            {
                Kullanici(Ortak.YeniNumara(), 8000001);
                Kullanici(Ortak.YeniNumara(), 0);
                Kullanici(Ortak.YeniNumara(), 9000001);
                var ekran = telefon.Komut("tap Sıralama");
                // Ranking lines start with a bullet and read rank | steps; users with no steps
                // must not be listed.
                var satirlar = ekran.Split('\n').Where(x => x.StartsWith("• ")).ToList();
                Assert.Equal("• 1 | 9000001", satirlar[0]);
                Assert.Equal("• 2 | 8000001", satirlar[1]);
                Assert.DoesNotContain(satirlar, x => x.EndsWith("| 0"));

                telefon.Komut("tap 9000001");
                Assert.IsType<SiralamaDetay>(telefon.Zincir().Last());
                Assert.Equal("1", telefon.Bul<Label>("lblNam").Text);
                Assert.Equal(9000001, telefon.Bul<Syncfusion.XForms.ProgressBar.SfCircularProgressBar>("prgToplamAdim").Progress);
            }
        }

        [Fact]
        public void Siralama_HerUcuncuAcilistaReklamVeCekerekYenileme()
        {
            using (var telefon = Ortak.Telefon())
            {
                Kullanici(Ortak.YeniNumara(), 9500001);
                telefon.Komut("tap Sıralama");
                // Each round trip opens the detail page and goes back; four of them must log two
                // ad events.
                for (int i = 0; i < 4; i++)
                {
                    telefon.Komut("tap 9500001");
                    telefon.Komut("back");
                }
                Assert.Equal(2, telefon.Olaylar.Count(x => x.StartsWith("[reklam]")));

                // The spinner stops once the new ranking is in the list, which changes on the main thread only.
                var liste = telefon.Bul<ListView>("lstSiralama");
                int? durunca = null;
                // Records the leader's total at the moment the spinner stops, so the test can
                // check the new ranking was already in the list.
                liste.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(ListView.IsRefreshing) && !liste.IsRefreshing) durunca = Siralama.gelenKisiler.First().TOPLAMADIM; };
                var anaIplikte = true;
                ((INotifyCollectionChanged)Siralama.gelenKisiler).CollectionChanged += (s, e) => anaIplikte &= Sistem.AnaIs.AnaIpliktemi;
                Kullanici(Ortak.YeniNumara(), 9900001);
                Assert.Contains("• 1 | 9900001", telefon.Komut("pull lstSiralama"));
                Assert.False(liste.IsRefreshing);
                Assert.Equal(9900001, durunca);
                Assert.True(anaIplikte);
            }
        }
    }
}

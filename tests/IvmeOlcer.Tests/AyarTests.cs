/*
 * End-to-end checks of the settings, notification-settings and menu pages. Each test opens a phone
 * from Ortak.Telefon in a using block and drives it with text commands through Komut. It then
 * checks the event strings in Olaylar and the local rows read by Ortak.Satirlar. After a save, it
 * also checks the server record, which is fetched by device id through ServisYoneticisi.
 */
using IvmeOlcer.Enums;
using IvmeOlcer.Models;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Resx;
using IvmeOlcer.Tedarikci;
using IvmeOlcer.Views;
using IvmeOlcer.Views.MasterPage;
using Newtonsoft.Json;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace IvmeOlcer.Tests
{
    public class AyarTests
    {
        [Fact]
        public void Ayarlar_SecimlerYereldeVeSunucudaSaklanir()
        {
            using (var telefon = Ortak.Telefon())
            {
                telefon.Dogrula(Ortak.YeniNumara());
                telefon.Komut("menu");
                telefon.Komut("tap Ayarlar");
                telefon.Komut("tap rdiKimse");
                telefon.Komut("tap rdrKimse");
                telefon.Komut("tap Kaydet");
                Assert.Contains(telefon.Olaylar, x => x.Contains(AppResources.BasariliMesaji));
                var kullanici = Ortak.Satirlar<KullaniciBilgi>().Single();
                Assert.Equal(AyarlarIstatistikEnum.HicKimse, kullanici.IstatistikEnum);
                Assert.Equal(AyarlarRehberBilgiEnum.HicKimse, kullanici.RehberEnum);
                // The server keeps numbers, not enum names. The same HicKimse choice is expected
                // as 3 for statistics and 2 for contacts. Data is turned back into text and parsed
                // again as KisilerSer.
                var kisi = JsonConvert.DeserializeObject<KisilerSer>(Ortak.Sonuc(new ServisYoneticisi<KisilerSer>().Getir("Kisiler?cihazId=" + YerTutucu.Ortam.CihazId)).Data.ToString());
                Assert.Equal(3, kisi.AyarIstatistik);
                Assert.Equal(2, kisi.AyarRehber);

                telefon.Komut("back");
                telefon.Komut("menu");
                telefon.Komut("tap Ayarlar");
                telefon.Komut("tap rdiArkadaslar");
                telefon.Komut("offline");
                telefon.Komut("tap Kaydet");
                // Offline, saving must warn, and the rdiArkadaslar choice must not reach the local
                // row, which keeps HicKimse from the first save.
                Assert.Contains(telefon.Olaylar, x => x.Contains(AppResources.UyariInternet));
                Assert.Equal(AyarlarIstatistikEnum.HicKimse, Ortak.Satirlar<KullaniciBilgi>().Single().IstatistikEnum);
            }
        }

        [Fact]
        public void BildirimAyarlari_SecimiKaydederVeOlayGonderir()
        {
            using (var telefon = Ortak.Telefon())
            {
                telefon.Dogrula(Ortak.YeniNumara());
                telefon.Komut("menu");
                var ekran = telefon.Komut("tap Bildirim Ayarları");
                // The screen text marks the checked option with (•), and a new user starts with
                // notifications ON.
                Assert.Contains("(•) ON", ekran);
                telefon.Komut("tap rdiBildirimKapali");
                telefon.Komut("tap rdiGorevKapali");
                telefon.Komut("tap rdiSuKapali");
                telefon.Komut("tap Kaydet");
                var kullanici = Ortak.Satirlar<KullaniciBilgi>().Single();
                Assert.False(kullanici.Bildirim);
                Assert.True(kullanici.GorevBildirim);
                Assert.False(kullanici.SuBildirim);
                Assert.Contains("[analitik] BildirimAyarlari", telefon.Olaylar);

                // The step service's day change then shows neither goal nor water messages.
                var bildirimler = telefon.Olaylar.Count(x => x.StartsWith("[bildirim]"));
                // A goal of 1000 and an aged row make the next steps a day change below goal. In
                // the day-change test of BaslangicVeArkaPlanTests, that raises goal and water
                // messages, so the count taken above must stay the same here.
                Ortak.Guncelle<KullaniciBilgi>(x => x.Single(), x => x.HEDEF = 1000);
                Ortak.SatiriEskit();
                telefon.Komut("steps 100");
                Assert.Equal(bildirimler, telefon.Olaylar.Count(x => x.StartsWith("[bildirim]")));
            }
        }

        [Fact]
        public void Menu_SayfalariAcarVeSayacaHerUcuncuDonuseReklamGosterir()
        {
            using (var telefon = Ortak.Telefon())
            {
                // No Dogrula here, so the user stays unverified.
                var ana = (AnaSayfa)Application.Current.MainPage;
                telefon.Komut("menu");
                telefon.Komut("tap Profilim");
                // A menu choice closes the menu and pushes Bilgiler, and for an unverified user
                // the page chain then ends on Dogrula.
                Assert.False(ana.IsPresented);
                Assert.Contains(ana.Detail.Navigation.NavigationStack, x => x is Bilgiler);
                Assert.IsType<Dogrula>(telefon.Zincir().Last());
                telefon.Komut("menu");
                telefon.Komut("tap Bildirim Ayarları");
                Assert.Contains(ana.Detail.Navigation.NavigationStack, x => x is BildirimAyarlari);
                // Each Adımlar choice returns to the counter tab and leaves only the root page in
                // the detail stack.
                for (int i = 0; i < 4; i++)
                {
                    telefon.Komut("menu");
                    telefon.Komut("tap Adımlar");
                }
                Assert.IsType<Views.Sayac>(telefon.Zincir().Last());
                Assert.Single(ana.Detail.Navigation.NavigationStack);
                // Two ads are expected over this test's six menu choices.
                Assert.Equal(2, telefon.Olaylar.Count(x => x.StartsWith("[reklam]")));
            }
        }
    }
}

using IvmeOlcer.Droid.Helpers;
using IvmeOlcer.Enums;
using IvmeOlcer.Localization;
using IvmeOlcer.Models;
using IvmeOlcer.Tedarikci;
using SkiaSharp;
using System.IO;
using Xunit;

namespace IvmeOlcer.Tests
{
    public class YardimciTests
    {
        [Fact]
        public void Analitik_OlayAdiTemizlenirVeCevrimdisiGonderilmez()
        {
            using (var telefon = Ortak.Telefon())
            {
                var analitik = new FirebaseAnalyticsKod();
                analitik.SendEvent("Adım Say!");
                analitik.SendEvent(" ");
                analitik.SendEvent(new string('x', 45), "a", "b");
                Assert.Contains("[analitik] Ad_m_Say_", telefon.Olaylar);
                Assert.Contains("[analitik] Bilinmiyor", telefon.Olaylar);
                Assert.Contains("[analitik] " + new string('x', 40) + " {a=b}", telefon.Olaylar);

                telefon.Komut("offline");
                var sayi = telefon.Olaylar.Count;
                analitik.SendEvent("Cevrimdisi");
                Assert.Equal(sayi, telefon.Olaylar.Count);
            }
        }

        static byte[] Resim(int genislik, int yukseklik)
        {
            using (var bitmap = new SKBitmap(genislik, yukseklik))
                return SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }

        [Theory]
        [InlineData(400, 400, 200, 200)]
        [InlineData(1000, 500, 200, 100)]
        public void MediaService_KareyiYuksekligeDigeriniGenislige_Olcekler(int genislik, int yukseklik, int yeniGenislik, int yeniYukseklik)
        {
            var sonuc = SKBitmap.Decode(new MediaService().ResizeImage(Resim(genislik, yukseklik), 200, 200));
            Assert.Equal(yeniGenislik, sonuc.Width);
            Assert.Equal(yeniYukseklik, sonuc.Height);
        }

        [Fact]
        public void MediaService_OkunamayanVeriyiAynenDosyaYoksaBosDondurur()
        {
            var veri = new byte[] { 1, 2, 3 };
            Assert.Same(veri, new MediaService().ResizeImage(veri, 200, 200));
            Assert.Empty(new MediaService().ResizeImage(Path.Combine(Path.GetTempPath(), "olmayan.png"), 200, 200));
        }

        [Fact]
        public void IzinIstegi_DogruAndroidIzniniIster()
        {
            using (var telefon = Ortak.Telefon())
            {
                new RequestHelper().Istek(PermissionsEnum.ReadContacts);
                new RequestHelper().Istek(PermissionsEnum.SendSms);
                Assert.Contains("[izin] android.permission.READ_CONTACTS: verildi", telefon.Olaylar);
                Assert.Contains("[izin] android.permission.SEND_SMS: verildi", telefon.Olaylar);
            }
        }

        [Fact]
        public void Ceviri_TelefonununDilindenMetinVerirBilinmeyendeAnahtari()
        {
            using (var telefon = Ortak.Telefon())
            {
                Assert.Equal("tr-TR", Resx.AppResources.Culture.Name);
                Assert.Equal("Sıfırla", new TranslateExtension { Text = "Sifirla" }.ProvideValue(null));
                Assert.Equal("YokBoyleMetin", new TranslateExtension { Text = "YokBoyleMetin" }.ProvideValue(null));
            }
        }

        [Fact]
        public void ServisYoneticisi_GecersizTokendaYenisiniAlipTekrarGonderir()
        {
            using (var telefon = Ortak.Telefon())
            {
                Assert.Equal(401, (int)Ortak.Sonuc(new System.Net.Http.HttpClient().GetAsync(App.ServiceAdress + "api/Kisiler/GetirSiralama")).StatusCode);
                ServisYoneticisi<KisilerSer>.Token = "gecersiz";
                var sonuc = Ortak.Sonuc(new ServisYoneticisi<KisilerSer>().Gotur("Kisiler/KisiKaydet", new KisilerSer { TELEFONNO = Ortak.YeniNumara() }));
                Assert.True(sonuc.Sonuc);
                Assert.NotEqual("gecersiz", ServisYoneticisi<KisilerSer>.Token);

                ServisYoneticisi<SiralamaTasiyiciDTO>.Token = "gecersiz";
                Assert.True(Ortak.Sonuc(new ServisYoneticisi<SiralamaTasiyiciDTO>().Getir("Kisiler/GetirSiralama")).Sonuc);
            }
        }
    }
}

/*
 * Tests the helpers: cleaned analytics event names, image resizing, Android permission requests,
 * translation, and how ServisYoneticisi renews tokens and retries. Most tests launch a phone
 * through Ortak and read its Olaylar log, while the image tests need none. The last test points
 * App.ServiceAdress at its own HttpListener on a free loopback port and clears the token in its
 * finally block.
 */
using IvmeOlcer.Droid.Helpers;
using IvmeOlcer.Enums;
using IvmeOlcer.Localization;
using IvmeOlcer.Models;
using IvmeOlcer.Tedarikci;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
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
                // Names are cleaned before logging: in "Adım Say!" the ı, the space and the ! each
                // become an underscore, a blank name becomes Bilinmiyor, a 45-character name is
                // cut to 40, and the key/value pair is logged as {a=b}.
                var analitik = new FirebaseAnalyticsKod();
                analitik.SendEvent("Adım Say!");
                analitik.SendEvent(" ");
                analitik.SendEvent(new string('x', 45), "a", "b");
                Assert.Contains("[analitik] Ad_m_Say_", telefon.Olaylar);
                Assert.Contains("[analitik] Bilinmiyor", telefon.Olaylar);
                Assert.Contains("[analitik] " + new string('x', 40) + " {a=b}", telefon.Olaylar);

                // Offline, sending an event logs nothing, so the count stays the same.
                telefon.Komut("offline");
                var sayi = telefon.Olaylar.Count;
                analitik.SendEvent("Cevrimdisi");
                Assert.Equal(sayi, telefon.Olaylar.Count);
            }
        }

        /// <summary>
        /// Encodes a blank bitmap of the given size as PNG, giving real image bytes for the resize
        /// calls.
        /// </summary>
        static byte[] Resim(int genislik, int yukseklik)
        {
            using (var bitmap = new SKBitmap(genislik, yukseklik))
                return SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }

        /// <summary>
        /// With a 200×200 bound, a square 400×400 image scales by its height to 200×200 and a
        /// 1000×500 one by its width to 200×100, keeping its 2:1 ratio.
        /// </summary>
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
            // Bytes that do not decode as an image come back as the very same array, and a path to
            // a missing file gives an empty result.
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
                // The phone runs in tr-TR, so the key Sifirla gives the Turkish text Sıfırla, and
                // a key with no text comes back unchanged.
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
                // A plain request with no token gets 401; after an invalid token is set, the
                // manager gets a new one and sends again, so the call succeeds and the token
                // changes.
                Assert.Equal(401, (int)Ortak.Sonuc(new System.Net.Http.HttpClient().GetAsync(App.ServiceAdress + "api/Kisiler/GetirSiralama")).StatusCode);
                ServisYoneticisi<KisilerSer>.Token = "gecersiz";
                var sonuc = Ortak.Sonuc(new ServisYoneticisi<KisilerSer>().Gotur("Kisiler/KisiKaydet", new KisilerSer { TELEFONNO = Ortak.YeniNumara() }));
                Assert.True(sonuc.Sonuc);
                Assert.NotEqual("gecersiz", ServisYoneticisi<KisilerSer>.Token);

                // Token is static in a generic class, so each closed type such as
                // ServisYoneticisi<SiralamaTasiyiciDTO> holds its own token and has to be made
                // invalid on its own.
                ServisYoneticisi<SiralamaTasiyiciDTO>.Token = "gecersiz";
                Assert.True(Ortak.Sonuc(new ServisYoneticisi<SiralamaTasiyiciDTO>().Getir("Kisiler/GetirSiralama")).Sonuc);
            }
        }

        [Fact]
        public async Task ServisYoneticisi_KaliciHatadaBirKezDenerVeResmiBastanGonderir()
        {
            // A server whose token works and whose api calls fail: bad JSON with a 500, and the reply
            // to the first photo upload cut off once the photo has arrived.
            var bos = new TcpListener(IPAddress.Loopback, 0);
            // Starting and stopping a TcpListener on port 0 yields a free port for the
            // HttpListener prefix.
            bos.Start();
            var adres = "http://127.0.0.1:" + ((IPEndPoint)bos.LocalEndpoint).Port + "/";
            bos.Stop();
            var govdeler = new List<long>();
            var sunucu = new HttpListener();
            sunucu.Prefixes.Add(adres);
            sunucu.Start();
            // /getirToken gets a JSON token with status 200; every other path has its body length
            // recorded, the first of these, when it is an upload, gets a reply that promises 100
            // bytes, sends 1 and is aborted, and the rest get a 500 with HTML.
            Task.Run(() =>
            {
                while (sunucu.IsListening)
                {
                    var istek = sunucu.GetContext();
                    var govde = new MemoryStream();
                    istek.Request.InputStream.CopyTo(govde);
                    if (istek.Request.Url.AbsolutePath != "/getirToken")
                    {
                        lock (govdeler) govdeler.Add(govde.Length);
                        if (istek.Request.Url.AbsolutePath.EndsWith("ResimYukle") && govdeler.Count == 1)
                        {
                            istek.Response.ContentLength64 = 100;
                            istek.Response.OutputStream.Write(new byte[1]);
                            istek.Response.Abort();
                            continue;
                        }
                        istek.Response.StatusCode = 500;
                    }
                    var cevap = Encoding.UTF8.GetBytes(istek.Response.StatusCode == 500 ? "<html>hata</html>" : "{\"access_token\": \"t\"}");
                    istek.Response.OutputStream.Write(cevap, 0, cevap.Length);
                    istek.Response.Close();
                }
            });
            App.ServiceAdress = adres;
            var servis = new ServisYoneticisi<KisilerSer>();
            try
            {
                // Getir, Gotur and TopluGotur must each fail within ten seconds after exactly two
                // recorded api requests, one try and one retry; token requests are not recorded.
                foreach (var cagri in new Func<Task>[] { () => servis.Getir("Kisiler/GetirSiralama"), () => servis.Gotur("Kisiler/KisiKaydet", new KisilerSer()),
                    () => servis.TopluGotur("Kisiler/RehberKaydet", new List<KisilerSer>()) })
                {
                    govdeler.Clear();
                    var gorev = Task.Run(cagri);
                    Assert.Same(gorev, await Task.WhenAny(gorev, Task.Delay(10000)));
                    Assert.True(gorev.IsFaulted);
                    Assert.Equal(2, govdeler.Count);
                }
                govdeler.Clear();
                // After the cut reply the upload returns an empty string, and two bodies of equal
                // length show that the retry sent the whole image again from its start.
                Assert.Equal("", await servis.ResimYukle(new MemoryStream(Resim(40, 40)), "Kisiler/ResimYukle", "resim.png"));
                Assert.Equal(2, govdeler.Count);
                Assert.Equal(govdeler[0], govdeler[1]);
            }
            finally
            {
                sunucu.Close();
                ServisYoneticisi<KisilerSer>.Token = null;
            }
        }
    }
}

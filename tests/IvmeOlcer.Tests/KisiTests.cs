/*
 * Checks phone verification, the profile page and the contacts list. Tests verify with the code
 * from Ortak.SonKod or through telefon.Dogrula. They then compare the alerts in Olaylar, the local
 * KullaniciBilgi row, the server record from SunucudakiKisi and named controls or text on the
 * screen. Resim writes the image handed over by the photo command. The last test runs two phones
 * in turn, so the second sees the first as a registered friend.
 */
using IvmeOlcer.Models;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Resx;
using IvmeOlcer.Tedarikci;
using IvmeOlcer.Views;
using Newtonsoft.Json;
using SkiaSharp;
using Syncfusion.XForms.ProgressBar;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xunit;

namespace IvmeOlcer.Tests
{
    public class KisiTests
    {
        /// <summary>
        /// Looks up this device's server record by its id and parses Data's text again as
        /// KisilerSer.
        /// </summary>
        static KisilerSer SunucudakiKisi() => JsonConvert.DeserializeObject<KisilerSer>(
            Ortak.Sonuc(new ServisYoneticisi<KisilerSer>().Getir("Kisiler?cihazId=" + YerTutucu.Ortam.CihazId)).Data.ToString());

        [Fact]
        public void Dogrula_YanlisKoduReddederDogruKoduKaydederVeRehbereGecer()
        {
            var numara = Ortak.YeniNumara();
            using (var telefon = Ortak.Telefon())
            {
                telefon.Komut("tap Numara Doğrula");
                telefon.Komut("type txtTelNo " + numara);
                telefon.Komut("tap Gönder");
                // A wrong code gives the failure alert and stores no user.
                telefon.Komut("type txtKod 000");
                telefon.Komut("tap Doğrula");
                Assert.Contains("[uyarı] " + AppResources.Uyari + ": " + AppResources.KodBasarisiz + " [Tamam]", telefon.Olaylar);
                Assert.Empty(Ortak.Satirlar<KullaniciBilgi>());

                telefon.Komut("type txtKod " + Ortak.SonKod(telefon));
                telefon.Komut("tap Doğrula");
                Assert.Contains(telefon.Olaylar, x => x.Contains(AppResources.DogrulaBasariliText));
                var kullanici = Ortak.Satirlar<KullaniciBilgi>().Single();
                // The number is stored with +90 in front and country code TR, and verification
                // ends on the Kisiler page.
                Assert.Equal("+90" + numara, kullanici.TELNO);
                Assert.True(kullanici.DOGRULANMISMI);
                Assert.Equal("TR", kullanici.ULKEKODU);
                Assert.IsType<Kisiler>(telefon.Zincir().Last());

                var tab = telefon.Zincir().OfType<AnaTabSayfa>().Single();
                // KisiKontrol on the tab page finds the same full number on the server.
                Assert.Equal("+90" + numara, Ortak.Sonuc(tab.KisiKontrol()).TELEFONNO);
            }
        }

        [Fact]
        public void Dogrula_RakamOlmayanVeGecersizNumarayiReddeder()
        {
            using (var telefon = Ortak.Telefon())
            {
                telefon.Komut("tap Numara Doğrula");
                // Letters fail with DavetUyari and a two-digit number fails with
                // DogrulaBasarisizText. Neither sends an SMS.
                telefon.Komut("type txtTelNo 532abc");
                telefon.Komut("tap Gönder");
                Assert.Contains(telefon.Olaylar, x => x.Contains(AppResources.DavetUyari));
                telefon.Komut("type txtTelNo 12");
                telefon.Komut("tap Gönder");
                Assert.Contains(telefon.Olaylar, x => x.Contains(AppResources.DogrulaBasarisizText));
                Assert.DoesNotContain(telefon.Olaylar, x => x.StartsWith("[SMS]"));
            }
        }

        static string Resim(int genislik, int yukseklik)
        {
            // One PNG per size goes under a temp subfolder, and a second call with the same size
            // writes over it.
            var dosya = Path.Combine(Path.GetTempPath(), "ivmeolcer-testleri", genislik + "x" + yukseklik + ".png");
            Directory.CreateDirectory(Path.GetDirectoryName(dosya));
            using (var bitmap = new SKBitmap(genislik, yukseklik))
            using (var veri = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100))
                File.WriteAllBytes(dosya, veri.ToArray());
            return dosya;
        }

        [Fact]
        public void Profil_FotografliKaydedilirVeHedefSayaciYonetir()
        {
            var numara = Ortak.YeniNumara();
            using (var telefon = Ortak.Telefon())
            {
                // Verified on the Dogrula the profile opens, which returns to the root; the
                // profile then opens again with the new record.
                telefon.Komut("menu");
                telefon.Komut("tap Profilim");
                telefon.Komut("type txtTelNo " + numara);
                telefon.Komut("tap Gönder");
                telefon.Komut("type txtKod " + Ortak.SonKod(telefon));
                telefon.Komut("tap Doğrula");
                Assert.Single(((Views.MasterPage.AnaSayfa)Application.Current.MainPage).Detail.Navigation.NavigationStack);
                telefon.Komut("menu");
                telefon.Komut("tap Profilim");
                telefon.Komut("type txtAdi Ayşe");
                telefon.Komut("type txtHedef 4000");
                telefon.Komut("type txtDurum Yürüyorum");
                telefon.Komut("tap Kız");
                // The photo command supplies the image, and tapping imgProfil then picks it.
                telefon.Komut("photo " + Resim(400, 300));
                telefon.Komut("tap imgProfil");
                telefon.Komut("tap Kaydet");
                Assert.Contains(telefon.Olaylar, x => x.Contains(AppResources.BasariliMesaji));

                var kullanici = Ortak.Satirlar<KullaniciBilgi>().Single();
                // The 400-pixel-wide photo is stored 200 wide. Choosing Kız saves CINSIYET as
                // false. The server copy fetched by FOTOGRAFURL must equal the local one.
                Assert.Equal(200, SKBitmap.Decode(kullanici.RESIMPATH).Width);
                Assert.Equal(false, kullanici.CINSIYET);
                var kisi = SunucudakiKisi();
                Assert.Equal("Ayşe", kisi.KAYITLINAM);
                Assert.Equal(4000, kisi.HEDEF);
                Assert.Equal("Yürüyorum", kisi.DURUM);
                var resim = Ortak.Sonuc(new HttpClient().GetByteArrayAsync(App.ServiceAdress + "/KullaniciResimler/" + kisi.FOTOGRAFURL));
                Assert.Equal(kullanici.RESIMPATH, resim);

                telefon.Komut("menu");
                telefon.Komut("tap Adımlar");
                // 160 is the 4000-step goal times 0.04 kcal per step, the ratio behind 4,8 kcal
                // for 120 steps in IstatistikTests.
                Assert.Equal(160, telefon.Bul<SfCircularProgressBar>("prgKaloriToplamSayac").Maximum);
            }
        }

        [Fact]
        public void Profil_EksikAlanFotografsizSecimVeCevrimdisiUyarir()
        {
            using (var telefon = Ortak.Telefon())
            {
                // Before verification, saving asks for it.
                telefon.Komut("menu");
                telefon.Komut("tap Profilim");
                // Back leaves Dogrula unverified, so saving warns and opens Dogrula again. Adımlar
                // then returns to the root before telefon.Dogrula runs.
                telefon.Komut("back");
                telefon.Komut("tap Kaydet");
                Assert.Contains("[uyarı] " + AppResources.Uyari + ": " + AppResources.UyariNumaraDogrula + " [Tamam]", telefon.Olaylar);
                Assert.IsType<Dogrula>(telefon.Zincir().Last());
                telefon.Komut("menu");
                telefon.Komut("tap Adımlar");

                telefon.Dogrula(Ortak.YeniNumara());
                telefon.Komut("menu");
                telefon.Komut("tap Profilim");
                telefon.Komut("tap Kaydet");
                Assert.Contains(telefon.Olaylar, x => x.Contains(AppResources.UyariDoldur));
                // With no photo supplied, tapping the picture gives the gallery warning.
                telefon.Komut("tap imgProfil");
                Assert.Contains(telefon.Olaylar, x => x.Contains(AppResources.UyariGaleriText));
                telefon.Komut("type txtAdi Can");
                telefon.Komut("type txtHedef 5000");
                telefon.Komut("offline");
                telefon.Komut("tap Kaydet");
                Assert.Contains(telefon.Olaylar, x => x.Contains(AppResources.UyariInternet));
                // The failed offline save leaves the local name empty.
                Assert.Null(Ortak.Satirlar<KullaniciBilgi>().Single().ADI);
            }
        }

        [Fact]
        public void Rehber_IzinVerilmezseGonderilmezVerilinceYenileGonderir()
        {
            using (var telefon = Ortak.Telefon())
            {
                telefon.Komut("contact Veli 05559998877");
                telefon.Komut("deny");
                // With permission denied, the contact is not listed after verifying; once it is
                // allowed, Yenile lists it.
                Assert.DoesNotContain("Veli", telefon.Dogrula(Ortak.YeniNumara()));
                Assert.Contains("[izin] Contacts: reddedildi", telefon.Olaylar);
                telefon.Komut("allow");
                Assert.Contains("• Veli", telefon.Komut("tap " + AppResources.YenileButtonText));
            }
        }

        [Fact]
        public void Rehber_ArkadaslarGruplanirAranirDavetEdilirVeDetayAcilir()
        {
            var ayse = Ortak.YeniNumara();
            var bora = Ortak.YeniNumara();
            using (var telefon = Ortak.Telefon())
            {
                // The first phone registers ayse with Bora in its contacts and sends 100 steps;
                // the second phone then verifies as bora.
                telefon.Komut("contact Bora Bey +90" + bora);
                telefon.Dogrula(ayse);
                telefon.Komut("steps 100");
                telefon.Komut("alarm");
            }
            using (var telefon = Ortak.Telefon())
            {
                telefon.Komut("contact Ayşe Hanım 0" + ayse);
                telefon.Komut("contact Veli 05559998877");
                var ekran = telefon.Dogrula(bora);
                // Ayşe is saved locally as 0 plus her number, yet she is matched to her +90
                // registration and listed under the app name with her 100 steps. Veli is not
                // registered, so he falls under the invite heading.
                Assert.Contains("— " + AppResources.UygulamaAdi + " —\n• Ayşe Hanım | 100\n— " + AppResources.DavetEtBaslik + " —\n• Veli", ekran);

                // Searching "vel" leaves only Veli, and tapping a non-user shares the invite text.
                Assert.DoesNotContain("Ayşe", telefon.Komut("type srcKisi vel"));
                telefon.Komut("tap Veli");
                Assert.Contains("[paylaş] " + AppResources.DavetEtBaslik + ": " + AppResources.DavetEtIcerik, telefon.Olaylar);

                telefon.Komut("type srcKisi");
                ekran = telefon.Komut("tap Ayşe Hanım");
                // Tapping an app user opens the detail page with the activity tab selected, shown
                // in brackets.
                Assert.Contains("Sekmeler: [" + AppResources.AktiviteSayfaBaslik + "] | " + AppResources.HakkimdaSayfasiBaslik, ekran);
                Assert.StartsWith("Ayşe Hanım (" + AppResources.SonGuncellemeLabel, telefon.Bul<Label>("lblNam").Text);
                Assert.Equal(100, telefon.Bul<SfCircularProgressBar>("prgToplamAdim").Progress);

                telefon.Komut("tap " + AppResources.HakkimdaSayfasiBaslik);
                telefon.Komut("tap Göster");
                // Göster reveals the name under which Ayşe saved this phone's owner in her
                // contacts.
                Assert.Equal("Bora Bey", telefon.Bul<Label>("lblKayit").Text);
                Assert.True(telefon.Bul<Label>("lblKayit").IsVisible);
            }
        }
    }
}

/*
 * Fills a profile form from the first stored KullaniciBilgi row. It lets the user pick a photo,
 * which is shrunk to 200 by 200. On save it writes the edited fields back to SQLite and sends
 * them, then the photo, to the server. With no row, the constructor opens Dogrula and leaves kisi
 * null, and Dogrulanmamis then stops both handlers with a warning. The picked photo changes kisi
 * only in memory; it reaches the database and the server when Kaydet runs.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Resx;
using IvmeOlcer.Tedarikci;
using Plugin.Media;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Bilgiler : ContentPage
    {
        SQLiteManager<KullaniciBilgi> manager = new SQLiteManager<KullaniciBilgi>();
        readonly KullaniciBilgi kisi;

        public Bilgiler()
        {
            InitializeComponent();
            Title = AppResources.ProfilSayfaBaslik;
            kisi = manager.GetAll().FirstOrDefault();
            if (kisi == null)
            {
                // The push is started from the constructor without waiting. Returning here leaves
                // the form empty and kisi null for the life of this page.
                Navigation.PushAsync(new Dogrula() { Title = AppResources.KaydolSayfaBaslik });
                return;
            }
            txtAdi.Text = kisi.ADI;
            txtBoy.Text = kisi.BOY?.ToString();
            txtKilo.Text = kisi.KILO?.ToString();
            txtHedef.Text = kisi.HEDEF?.ToString();
            txtDurum.Text = kisi.DURUM;
            // A null CINSIYET leaves both radios unchecked; true checks rdiErkek and false checks
            // rdiKiz.
            rdiErkek.IsChecked = kisi.CINSIYET == true;
            rdiKiz.IsChecked = kisi.CINSIYET == false;
            // RESIMPATH holds the image bytes, and the factory opens a fresh stream over them each
            // time the image asks.
            if (kisi.RESIMPATH != null)
                imgProfil.Source = ImageSource.FromStream(() => new MemoryStream(kisi.RESIMPATH));
        }

        /// <summary>With no user record yet, as Ayarlar's Kaydet does: the warning, then verification.</summary>
        async Task<bool> Dogrulanmamis()
        {
            // kisi is set only in the constructor, so this keeps answering true until the page is
            // built again after verification.
            if (kisi != null)
                return false;
            await DisplayAlert(AppResources.Uyari, AppResources.UyariNumaraDogrula, AppResources.Tamam);
            await Navigation.PushAsync(new Dogrula() { Title = AppResources.KaydolSayfaBaslik });
            return true;
        }

        private async void ImgProfil_Tapped(object sender, EventArgs e)
        {
            if (await Dogrulanmamis())
                return;
            var foto = await CrossMedia.Current.PickPhotoAsync();
            var resim = new MemoryStream();
            try
            {
                // A null foto throws here and lands in the catch.
                using (var akis = foto.GetStream())
                    akis.CopyTo(resim);
            }
            catch (Exception)
            {
                // No photo was picked, or the gallery's file can't be read.
                await DisplayAlert(AppResources.Uyari, AppResources.UyariGaleriText, AppResources.Tamam);
                return;
            }
            kisi.RESIMPATH = DependencyService.Get<IMediaService>().ResizeImage(resim.ToArray(), 200, 200);
            imgProfil.Source = ImageSource.FromStream(() => new MemoryStream(kisi.RESIMPATH));
        }

        /// <summary>
        /// Blank or non-numeric text gives null instead of failing: "175" gives 175, while "" and
        /// "1.75" give null.
        /// </summary>
        static int? Sayi(string metin) => int.TryParse(metin, out var sayi) ? sayi : (int?)null;

        private async void BtnKaydet_Clicked(object sender, EventArgs e)
        {
            if (await Dogrulanmamis())
                return;
            // Only name and target are required; height and weight may stay empty and are then
            // stored as null.
            if (string.IsNullOrEmpty(txtAdi.Text) || string.IsNullOrEmpty(txtHedef.Text))
            {
                await DisplayAlert(AppResources.Uyari, AppResources.UyariDoldur, AppResources.Tamam);
                return;
            }
            // As on Ayarlar, nothing is saved offline, not even locally.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert(AppResources.Uyari, AppResources.UyariInternet, AppResources.Tamam);
                return;
            }
            kisi.ADI = txtAdi.Text;
            kisi.BOY = Sayi(txtBoy.Text);
            kisi.KILO = Sayi(txtKilo.Text);
            kisi.HEDEF = Sayi(txtHedef.Text);
            kisi.DURUM = txtDurum.Text;
            // With no radio checked, null is stored; the radio whose ClassId is "1" gives true,
            // and any other gives false.
            kisi.CINSIYET = rdbCinsiyet.CheckedItem == null ? (bool?)null : rdbCinsiyet.CheckedItem.ClassId == "1";
            // The local row is updated before either server call is made.
            manager.Update(kisi);

            var servis = new ServisYoneticisi<KisilerSer>();
            await servis.Gotur("Kisiler/KisiKaydet", new KisilerSer
            {
                TELEFONNO = kisi.TELNO,
                KAYITLINAM = kisi.ADI,
                CINSIYET = kisi.CINSIYET,
                BOY = kisi.BOY,
                KILO = kisi.KILO,
                HEDEF = kisi.HEDEF,
                DURUM = kisi.DURUM,
                // Sent as stored, so that saving the profile keeps the privacy settings.
                AyarIstatistik = (int)kisi.IstatistikEnum,
                AyarRehber = (int)kisi.RehberEnum
            });
            // The photo goes after the profile and is named after the phone number: TELNO "X"
            // uploads "X.png".
            if (kisi.RESIMPATH != null)
                await servis.ResimYukle(new MemoryStream(kisi.RESIMPATH), "Kisiler/ResimYukle?telNo=" + kisi.TELNO, kisi.TELNO + ".png");
            await DisplayAlert(AppResources.TebriklerPopupBaslik, AppResources.BasariliMesaji, AppResources.Tamam);
        }
    }
}

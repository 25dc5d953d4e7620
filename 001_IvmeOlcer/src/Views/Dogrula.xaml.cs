/*
 * Verifies a phone number by SMS and records it as the app's user. The constructor fills the
 * country picker from the embedded Ulkeler.json, preselects the phone's region, and subscribes to
 * "dogrulaSonuc", where a non-empty message becomes kod. Gonder asks the platform helper to send
 * to the dial code plus the typed digits. Dogrula compares the typed code with kod, then saves and
 * registers the user and unsubscribes. Finally it either puts Kisiler in its own tab's place or
 * pops to the root.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Models.ViewModels;
using IvmeOlcer.Resx;
using IvmeOlcer.Tedarikci;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dogrula : ContentPage
    {
        // The code the SMS carried, as PhoneAuthHelper reports it on "dogrulaSonuc".
        string kod;

        public Dogrula()
        {
            InitializeComponent();
            Title = AppResources.SmsBaslik;
            List<UlkeTasiyici> ulkeler;
            using (var okuyucu = new StreamReader(typeof(Dogrula).Assembly.GetManifestResourceStream("IvmeOlcer.Resx.Ulkeler.json")))
                ulkeler = JsonConvert.DeserializeObject<List<UlkeTasiyici>>(okuyucu.ReadToEnd());
            pckUlke.ItemsSource = ulkeler;
            // With no entry for the region's two-letter code, nothing is preselected.
            pckUlke.SelectedItem = ulkeler.FirstOrDefault(x => x.code == RegionInfo.CurrentRegion.TwoLetterISORegionName);
            MessagingCenter.Subscribe<object, string>(this, "dogrulaSonuc", (sender, sonuc) =>
            {
                // An empty result shows a failure and keeps any earlier kod.
                if (string.IsNullOrEmpty(sonuc))
                    DisplayAlert(AppResources.Uyari, AppResources.DogrulaBasarisizText, AppResources.Tamam);
                else
                    kod = sonuc;
            });
        }

        /// <summary>
        /// Dial code "+90" and text "5551234567" give "+905551234567"; with no country selected,
        /// only the typed digits remain.
        /// </summary>
        string TelNo => (pckUlke.SelectedItem as UlkeTasiyici)?.dial_code + txtTelNo.Text;

        private void BtnGonder_Clicked(object sender, EventArgs e)
        {
            // Spaces, dashes and "+" are refused, because the country code comes only from the
            // picker.
            if (string.IsNullOrEmpty(txtTelNo.Text) || !txtTelNo.Text.All(char.IsDigit))
            {
                DisplayAlert(AppResources.Uyari, AppResources.DavetUyari, AppResources.Tamam);
                return;
            }
            // The code arrives later through the "dogrulaSonuc" message, not as a result of this
            // call.
            DependencyService.Get<IPhoneAutHelper>().Dogrula(TelNo);
        }

        private async void BtnDogrula_Clicked(object sender, EventArgs e)
        {
            // Until a message has set kod, every attempt fails; the match must be exact.
            if (string.IsNullOrEmpty(kod) || txtKod.Text != kod)
            {
                await DisplayAlert(AppResources.Uyari, AppResources.KodBasarisiz, AppResources.Tamam);
                return;
            }
            var manager = new SQLiteManager<KullaniciBilgi>();
            // Reusing an existing row keeps its profile fields; ID 0 marks a row not yet inserted.
            var kullanici = manager.GetAll().FirstOrDefault() ?? new KullaniciBilgi();
            kullanici.TELNO = TelNo;
            kullanici.ULKEKODU = ((UlkeTasiyici)pckUlke.SelectedItem).code;
            kullanici.CIHAZID = CrossDeviceInfo.Current.Id;
            kullanici.DOGRULANMISMI = true;
            if (kullanici.ID == 0)
                manager.Insert(kullanici);
            else
                manager.Update(kullanici);

            await new ServisYoneticisi<KisilerSer>().Gotur("Kisiler/KisiKaydet", new KisilerSer
            {
                TELEFONNO = kullanici.TELNO,
                CIHAZID = kullanici.CIHAZID,
                KULLANICIMI = true,
                AyarIstatistik = (int)kullanici.IstatistikEnum,
                AyarRehber = (int)kullanici.RehberEnum
            });
            // Unsubscribing only after success lets failed attempts still receive new codes.
            MessagingCenter.Unsubscribe<object, string>(this, "dogrulaSonuc");
            await DisplayAlert(AppResources.TebriklerPopupBaslik, AppResources.DogrulaBasariliText, AppResources.Tamam);

            // As the tab page's first tab it gives its place to the contacts; pushed by another
            // page it goes back to the root, so the page built without a user closes and reads
            // the new record when it is opened again.
            if (Parent is AnaTabSayfa tabSayfa)
            {
                var kisiler = new Kisiler();
                // Inserting at this page's index before removing it keeps Kisiler in the same tab
                // position.
                tabSayfa.Children.Insert(tabSayfa.Children.IndexOf(this), kisiler);
                tabSayfa.Children.Remove(this);
                tabSayfa.CurrentPage = kisiler;
            }
            else
                await Navigation.PopToRootAsync();
        }
    }
}

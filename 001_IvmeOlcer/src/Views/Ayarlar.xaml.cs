/*
 * Shows and saves who may see a user's statistics and who may see their contact information. The
 * constructor loads the first locally stored KullaniciBilgi record and checks the matching radio
 * buttons, or opens the Dogrula page when no record exists. On save, with internet access and a
 * stored phone number, the checked buttons' ClassIds become the two enum values. The local record
 * is updated, and the same values are sent as query parameters to Kisiler/AyarGuncelle.
 */
using IvmeOlcer.Enums;
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Tedarikci;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Ayarlar : ContentPage
    {
        SQLiteManager<KullaniciBilgi> manager = new SQLiteManager<KullaniciBilgi>();
        /// <summary>
        /// Stays null when no record exists, which is what makes the save handler redirect to
        /// verification.
        /// </summary>
        readonly KullaniciBilgi kisi;
        public Ayarlar()
        {
            InitializeComponent();

            kisi = manager.GetAll().FirstOrDefault();
            if (kisi != null)
            {
                switch (kisi.IstatistikEnum)
                {
                    case AyarlarIstatistikEnum.Herkes:
                        rdiHerkes.IsChecked = true;
                        break;

                    case AyarlarIstatistikEnum.Arkadaslar:
                        rdiArkadaslar.IsChecked = true;
                        break;

                    case AyarlarIstatistikEnum.HicKimse:
                        rdiKimse.IsChecked = true;
                        break;

                    // Unrecognised stored values fall back to the same choice as Herkes, so one
                    // statistics button is always checked.
                    default:
                        rdiHerkes.IsChecked = true;
                        break;
                }
                switch (kisi.RehberEnum)
                {
                    case AyarlarRehberBilgiEnum.Arkadaslar:
                        rdrArkadaslar.IsChecked = true;
                        break;

                    case AyarlarRehberBilgiEnum.HicKimse:
                        rdrKimse.IsChecked = true;
                        break;

                    default:
                        rdrArkadaslar.IsChecked = true;
                        break;
                }
            }
            else
            {
                Navigation.PushAsync(new Dogrula() { Title = Resx.AppResources.KaydolSayfaBaslik });
            }
        }
        private async void BtnKaydet_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (kisi == null || string.IsNullOrEmpty(kisi.TELNO))
                {
                    await DisplayAlert(Resx.AppResources.Uyari, Resx.AppResources.UyariNumaraDogrula, Resx.AppResources.Tamam);
                    await Navigation.PushAsync(new Dogrula() { Title = Resx.AppResources.KaydolSayfaBaslik });
                }
                else
                {
                    // Expects each radio button's ClassId to hold the integer value of an enum
                    // member. Convert.ToInt32 throws on non-numeric text.
                    kisi.IstatistikEnum = (AyarlarIstatistikEnum)Convert.ToInt32(rdbIstatistik.CheckedItem.ClassId);
                    kisi.RehberEnum = (AyarlarRehberBilgiEnum)Convert.ToInt32(rdbRehber.CheckedItem.ClassId);

                    manager.Update(kisi);

                    ServisYoneticisi<KisilerSer> servis = new ServisYoneticisi<KisilerSer>();
                    btnKaydet.IsEnabled = false;
                    // The returned task is discarded, so the alert below appears without waiting
                    // for the request to finish.
                    _ = servis.Getir($"Kisiler/AyarGuncelle?TelNo={kisi.TELNO}&Istatistik={(int)kisi.IstatistikEnum}&Rehber={(int)kisi.RehberEnum}");

                    await DisplayAlert(Resx.AppResources.TebriklerPopupBaslik, Resx.AppResources.BasariliMesaji, Resx.AppResources.Tamam);
                    // Runs only after the user dismisses the alert, so the button stays disabled
                    // while it is shown.
                    btnKaydet.IsEnabled = true;
                }
            }
            else
            {
                await DisplayAlert(Resx.AppResources.Uyari, Resx.AppResources.UyariInternet, Resx.AppResources.Tamam);
            }
        }
    }
}

/*
 * Notification settings page: construction loads the first stored user record and sets three
 * on/off radio pairs from its nullable flags. With no record, it pushes the verification page
 * instead. Saving writes the three choices back to that same record, or sends the user to
 * verification when no record or phone number exists.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Resx;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BildirimAyarlari : ContentPage
    {
        private KullaniciBilgi kisi;
        private SQLiteManager<KullaniciBilgi> manager = new SQLiteManager<KullaniciBilgi>();
		private IFirebaseAnalytics eventTracker;
        public BildirimAyarlari()
		{
			InitializeComponent();
			eventTracker = DependencyService.Get<IFirebaseAnalytics>();
            kisi = manager.GetAll().FirstOrDefault();
            if (kisi != null)
            {
                // A null flag counts as enabled, so a user who never saved sees every option
                // switched on; the same rule applies to the next two pairs.
                if (kisi.Bildirim == true || !kisi.Bildirim.HasValue)
                    rdiBildirimAcik.IsChecked = true;
                else
                    rdiBildirimKapali.IsChecked = true;

                if (kisi.GorevBildirim == true || !kisi.GorevBildirim.HasValue)
                    rdiGorevAcik.IsChecked = true;
                else
                    rdiGorevKapali.IsChecked = true;

                if (kisi.SuBildirim == true || !kisi.SuBildirim.HasValue)
                    rdiSuAcik.IsChecked = true;
                else
                    rdiSuKapali.IsChecked = true;
                // Returning here skips the push to the verification page below.
                return;
            }
            
            Navigation.PushAsync(new Dogrula { Title = AppResources.KaydolSayfaBaslik});
		}

        private async void BtnKaydet_Clicked(object sender, EventArgs e)
        {
            if (kisi == null || string.IsNullOrEmpty(kisi.TELNO))
            {
                await DisplayAlert(AppResources.Uyari, AppResources.UyariNumaraDogrula, AppResources.Tamam);
                await Navigation.PushAsync(new Dogrula { Title = AppResources.KaydolSayfaBaslik });
            }
            else
            {
                // Only a checked item whose ClassId is "1" stores true; any other choice stores
                // false.
                kisi.Bildirim = rdbBildirim.CheckedItem.ClassId == "1";
                kisi.GorevBildirim = rdbGorevBildirim.CheckedItem.ClassId == "1";
                kisi.SuBildirim = rdbSuHatirlat.CheckedItem.ClassId == "1";
                manager.Update(kisi);

                // The button stays disabled until the success alert is dismissed, blocking repeat
                // saves meanwhile.
                btnKaydet.IsEnabled = false;
                await DisplayAlert(AppResources.TebriklerPopupBaslik, AppResources.BasariliMesaji, AppResources.Tamam);
                btnKaydet.IsEnabled = true;
            }
            // The event is sent on both paths, including when saving was refused.
            eventTracker.SendEvent("BildirimAyarlari");
        }

    }
}

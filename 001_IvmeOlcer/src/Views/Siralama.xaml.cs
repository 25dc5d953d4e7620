/*
 * Shows a ranking of people by total steps fetched from the service, and opens a detail page when
 * a row is tapped. Each time the page appears with internet access, GetKisiler replaces the
 * contents of the static gelenKisiler collection, which every instance of the page uses as its
 * binding context, so all instances show the same list. A pull to refresh runs the same fetch.
 * Tapping a row pushes a detail page, and an interstitial ad is shown on the first tap and on
 * every third tap after it.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using Plugin.Geolocator;
using IvmeOlcer.Tedarikci;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Essentials;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Siralama : ContentPage
    {
        #region Alanlar
        IFirebaseAnalytics eventTracker;
        /// <summary>
        /// Static, so the ranking outlives a page instance; the constructor binds to it, and the
        /// ListView follows its ObservableCollection change notifications.
        /// </summary>
        public static IList<SiralamaTasiyiciDTO> gelenKisiler = new ObservableCollection<SiralamaTasiyiciDTO>();
        /// <summary>
        /// Tap counter for ads: it starts at 1, then cycles through 2, 3 and 4 as rows are tapped.
        /// </summary>
        int sayac = 1;
        ServisYoneticisi<SiralamaTasiyiciDTO> servis = new ServisYoneticisi<SiralamaTasiyiciDTO>();
        #endregion
        #region Metodlar
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // GetKisiler is not awaited here, so the page appears at once and the list fills in
            // when the reply arrives.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                GetKisiler();
            else if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                DisplayAlert(Resx.AppResources.Uyari, Resx.AppResources.UyariInternet, Resx.AppResources.Tamam);

        }
        private async Task GetKisiler()
        {
            // The list is filled on the main thread, where the ListView reads it, and the task ends
            // once it is filled, so a pull to refresh stops its spinner then.
            var anaIs = TaskScheduler.FromCurrentSynchronizationContext();
            await Task.Factory.StartNew(() =>
            {
                return servis.Getir("Kisiler/GetirSiralama").ContinueWith(t =>
                {
                    // A failed fetch leaves the ranking as it was.
                    var icerik = t.Status == TaskStatus.RanToCompletion ? t.Result.Data : null;
                    if (icerik != null)
                    {
                        List<SiralamaTasiyiciDTO> gelenkisiler = JsonConvert.DeserializeObject<List<SiralamaTasiyiciDTO>>(icerik.ToString());
                        // The old ranking is cleared only when a successful reply carried data.
                        gelenKisiler.Clear();
                        if (gelenkisiler != null)
                        {
                            gelenkisiler = gelenkisiler.OrderByDescending(x => x.TOPLAMADIM).ToList();
                            // IDs are rank numbers given after sorting and counted over every
                            // entry, including zero-step entries that are then left out; for
                            // totals 500, 300, 0 the two kept rows get IDs 1 and 2.
                            int id = 1;
                            foreach (var item in gelenkisiler)
                            {
                                item.ID = id;
                                id++;
                                if (string.IsNullOrEmpty(item.FOTOGRAFURL)) item.FOTOGRAFURL = "varsayilan80.png";
                                if (item.TOPLAMADIM != 0)
                                    gelenKisiler.Add(item);
                            }
                        }
                    }
                }, anaIs);
            }).Unwrap();
        }
        #endregion
        #region Constructor
        public Siralama()
        {
            DependencyService.Get<IAdmobInterstitial>().Yukle();
            InitializeComponent();
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
            Title = Resx.AppResources.SiralamaSayfaBaslik;
            lblSiralamaCaption.Text = Resx.AppResources.SiralamaCaption;
            BindingContext = gelenKisiler;
        }
        #endregion
        #region Admob

        protected override bool OnBackButtonPressed()
        {
            DependencyService.Get<IAdmobInterstitial>().Yukle();
            return base.OnBackButtonPressed();
        }

        private async void LstSiralama_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e == null || e.SelectedItem == null)
                return;
            eventTracker.SendEvent("Siralamadaki Kişilere Tıkladı.");
            var secilenKisi = (SiralamaTasiyiciDTO)e.SelectedItem;
            await CrossGeolocator.Current.StopListeningAsync();
            // After an ad sayac is set to 2 and then rises by one per tap, so it is 4 again (4 % 3
            // == 1) on the third tap; ads go with taps 1, 4, 7 and so on.
            if (sayac % 3 == 1)
            {
                DependencyService.Get<IAdmobInterstitial>().Show();
                System.Threading.Thread.Sleep(571);
                sayac = 2;
                await Navigation.PushAsync(new SiralamaDetay(secilenKisi));
                // Clearing the selection lets the same row be tapped again; the null-selection
                // event this raises returns at the check above.
                lstSiralama.SelectedItem = null;
            }
            else
            {
                await Navigation.PushAsync(new SiralamaDetay(secilenKisi));
                lstSiralama.SelectedItem = null;
                sayac++;
            }
        }

        private async void LstSiralama_Refreshing(object sender, EventArgs e)
        {
            await GetKisiler();
            // The spinner is turned off only after the fetch task, including its list update, has
            // finished.
            lstSiralama.IsRefreshing = false;
        }
        #endregion
    }
}

/*
 * Fills a page with one person's activity from the record passed in, and logs a page event. When
 * internet is available, it loads the profile image and asks the service for that person's counter
 * record by phone number, then adds the record's time to the name label. Going back or leaving the
 * page asks the interstitial service to load.
 */
using IvmeOlcer.Resx;
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using IvmeOlcer.Tedarikci;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KisiHareket : ContentPage
    {
        KisilerSer _kisi;
        readonly IFirebaseAnalytics eventTracker;
        public KisiHareket(KisilerSer kisi)
        {
            Title = AppResources.AktiviteSayfaBaslik;

            _kisi = kisi;
            InitializeComponent();
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
            eventTracker.SendEvent("KisiHareket");
            // VeriDoldur is not awaited, so the constructor returns once the label and bar updates
            // are done, before the network request ends.
            VeriDoldur();
        }
        protected override bool OnBackButtonPressed()
        {
            DependencyService.Get<IAdmobInterstitial>().Yukle();
            return base.OnBackButtonPressed();
        }
        protected override void OnDisappearing()
        {
            DependencyService.Get<IAdmobInterstitial>().Yukle();
            base.OnDisappearing();
        }
        async Task VeriDoldur()
        {
            lblDurum.Text = _kisi.DURUM;
            lblNam.Text = _kisi.KAYITLINAM;
            prgToplamAdim.Maximum = Convert.ToDouble(_kisi.HEDEF);
            prgHedef.Progress = Convert.ToDouble(_kisi.HEDEF);
            prgToplamAdim.Progress = Convert.ToDouble(_kisi.TOPLAMADIM);
            // Converts steps to a distance rounded to two decimals, for example 10000 steps *
            // 0.000762 gives 7.62.
            prgKm.Progress = _kisi.TOPLAMADIM == 0 ? 0 : Math.Round(Convert.ToDouble(_kisi.TOPLAMADIM) * 0.000762, 2);
            // The int cast drops any fraction, so 10025 steps * 0.04 gives 401.
            prgKalori.Progress = (int)(Convert.ToDouble(_kisi.TOPLAMADIM) * 0.04);
            // Without internet the name label keeps only the name and no image is set.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                imgProfil.Source = new UriImageSource
                {
                    Uri = new Uri(App.ServiceAdress + "/KullaniciResimler/" + _kisi.FOTOGRAFURL),
                    CachingEnabled = false
                };
                await Task.Factory.StartNew(() => {
                    var servisYonet = new ServisYoneticisi<Models.Sayac>();
                    servisYonet.Getir("Sayac/GetirSayac?telNo=" + _kisi.TELEFONNO).ContinueWith(t =>
                    {
                        var result = t.Result.Data;
                        if (result != null)
                        {
                            var sayacBilgi = JsonConvert.DeserializeObject<Models.Sayac>(result.ToString());
                            // Label changes must run on the main thread because this continuation
                            // may not run on it.
                            Device.BeginInvokeOnMainThread(async () => {
                                lblNam.Text = lblNam.Text + " (" + AppResources.SonGuncellemeLabel + " " + sayacBilgi.T_GUN.ToShortTimeString() + ")";
                            });
                        }
                    });
                });
            }
        }
    }
}

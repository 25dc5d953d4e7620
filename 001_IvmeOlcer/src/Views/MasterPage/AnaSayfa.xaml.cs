/*
 * Master-detail shell whose menu buttons push a page onto the current detail's navigation stack,
 * or, for the counter button, replace the detail with a fresh tab page; every handler then closes
 * the menu.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Localization;
using Plugin.Geolocator;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views.MasterPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnaSayfa : MasterDetailPage
    {
        public AnaSayfa()
        {
            // Called before InitializeComponent, so it runs ahead of any handler that calls Show.
            DependencyService.Get<IAdmobInterstitial>().Yukle();
            InitializeComponent();
        }
        /// <summary>
        /// Starts at 0, so the first counter tap shows the ad and sets it to 1; two more taps raise
        /// it to 3, so every third tap after that shows it again.
        /// </summary>
        int sayi;
        private void BtnProfil_Clicked(object sender, EventArgs e)
        {
            Detail.Navigation.PushAsync(new Bilgiler() );
            IsPresented = false;
        }
        private void BtnSayac_Clicked(object sender, EventArgs e)
        {
            if (sayi % 3 == 0)
            {
                DependencyService.Get<IAdmobInterstitial>().Show();
                sayi = 1;
                CrossGeolocator.Current.StopListeningAsync();
                Detail = new NavigationPage(new AnaTabSayfa());
                IsPresented = false;
            }
            else
            {
                CrossGeolocator.Current.StopListeningAsync();
                Detail = new NavigationPage(new AnaTabSayfa());
                IsPresented = false;
                sayi++;
            }
        }
        private void BtnAyarlar_Clicked(object sender, EventArgs e)
        {
            Detail.Navigation.PushAsync(new Ayarlar());
            IsPresented = false;
        }

        private void BtnBildirimAyarlar_Clicked(object sender, EventArgs e)
        {
            Detail.Navigation.PushAsync(new BildirimAyarlari());
            IsPresented = false;
        }
    }
}

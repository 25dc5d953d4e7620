/*
 * Shows the details of one ranking entry: the constructor stores the given DTO, builds the XAML
 * controls and fills labels and progress bars from it. Leaving the page by the back button or by
 * disappearing calls Yukle on the platform's IAdmobInterstitial service.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SiralamaDetay : ContentPage
	{
        SiralamaTasiyiciDTO _sira;
		public SiralamaDetay(SiralamaTasiyiciDTO sira)
		{
            Title = "";
            _sira = sira;
			InitializeComponent ();
            // Must follow InitializeComponent, since the named controls are only created there; it
            // is not awaited, but it contains no await, so it finishes before the constructor
            // returns.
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
            lblDurum.Text =_sira.DURUM;
            lblNam.Text =_sira.ID.ToString();
            prgToplamAdim.Maximum =Convert.ToDouble(_sira.HEDEF);
            prgHedef.Progress =Convert.ToDouble(_sira.HEDEF);
            prgToplamAdim.Progress =Convert.ToDouble(_sira.TOPLAMADIM);
            // 10000 steps gives 10000 × 0.000762 = 7.62 after rounding to two places.
            prgKm.Progress = _sira.TOPLAMADIM == 0 ? 0 :Math.Round(Convert.ToDouble(_sira.TOPLAMADIM) * 0.000762, 2);
            // The int cast truncates, so 10000 steps gives 400 and 25 steps gives 1.
            prgKalori.Progress = (int)(Convert.ToDouble(_sira.TOPLAMADIM) * 0.04);

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Caching is off, so the photo is downloaded again on each visit.
                imgProfil.Source = new UriImageSource { Uri = new Uri($"{App.ServiceAdress}/KullaniciResimler/{_sira.FOTOGRAFURL}"), CachingEnabled = false };
            }
        }
    }
}

/*
 * Keeps one interstitial at a time: Yukle replaces it with a new one and starts loading. Show does
 * nothing until an ad exists and has loaded, so an early call simply shows nothing.
 */
using Android.Gms.Ads;
using IvmeOlcer.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(IvmeOlcer.Droid.Helpers.AdmobInterstitial))]
namespace IvmeOlcer.Droid.Helpers
{
    /// <summary>
    /// Loads an AdMob interstitial and shows it once it has loaded.
    /// </summary>
    public class AdmobInterstitial : IAdmobInterstitial
    {
        InterstitialAd reklam;

        public void Yukle()
        {
            reklam = new InterstitialAd(Android.App.Application.Context) { AdUnitId = "YOUR_ADMOB_INTERSTITIAL_ID" };
            reklam.LoadAd(new AdRequest.Builder().Build());
        }

        public void Show()
        {
            if (reklam != null && reklam.IsLoaded)
                reklam.Show();
        }
    }
}

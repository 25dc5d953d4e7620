using Android.App;
using IvmeOlcer.Droid.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(IvmeOlcer.Droid.ArkaPlanServisler.AdimSayServis))]
namespace IvmeOlcer.Droid.ArkaPlanServisler
{
    /// <summary>
    /// The step service that MainActivity and GorevYenileReceiver start, BootStepCounter under its
    /// new name; it is also the IStepCounter the shared pages get from DependencyService.
    /// </summary>
    [Service]
    public class AdimSayServis : BootStepCounter
    {
    }
}

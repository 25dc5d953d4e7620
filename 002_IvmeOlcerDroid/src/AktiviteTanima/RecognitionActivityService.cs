/*
 * Requests activity-recognition updates from Google Play Services every 3000 ms, delivered as
 * intents to this same service. Each update is turned into two messages on the main thread.
 * StartService and StopService build the same pending intent, which is how removal finds the
 * registration. OnHandleIntent maps the most probable activity to an image name for
 * "aktiviteDurum". It sends "aktivite" as true only for walking, on foot or running.
 */
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Xamarin.Forms;

namespace IvmeOlcer.Droid.AktiviteTanima
{
    /// <summary>
    /// Asks Google Play Services for activity updates and handles each one: "aktiviteDurum" carries
    /// the image Sayac shows, "aktivite" tells BootStepCounter whether the steps it finds count.
    /// </summary>
    [Service]
    public class RecognitionActivityService : IntentService
    {
        public RecognitionActivityService() : base("RecognitionActivityService")
        {
        }

        /// <summary>
        /// The pending intent is built anew on each read, but the same request code and component
        /// with UpdateCurrent make it match the registered one.
        /// </summary>
        PendingIntent Istek => PendingIntent.GetService(Android.App.Application.Context, 0, new Intent(Android.App.Application.Context, typeof(RecognitionActivityService)), PendingIntentFlags.UpdateCurrent);

        public void StartService()
        {
            ActivityRecognition.GetClient(Android.App.Application.Context).RequestActivityUpdates(3000, Istek);
        }

        public void StopService()
        {
            ActivityRecognition.GetClient(Android.App.Application.Context).RemoveActivityUpdates(Istek);
        }

        protected override void OnHandleIntent(Intent intent)
        {
            // Intents without a recognition result, such as a plain start, are ignored.
            if (!ActivityRecognitionResult.HasResult(intent))
                return;
            int tur = ActivityRecognitionResult.ExtractResult(intent).MostProbableActivity.Type;
            string resim;
            switch (tur)
            {
                case DetectedActivity.Still: resim = "duruyor.png"; break;
                case DetectedActivity.InVehicle: resim = "arabada.png"; break;
                case DetectedActivity.OnBicycle: resim = "bisiklet.png"; break;
                case DetectedActivity.Tilting: resim = "elinde.png"; break;
                case DetectedActivity.Running: resim = "kos.png"; break;
                case DetectedActivity.Walking:
                case DetectedActivity.OnFoot: resim = "yuruyor.png"; break;
                // Unknown and every other type fall here.
                default: resim = "bilinmiyor"; break;
            }
            // The service's worker thread hands the update to the main thread, where Sayac's views live.
            Device.BeginInvokeOnMainThread(() =>
            {
                MessagingCenter.Send<object, string>(this, "aktiviteDurum", resim);
                // Cycling, vehicle, still and tilting all send false.
                MessagingCenter.Send<object, bool>(this, "aktivite", tur == DetectedActivity.OnFoot || tur == DetectedActivity.Walking || tur == DetectedActivity.Running);
            });
        }
    }
}

using Android.App;
using Android.Content;
using Android.OS;
using IvmeOlcer.Droid.AktiviteTanima;
using IvmeOlcer.Droid.ArkaPlanServisler;
using System;
using System.Net;

namespace IvmeOlcer.Droid.Helpers
{
    //Api 30 foreground servis aktivite bildirimlerine izin vermiyor. arkaplan timerı api 26 dan büyük 29 a kadar verdiğimiz zaman basamak sayma özelliği yoğunluk nedeniyle çalışmıyor. 
    //Bu yüzden Report-Action Broadcast reciever ile adım sayma özelliğini timer ın son 15 dakikasında çalıştırıyoruz.
    [BroadcastReceiver(Enabled = true)]
    public class GorevYenileReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                // Restarts AdimSayServis only when it is not already running, as checked by its
                // Java class name.
                Intent serviceIntent = new Intent(Application.Context, typeof(AdimSayServis));
                if (!isMyServiceRunning(typeof(AdimSayServis)))
                {
                    // From API 26, where a background app may not start a plain service,
                    // StartForegroundService is used; older versions start it as a plain service.
                    //Api 30 Test => foreground servisler arkaplana aktarıldı.
                    //Api 27, 28 ve 29 için "sistem kapalıysa da çalışıyor sorunu var ancak stop metoduna erişemiyoruz.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                    {
                        Application.Context.StartForegroundService(serviceIntent);
                    }
                    else
                    {
                        Application.Context.StartService(serviceIntent); 
                    }
                }
                if (CheckInternetConnection())
                {

                    RecognitionActivityService aktiviteServis = new RecognitionActivityService();
                    aktiviteServis.StartService();
                }
            }
            catch (Exception)
            {
                // If starting fails and a connection is available, the recognition service is
                // stopped and started again.
                if (CheckInternetConnection())
                {
                    RecognitionActivityService aktiviteServisi = new RecognitionActivityService();
                    aktiviteServisi.StopService();
                    aktiviteServisi.StartService();
                }
            }
        }
        public bool CheckInternetConnection()
        {
            string CheckUrl = "http://google.com";

            try
            {

                HttpWebRequest iNetRequest = (HttpWebRequest)WebRequest.Create(CheckUrl);
                iNetRequest.Timeout = 5000;
                WebResponse iNetResponse = iNetRequest.GetResponse();

                iNetResponse.Close();

                return true;
            }
            catch (WebException)
            {

                return false;

            }
        }
        /// <summary>
        /// Searches every running service for a matching canonical Java class name.
        /// </summary>
        private bool isMyServiceRunning(System.Type cls)
        {
            ActivityManager manager = (ActivityManager)Application.Context.GetSystemService(Context.ActivityService);

            foreach (ActivityManager.RunningServiceInfo service in manager.GetRunningServices(int.MaxValue))
            {
                if (service.Service.ClassName.Equals(Java.Lang.Class.FromType(cls).CanonicalName))
                {
                    return true;
                }
            }
            return false;
        }

    }
}

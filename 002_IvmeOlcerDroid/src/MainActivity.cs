/*
 * Starts the app's Android side from its launcher activity: it adjusts background services, arms
 * two alarms and a periodic job, then brings up Xamarin.Forms and the push and ad SDKs. OnCreate
 * stops BootStepCounter if it runs and starts AdimSayServis if it does not, checking each with
 * isMyServiceRunning. It then sets a one-shot alarm through AlarmKur, a half-hourly alarm for
 * GorevYenileReceiver and a 15-minute SunucuJobService job. RecognitionActivityService starts on a
 * worker thread only when CheckInternetConnection succeeds. Xamarin.Essentials receives the
 * permission results through OnRequestPermissionsResult.
 */
using Com.OneSignal;
using System;
using Android;
using Android.App;
using Android.App.Job;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using IvmeOlcer.Droid.AktiviteTanima;
using IvmeOlcer.Droid.Gorevler;
using IvmeOlcer.Droid.Helpers;
using System.Net;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
using Xamarin.Essentials;

namespace IvmeOlcer.Droid
{
    [Activity(Label = "Step Race", Icon = "@drawable/icon", Theme = "@style/MainTheme", ExcludeFromRecents = true, MainLauncher = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        #region Variables

        /// <summary>
        /// Requested together in one runtime prompt in OnCreate.
        /// </summary>
        readonly string[] Permission = { Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation, Manifest.Permission.ReadContacts };
        /// <summary>
        /// Comes back as requestCode in OnRequestPermissionsResult.
        /// </summary>
        const int RequestId = 0;

        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestedOrientation = ScreenOrientation.Portrait;

            Intent myServiceBootStepCounter = new Intent(this, typeof(BootStepCounter));
            if (isMyServiceRunning(typeof(BootStepCounter)))
            {
                StopService(myServiceBootStepCounter);
            }

            Intent myServiceAdimSay = new Intent(this, typeof(ArkaPlanServisler.AdimSayServis));
            if (!isMyServiceRunning(typeof(ArkaPlanServisler.AdimSayServis)))
            {
                // Only API levels above 27 use StartForegroundService; 26 and 27 fall through to
                // StartService like older releases.
                if (Build.VERSION.SdkInt > BuildVersionCodes.OMr1)
                {
                    StartForegroundService(myServiceAdimSay);
                }
                else if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    StartService(myServiceAdimSay);
                }
                else
                {
                    StartService(myServiceAdimSay);
                }
            }

            AlarmKur(this);

            Intent receiver = new Intent(this, typeof(GorevYenileReceiver));
            receiver.AddFlags(ActivityFlags.ReceiverForeground);
            // UpdateCurrent reuses the same PendingIntent on each OnCreate, so SetRepeating
            // replaces the earlier alarm instead of adding another.
            PendingIntent pendingIntentAlarm = PendingIntent.GetBroadcast(this, 1, receiver, PendingIntentFlags.UpdateCurrent);
            AlarmManager alarmManagerAlarm = (AlarmManager)Android.App.Application.Context.GetSystemService(Context.AlarmService);

            // Counted on the elapsed-time clock and waking the device: the first alarm fires 30
            // minutes from now, then one fires every half hour.
            alarmManagerAlarm.SetRepeating(AlarmType.ElapsedRealtimeWakeup, AlarmManager.IntervalHalfHour, AlarmManager.IntervalHalfHour, pendingIntentAlarm);
            
            // The connection check, a network call of up to 5 seconds, runs off the UI thread so
            // that it does not hold up the start.
            Task.Run(() =>
            {
                // Blocks this worker thread for up to 5 seconds when the network does not answer.
                if (CheckInternetConnection())
                {
                    RecognitionActivityService aktiviteServis = new RecognitionActivityService();
                    if (!isMyServiceRunning(typeof(RecognitionActivityService)))
                    {
                        aktiviteServis.StartService();
                    }
                }
            });

            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                JobScheduler js = (JobScheduler)GetSystemService(Context.JobSchedulerService);
                var jobId = 1071;
                var componentName = new ComponentName(this, Java.Lang.Class.FromType(typeof(SunucuJobService)));
                // The period is 15 * 60 * 1000 = 900000 ms, which is 15 minutes; scheduling jobId
                // 1071 again replaces the earlier job.
                var jobInfo = new JobInfo.Builder(jobId, componentName)
                   .SetPeriodic(15 * 60 * 1000)
                   .SetRequiredNetworkType(NetworkType.Any)
                   .Build();
                js.Schedule(jobInfo);
            }

            // FormsAppCompatActivity reads these layouts in base.OnCreate, so they have to be set
            // first.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);
            CrossCurrentActivity.Current.Activity = this;
            Platform.Init(this, savedInstanceState);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // Runtime permission prompts exist only from API 23, so older devices skip this
                // call.
                RequestPermissions(Permission, RequestId);
            }

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());

            OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID").EndInit();
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            MobileAds.Initialize(this.ApplicationContext, "YOUR_ADMOB_APP_ID");
        }

        /// <summary>
        /// Compares each running service's class name with the Java canonical name of cls;
        /// int.MaxValue asks for as many entries as the system will return.
        /// </summary>
        private bool isMyServiceRunning(System.Type cls)
        {
            ActivityManager manager = (ActivityManager)GetSystemService(Context.ActivityService);

            foreach (var service in manager.GetRunningServices(int.MaxValue))
            {
                if (service.Service.ClassName.Equals(Java.Lang.Class.FromType(cls).CanonicalName))
                {
                    return true;
                }
            }
            return false;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Passes the result to Xamarin.Essentials so its pending permission requests can
            // finish.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Arms a one-shot wake-up alarm 1000 * 60 * 25 = 1500000 ms, which is 25 minutes, past the
        /// current wall-clock time. Each call replaces the alarm already pending, because
        /// UpdateCurrent reuses the PendingIntent with request code 0.
        /// </summary>
        internal static void AlarmKur(Context context)
        {
            Intent receiver = new Intent(context, typeof(SunucuyaAktarGorevi));
            receiver.AddFlags(ActivityFlags.ReceiverForeground);
            PendingIntent pendingIntentAlarm = PendingIntent.GetBroadcast(context, 0, receiver, PendingIntentFlags.UpdateCurrent);
            AlarmManager alarmManagerAlarm = (AlarmManager)Android.App.Application.Context.GetSystemService(Context.AlarmService);

            Java.Util.Calendar calendarAlarm = Java.Util.Calendar.Instance;

            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // SetExactAndAllowWhileIdle lets the alarm fire during Doze on API 23 and later,
                // where plain SetExact may be deferred.
                alarmManagerAlarm.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, calendarAlarm.TimeInMillis + (1000 * 60 * 25), pendingIntentAlarm);
            }
            else
            {
                alarmManagerAlarm.SetExact(AlarmType.RtcWakeup, calendarAlarm.TimeInMillis + (1000 * 60 * 25), pendingIntentAlarm);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Returns true only if a response arrives within 5000 ms. HttpWebRequest throws
        /// WebException on timeouts, network failures and HTTP error statuses, so all of these give
        /// false. Any other exception type reaches the caller.
        /// </summary>
        public bool CheckInternetConnection()
        {
            string CheckUrl = "http://google.com";
            try
            {
                HttpWebRequest iNetRequest = (HttpWebRequest)WebRequest.Create(CheckUrl);
                iNetRequest.Timeout = 5000;
                WebResponse iNetResponse = iNetRequest.GetResponse();
                // Closing the response frees its connection once it has proven that the network is
                // reachable.
                iNetResponse.Close();
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}

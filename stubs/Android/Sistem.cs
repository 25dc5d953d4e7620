// Stand-in for the Android system around the app (no Android can run here): the services that
// run, the alarms and jobs that wait until the phone stand-in fires them, the sensor listeners it
// feeds, and the main thread's queue. Only the stand-ins and the phone stand-in use this class.
using Android.App;
using Android.App.Job;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using YerTutucu;

namespace Android
{
    public static class Sistem
    {
        public static Application Uygulama { get; private set; }
        public static Looper AnaIs { get; private set; }
        public static string Dil = "tr_TR";
        public static BuildVersionCodes Surum;
        /// <summary>The sensor features the phone has.</summary>
        public static HashSet<string> Ozellikler;
        /// <summary>The steps the step counter has counted since the phone started.</summary>
        public static float AdimSayaci;
        public static List<Service> Calisanlar;
        public static Dictionary<string, Tuple<PendingIntent, bool>> Alarmlar;
        public static Dictionary<int, JobInfo> Isler;
        public static List<Tuple<ISensorEventListener, Sensor>> Dinleyiciler;
        public static List<PendingIntent> AktiviteIstekleri;
        static Dictionary<string, object> servisler;

        /// <summary>A new phone: nothing runs, nothing is set; the calling thread is the main thread.</summary>
        public static void Sifirla()
        {
            Uygulama = new Application();
            AnaIs = new Looper();
            Surum = BuildVersionCodes.Q;
            AdimSayaci = 0;
            Ozellikler = new HashSet<string> { PackageManager.FeatureSensorStepDetector, PackageManager.FeatureSensorStepCounter };
            Calisanlar = new List<Service>();
            Alarmlar = new Dictionary<string, Tuple<PendingIntent, bool>>();
            Isler = new Dictionary<int, JobInfo>();
            Dinleyiciler = new List<Tuple<ISensorEventListener, Sensor>>();
            AktiviteIstekleri = new List<PendingIntent>();
            servisler = new Dictionary<string, object>
            {
                [Context.AlarmService] = new AlarmManager(),
                [Context.JobSchedulerService] = new JobScheduler(),
                [Context.ActivityService] = new ActivityManager(),
                [Context.NotificationService] = new NotificationManager(),
                [Context.SensorService] = new SensorManager(),
                [Context.PowerService] = new PowerManager(),
            };
        }

        internal static object Servis(string ad) => servisler.TryGetValue(ad, out var servis) ? servis : null;

        internal static ComponentName ServisBaslat(Intent intent)
        {
            var servis = Calisanlar.FirstOrDefault(x => x.GetType() == intent.Tur);
            if (servis == null)
            {
                servis = (Service)Activator.CreateInstance(intent.Tur);
                Calisanlar.Add(servis);
                servis.OnCreate();
            }
            servis.OnStartCommand(intent, StartCommandFlags.None, 1);
            return new ComponentName(intent.Tur);
        }

        internal static bool ServisDurdur(Type tur)
        {
            var servis = Calisanlar.FirstOrDefault(x => x.GetType() == tur);
            if (servis == null || !Calisanlar.Remove(servis))
                return false;
            servis.OnDestroy();
            return true;
        }

        /// <summary>Fires every alarm that is set; one-shot alarms are used up.</summary>
        public static void AlarmlariCal()
        {
            foreach (var alarm in Alarmlar.ToList())
            {
                if (!alarm.Value.Item2)
                    Alarmlar.Remove(alarm.Key);
                Ortam.Yaz("[alarm] " + alarm.Value.Item1.Intent.Tur?.Name);
                alarm.Value.Item1.Gonder();
            }
        }

        /// <summary>Runs every scheduled job once.</summary>
        public static void IsleriCalistir()
        {
            foreach (var is_ in Isler.Values.ToList())
            {
                Ortam.Yaz("[iş] " + is_.Bilesen.Tur.Name);
                ((JobService)Activator.CreateInstance(is_.Bilesen.Tur)).OnStartJob(new JobParameters(is_.Id));
            }
        }

        /// <summary>A sensor of the given type fires once, with these values.</summary>
        public static void SensorOlayi(SensorType tur, params float[] degerler)
        {
            foreach (var dinleyici in Dinleyiciler.Where(x => x.Item2.Type == tur).ToList())
                dinleyici.Item1.OnSensorChanged(new SensorEvent(dinleyici.Item2, degerler));
        }

        /// <summary>Google Play Services' activity recognition reports an activity to whoever asked for updates.</summary>
        public static void AktiviteBildir(int tur)
        {
            List<PendingIntent> istekler;
            lock (AktiviteIstekleri)
                istekler = AktiviteIstekleri.ToList();
            foreach (var istek in istekler)
                istek.Gonder(new Android.Gms.Location.ActivityRecognitionResult(new Android.Gms.Location.DetectedActivity(tur)));
        }
    }
}

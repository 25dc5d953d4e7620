// Stand-in for the parts of Android (Mono.Android) that the app calls; no Android SDK can be had
// here. Services, alarms, jobs, sensors and permissions work through Android.Sistem.
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.OS;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using YerTutucu;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadPhoneNumbers = "android.permission.READ_PHONE_NUMBERS";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string SendSms = "android.permission.SEND_SMS";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Content
{
    [Flags] public enum ActivityFlags { ReceiverForeground = 0x10000000 }

    public abstract class Context
    {
        public const string AlarmService = "alarm";
        public const string JobSchedulerService = "jobscheduler";
        public const string ActivityService = "activity";
        public const string NotificationService = "notification";
        public const string SensorService = "sensor";
        public const string PowerService = "power";

        public Context ApplicationContext => Android.App.Application.Context;
        public PackageManager PackageManager { get; } = new PackageManager();
        public object GetSystemService(string name) => Sistem.Servis(name);
        /// <summary>
        /// From API 26 an app in the background may not start a plain service. The phone has no
        /// screen state, so a start from outside an activity while none of the app's services runs
        /// is taken as one.
        /// </summary>
        public ComponentName StartService(Intent service) => Build.VERSION.SdkInt >= BuildVersionCodes.O && !(this is Android.App.Activity) && Sistem.Calisanlar.Count == 0
            ? throw new InvalidOperationException("Not allowed to start service " + service.Tur?.Name + ": app is in background")
            : Sistem.ServisBaslat(service);
        /// <summary>
        /// Starts the service with no deadline, unlike Android, which stops the app if the service
        /// does not call StartForeground within a few seconds.
        /// </summary>
        public ComponentName StartForegroundService(Intent service) => Sistem.ServisBaslat(service);
        public bool StopService(Intent service) => Sistem.ServisDurdur(service.Tur);
    }

    public class Intent
    {
        public Intent() { }
        public Intent(Context packageContext, Type type) { Tur = type; }
        /// <summary>The component the intent names (stand-in).</summary>
        public Type Tur { get; }
        /// <summary>What a sender attached, such as an activity recognition result (stand-in).</summary>
        public object Ek { get; set; }
        /// <summary>
        /// The flags are ignored here, unlike Android, which adds them to the intent.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;
    }

    public class ComponentName
    {
        internal ComponentName(Type tur) { Tur = tur; }
        public ComponentName(Context context, Java.Lang.Class cls) : this(cls.Tur) { }
        internal Type Tur { get; }
        public string ClassName => Java.Lang.Class.FromType(Tur).CanonicalName;
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }
}

namespace Android.Content.PM
{
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
    public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }
    public enum Permission { Denied = -1, Granted = 0 }

    public class PackageManager
    {
        public const string FeatureSensorStepDetector = "android.hardware.sensor.stepdetector";
        public const string FeatureSensorStepCounter = "android.hardware.sensor.stepcounter";
        public bool HasSystemFeature(string name) => Sistem.Ozellikler.Contains(name);
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, OMr1 = 27, P = 28, Q = 29 }
    public enum WakeLockFlags { Partial = 1 }
    public interface IBinder { }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => Sistem.Surum;
        }
    }

    public class Bundle
    {
        internal Dictionary<string, string> Degerler { get; } = new Dictionary<string, string>();
        public void PutString(string key, string value) => Degerler[key] = value;
        public override string ToString() => string.Join(", ", Degerler.Select(x => x.Key + "=" + x.Value));
    }

    public class PowerManager
    {
        /// <summary>
        /// Always true in this stub, whereas Android reports whether the screen is on.
        /// </summary>
        public bool IsInteractive => true;
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();

        public class WakeLock
        {
            /// <summary>
            /// Acquire and Release do nothing here, while on Android a partial wake lock keeps the
            /// CPU running.
            /// </summary>
            public void Acquire() { }
            public void Release() { }
        }
    }

    /// <summary>The main thread's queue: BeginInvokeOnMainThread and awaits on the main thread land here.</summary>
    public sealed class Looper : SynchronizationContext
    {
        readonly ConcurrentQueue<Action> kuyruk = new ConcurrentQueue<Action>();
        readonly int anaIplik = Thread.CurrentThread.ManagedThreadId;

        public bool AnaIpliktemi => Thread.CurrentThread.ManagedThreadId == anaIplik;
        public bool Bos => kuyruk.IsEmpty;
        public void Ekle(Action is_) => kuyruk.Enqueue(is_);
        public override void Post(SendOrPostCallback d, object state) => Ekle(() => d(state));

        /// <summary>Runs what is waiting, on the calling (main) thread; an exception is printed as a crash.</summary>
        public void Isle()
        {
            while (kuyruk.TryDequeue(out var is_))
            {
                try { is_(); }
                catch (Exception ex) { Ortam.Yaz("[hata] " + ex); }
            }
        }
    }
}

namespace Android.Hardware
{
    public enum SensorType { Accelerometer = 1, StepDetector = 18, StepCounter = 19 }
    public enum SensorDelay { Fastest = 0, Game = 1, Ui = 2, Normal = 3 }
    public enum SensorStatus { Unreliable = 0, AccuracyLow = 1, AccuracyMedium = 2, AccuracyHigh = 3 }

    public class Sensor
    {
        internal Sensor(SensorType type) { Type = type; }
        public SensorType Type { get; }
    }

    public class SensorEvent
    {
        internal SensorEvent(Sensor sensor, float[] values) { Sensor = sensor; Values = values; }
        public Sensor Sensor { get; }
        public IList<float> Values { get; }
    }

    public interface ISensorEventListener
    {
        void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    public class SensorManager
    {
        public const float StandardGravity = 9.80665f;

        /// <summary>
        /// Always returns a sensor here, unlike Android, which gives null when the device lacks
        /// that sensor.
        /// </summary>
        public Sensor GetDefaultSensor(SensorType type) => new Sensor(type);

        /// <summary>
        /// A listener registered again for the same sensor is not added twice. The step counter
        /// reports on change, so, as on Android, a new listener gets its current count at once, on
        /// the main thread.
        /// </summary>
        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
        {
            if (!Sistem.Dinleyiciler.Any(x => x.Item1 == listener && x.Item2.Type == sensor.Type))
            {
                Sistem.Dinleyiciler.Add(Tuple.Create(listener, sensor));
                if (sensor.Type == SensorType.StepCounter)
                    Sistem.AnaIs.Ekle(() => listener.OnSensorChanged(new SensorEvent(sensor, new[] { Sistem.AdimSayaci })));
            }
            // Always true in this stub, and the rate is ignored; Android returns false when the
            // listener cannot be registered.
            return true;
        }

        public void UnregisterListener(ISensorEventListener listener) => Sistem.Dinleyiciler.RemoveAll(x => x.Item1 == listener);
    }
}

namespace Android.App
{
    public enum PendingIntentFlags { UpdateCurrent = 0x8000000 }
    public enum AlarmType { RtcWakeup = 0, ElapsedRealtimeWakeup = 2 }
    public enum StartCommandResult { NotSticky = 2, Sticky = 1 }
    [Flags] public enum StartCommandFlags { None = 0 }
    public enum NotificationImportance { None = 0, Default = 3 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public string Permission { get; set; }
    }

    public class Application : Context
    {
        public static Context Context => Sistem.Uygulama;
    }

    public class Activity : Context
    {
        public ScreenOrientation RequestedOrientation { get; set; }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnDestroy() { }

        /// <summary>Android launches the activity (stand-in): create, start, resume.</summary>
        public void Baslat(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }

        /// <summary>The user answers at once, as the phone stand-in is set to.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Ortam.Yaz("[izin] " + string.Join(", ", permissions) + ": " + (Ortam.IzinVer ? "verildi" : "reddedildi"));
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(x => Ortam.IzinVer ? Permission.Granted : Permission.Denied).ToArray());
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    public abstract class Service : Context
    {
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }
        public void StopSelf() => Sistem.ServisDurdur(GetType());
        public void StartForeground(int id, Notification notification) => Ortam.Yaz("[bildirim] " + notification.Metin);
        public void StopForeground(bool removeNotification) { }
    }

    public abstract class IntentService : Service
    {
        protected IntentService(string name) { }
        protected abstract void OnHandleIntent(Intent intent);
        public override IBinder OnBind(Intent intent) => null;

        /// <summary>Handles the intent, then stops, as an IntentService does.</summary>
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Runs on the calling thread here, unlike Android's IntentService, which handles each
            // intent on its own worker thread.
            OnHandleIntent(intent);
            StopSelf();
            return StartCommandResult.NotSticky;
        }
    }

    public class PendingIntent
    {
        enum Tur { Activity, Broadcast, Service }
        readonly Tur tur;
        readonly int kod;
        internal Intent Intent { get; }

        PendingIntent(Tur tur, int kod, Intent intent) { this.tur = tur; this.kod = kod; Intent = intent; }
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(Tur.Activity, requestCode, intent);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(Tur.Broadcast, requestCode, intent);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(Tur.Service, requestCode, intent);

        /// <summary>Two pending intents for the same kind, request code and component are the same one.</summary>
        internal string Anahtar => tur + "/" + kod + "/" + Intent.Tur?.FullName;

        internal void Gonder(object ek = null)
        {
            Intent.Ek = ek;
            if (tur == Tur.Broadcast)
                ((Android.Content.BroadcastReceiver)Activator.CreateInstance(Intent.Tur)).OnReceive(Application.Context, Intent);
            else if (tur == Tur.Service)
                Sistem.ServisBaslat(Intent);
        }
    }

    public class AlarmManager
    {
        public const long IntervalHalfHour = 1800000;
        /// <summary>
        /// Trigger time and interval are not kept here, whereas Android fires the alarm at those
        /// times.
        /// </summary>
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Sistem.Alarmlar[operation.Anahtar] = Tuple.Create(operation, true);
        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Sistem.Alarmlar[operation.Anahtar] = Tuple.Create(operation, false);
        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => SetExact(type, triggerAtMillis, operation);
    }

    public class ActivityManager
    {
        public IList<RunningServiceInfo> GetRunningServices(int maxNum)
            => Sistem.Calisanlar.Take(maxNum).Select(x => new RunningServiceInfo { Service = new ComponentName(x.GetType()) }).ToList();

        public class RunningServiceInfo
        {
            public ComponentName Service { get; set; }
        }
    }

    public class Notification
    {
        internal string Metin { get; set; }

        public class Builder
        {
            readonly Notification bildirim = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { }
            public Builder SetContentText(string text) { bildirim.Metin = text; return this; }
            /// <summary>
            /// Icon, colour and ongoing settings are dropped in this stub; only the text is kept.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetColorized(bool colorize) => this;
            public Builder SetOngoing(bool ongoing) => this;
            public Notification Build() => bildirim;
        }
    }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { }
        public string Description { get; set; }
    }

    public class NotificationManager
    {
        public void CreateNotificationChannel(NotificationChannel channel) { }
        public void Cancel(int id) { }
    }
}

namespace Android.App.Job
{
    public enum NetworkType { None = 0, Any = 1 }

    public class JobParameters
    {
        internal JobParameters(int jobId) { JobId = jobId; }
        public int JobId { get; }
    }

    public class JobInfo
    {
        internal int Id { get; private set; }
        internal ComponentName Bilesen { get; private set; }

        public class Builder
        {
            readonly JobInfo is_ = new JobInfo();
            public Builder(int jobId, ComponentName jobService) { is_.Id = jobId; is_.Bilesen = jobService; }
            /// <summary>
            /// The period is ignored here, whereas Android runs the job at most once per period and
            /// raises that period to at least 15 minutes.
            /// </summary>
            public Builder SetPeriodic(long intervalMillis) => this;
            public Builder SetRequiredNetworkType(NetworkType networkType) => this;
            public JobInfo Build() => is_;
        }
    }

    public class JobScheduler
    {
        public const int ResultSuccess = 1;
        /// <summary>A job with the same id replaces the earlier one.</summary>
        public int Schedule(JobInfo job)
        {
            Sistem.Isler[job.Id] = job;
            return ResultSuccess;
        }
    }

    public abstract class JobService : Service
    {
        public abstract bool OnStartJob(JobParameters @params);
        public abstract bool OnStopJob(JobParameters @params);
        public override IBinder OnBind(Intent intent) => null;
        /// <summary>
        /// Only prints here and ignores wantsReschedule, while Android ends the job and reschedules
        /// it when asked.
        /// </summary>
        public void JobFinished(JobParameters @params, bool wantsReschedule) => Ortam.Yaz("[iş] bitti: " + @params.JobId);
    }
}

// Plain stand-ins for Google Play Services (AdMob, activity recognition) and Firebase (App, Auth,
// Analytics): they let the app run and say on the phone's screen what they did.
using Android.App;
using Android.Content;
using Android.OS;
using Java.Util.Concurrent;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using YerTutucu;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        /// <summary>
        /// Does nothing here; the real call starts the Mobile Ads SDK.
        /// </summary>
        public static void Initialize(Context context, string applicationCode) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        public InterstitialAd(Context context) { }
        public string AdUnitId { get; set; }
        public bool IsLoaded { get; private set; }
        /// <summary>
        /// The ad counts as loaded at once, with no network request, where AdMob loads it in the
        /// background and only then sets IsLoaded.
        /// </summary>
        public void LoadAd(AdRequest request) => IsLoaded = true;

        public void Show()
        {
            // Writes a line instead of showing a full-screen ad, and notifies no ad listener.
            Ortam.Yaz("[reklam] geçiş reklamı gösterildi");
            IsLoaded = false;
        }
    }
}

namespace Android.Gms.Location
{
    public class DetectedActivity
    {
        public const int InVehicle = 0;
        public const int OnBicycle = 1;
        public const int OnFoot = 2;
        public const int Still = 3;
        public const int Unknown = 4;
        public const int Tilting = 5;
        public const int Walking = 7;
        public const int Running = 8;

        public DetectedActivity(int type) { Type = type; }
        public int Type { get; }
    }

    public class ActivityRecognitionResult
    {
        internal ActivityRecognitionResult(DetectedActivity activity) { MostProbableActivity = activity; }
        public DetectedActivity MostProbableActivity { get; }
        public static bool HasResult(Intent intent) => intent?.Ek is ActivityRecognitionResult;
        public static ActivityRecognitionResult ExtractResult(Intent intent) => intent?.Ek as ActivityRecognitionResult;
    }

    public class ActivityRecognitionClient
    {
        /// <summary>Callers may be on any thread, as with Google Play Services.</summary>
        public void RequestActivityUpdates(long detectionIntervalMillis, PendingIntent callbackIntent)
        {
            lock (Sistem.AktiviteIstekleri)
            {
                RemoveActivityUpdates(callbackIntent);
                Sistem.AktiviteIstekleri.Add(callbackIntent);
            }
        }

        public void RemoveActivityUpdates(PendingIntent callbackIntent)
        {
            lock (Sistem.AktiviteIstekleri)
                Sistem.AktiviteIstekleri.RemoveAll(x => x.Anahtar == callbackIntent.Anahtar);
        }
    }

    public static class ActivityRecognition
    {
        public static ActivityRecognitionClient GetClient(Context context) => new ActivityRecognitionClient();
    }
}

namespace Firebase
{
    public class FirebaseException : Exception
    {
        public FirebaseException(string message) : base(message) { }
    }

    public class FirebaseOptions
    {
        public class Builder
        {
            /// <summary>
            /// Each setter ignores its value and Build gives empty options, where the real builder
            /// keeps these values for FirebaseApp.
            /// </summary>
            public Builder SetApplicationId(string applicationId) => this;
            public Builder SetApiKey(string apiKey) => this;
            public Builder SetProjectId(string projectId) => this;
            public Builder SetDatabaseUrl(string databaseUrl) => this;
            public FirebaseOptions Build() => new FirebaseOptions();
        }
    }

    public class FirebaseApp
    {
        public static FirebaseApp InitializeApp(Context context, FirebaseOptions options, string name) => new FirebaseApp();
    }
}

namespace Firebase.Auth
{
    public class FirebaseAuth
    {
        public static FirebaseAuth GetInstance(FirebaseApp app) => new FirebaseAuth();
    }

    public class PhoneAuthCredential
    {
        internal PhoneAuthCredential(string smsCode) { SmsCode = smsCode; }
        public string SmsCode { get; }
    }

    public class PhoneAuthProvider
    {
        static readonly Random rastgele = new Random();

        public static PhoneAuthProvider GetInstance(FirebaseAuth auth) => new PhoneAuthProvider();

        /// <summary>
        /// "Sends" a new code by SMS to a number in international form and, as Firebase does when
        /// it reads the SMS itself, reports it through the callbacks; any other number fails.
        /// </summary>
        public void VerifyPhoneNumber(string phoneNumber, long timeout, TimeUnit unit, Activity activity, OnVerificationStateChangedCallbacks callbacks)
        {
            if (!Regex.IsMatch(phoneNumber ?? "", @"^\+\d{8,15}$"))
            {
                callbacks.OnVerificationFailed(new FirebaseException("Geçersiz telefon numarası: " + phoneNumber));
                return;
            }
            var kod = rastgele.Next(100000, 1000000).ToString();
            Ortam.Yaz("[SMS] " + phoneNumber + ": doğrulama kodunuz " + kod);
            callbacks.OnCodeSent(Guid.NewGuid().ToString(), new ForceResendingToken());
            callbacks.OnVerificationCompleted(new PhoneAuthCredential(kod));
        }

        public class ForceResendingToken { }

        public abstract class OnVerificationStateChangedCallbacks
        {
            public abstract void OnVerificationCompleted(PhoneAuthCredential credential);
            public abstract void OnVerificationFailed(FirebaseException exception);
            public virtual void OnCodeSent(string verificationId, ForceResendingToken forceResendingToken) { }
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics
    {
        public static FirebaseAnalytics GetInstance(Context context) => new FirebaseAnalytics();
        /// <summary>
        /// Writes the event as a line instead of sending it to Analytics.
        /// </summary>
        public void LogEvent(string name, Bundle @params) => Ortam.Yaz("[analitik] " + name + (@params == null ? "" : " {" + @params + "}"));
    }
}

/*
 * Starts Firebase phone-number verification for shared code and reports the outcome over
 * MessagingCenter. The constructor sets up a named Firebase app for the instance. Dogrula asks
 * Firebase to verify a number within 60 seconds. Firebase answers through the overridden
 * callbacks, which store the result in sonuc and publish it as "dogrulaSonuc".
 */
using Firebase;
using Firebase.Auth;
using IvmeOlcer.Helpers;
using Java.Util.Concurrent;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Dependency(typeof(IvmeOlcer.Droid.Helpers.PhoneAuthHelper))]

namespace IvmeOlcer.Droid.Helpers
{
    public class PhoneAuthHelper : PhoneAuthProvider.OnVerificationStateChangedCallbacks, IPhoneAutHelper
    {
        
        FirebaseApp app;
        FirebaseAuth auth;
        string sonuc;
        string dogrulamaId;
        PhoneAuthProvider.ForceResendingToken resendToken;

        public PhoneAuthHelper()
        {
            BaslatFireBase();
            auth = FirebaseAuth.GetInstance(app);
        }

        public string Dogrula(string telNo)
        {
            PhoneAuthProvider.GetInstance(auth).VerifyPhoneNumber(telNo, 60, TimeUnit.Seconds, CrossCurrentActivity.Current.Activity,this );
            // Returns whatever sonuc holds right now; it is set only by the callbacks, so the
            // result of this request reaches callers through "dogrulaSonuc".
            return sonuc;
        }

        public void BaslatFireBase()
        {
            //init buraya yazılmasının sebebi Dependecy Service in Xamarin Forms'dan erişme imkanı vermesidir.
            if (app == null)
            {
                var options = new FirebaseOptions.Builder()
                    .SetApplicationId("YOUR_FIREBASE_APPLICATION_ID")
                    .SetApiKey("YOUR_FIREBASE_API_KEY")
                    .SetProjectId("YOUR_FIREBASE_PROJECT_ID")
                    .SetDatabaseUrl("https://YOUR_FIREBASE_PROJECT_ID.firebaseio.com")
                    .Build();
                app = FirebaseApp.InitializeApp(Android.App.Application.Context, options,"com.companyname.StepRace");
                auth = FirebaseAuth.GetInstance(app);
            }
        }
        public override void OnVerificationCompleted(PhoneAuthCredential credential)
        {
            sonuc = credential.SmsCode;
            MessagingCenter.Send<object, string>(this, "dogrulaSonuc", sonuc);
        }

        public override void OnVerificationFailed(FirebaseException exception)
        {
            // Listeners tell a failed verification apart by this empty string.
            sonuc = "";
            MessagingCenter.Send<object, string>(this, "dogrulaSonuc", sonuc);
        }

        public override void OnCodeSent(string verificationId, PhoneAuthProvider.ForceResendingToken forceResendingToken)
        {
            // These are only stored; nothing here publishes them or uses them for a resend.
            dogrulamaId = verificationId;
            resendToken = forceResendingToken;
        }
    }
}

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Runtime;
using IvmeOlcer.Droid.AktiviteTanima;
using IvmeOlcer.Droid.ArkaPlanServisler;
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Resx;
using IvmeOlcer.Tedarikci;
using Plugin.LocalNotifications;
using SQLite;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IvmeOlcer.Droid.Helpers
{
    /// <summary>
    /// Runs as an Android service, listens to one motion sensor and every 100 steps writes the
    /// steps counted since the newest AdimBilgi row opened, calories and distance to it. Every
    /// instance (the service Android starts, the one DependencyService makes) shares one count and
    /// one listener.
    /// </summary>
    [Service]
    public class BootStepCounter : Service, ISensorEventListener, IBootStepCounter, IStepCounter
    {
        private SensorManager sManager;
        static int toplamAdim, sonAktivite;
        static BootStepCounter dinleyici;
        // The step counter's previous report, and whether this process has taken up the count
        // that the newest row holds.
        static float? sayacDegeri;
        static bool sayimYuklendi;
        public int ToplamAdim { get => toplamAdim; set => toplamAdim = value; } //toplam adım sayısı
        // Steps is the day total: today's AdimBilgi rows before the newest one, plus ToplamAdim.
        // Saatlik is the count written into the newest row; SonAktivite counts the steps since
        // Sayac's reset set it to 0.
        public int Steps
        {
            get
            {
                using (var adimlar = new SQLiteManager<AdimBilgi>())
                    return adimlar.GetAll().OrderByDescending(x => x.ID).Skip(1).Where(x => x.TarihSaat.Date == DateTime.Now.Date).Sum(x => x.ADIMSAYI) + ToplamAdim;
            }
            set => ToplamAdim = value;
        }
        public int Saatlik { get => ToplamAdim; set => ToplamAdim = value; }
        public int SonAktivite { get => sonAktivite; set => sonAktivite = value; }
        // The first instance to register is the one listener that every instance registers, until
        // that instance is destroyed.
        BootStepCounter Dinleyici => dinleyici ?? (dinleyici = this);
        private static int Kaynak; //Android'in play Store'da sunduğu seçeneklerden hangisine sahip olduğunu tutar 
        private float mYOffset; //almaçların değerlerini biribirinden sapmasını önlemek için oluşturduğumuz değer.
        private Android.OS.PowerManager.WakeLock wakeLock;
        bool durum = true;//lokalden mi verileri önceden alalım
        float mLimit = 16;//adımı sayıp saymayacağımızı kontrol etmek için kullanıyoruz
        float[] mLastValues = new float[6];
        float[] mScale = new float[2];
        float[] mLastDirections = new float[6];
        float[][] mLastExtremes = { new float[6], new float[6] };
        float[] mLastDiff = new float[6];
        int mLastMatch = -1;
        public BootStepCounter()
        {
            // The 480 is a virtual screen height; readings are mapped around its middle (240) so
            // the peak detector works in that scale.
            int h = 480;

            mYOffset = h * 0.5f;
            // Scale for acceleration: 240 / (2 * 9.81) is about 12.2, negated, so one g moves the
            // value by about 12 units.
            mScale[0] = -(h * 0.5f * (1.0f / (SensorManager.StandardGravity * 2)));
            mScale[1] = -(h * 0.5f * (1.0f / 60.0f));
            // While the latest "aktivite" message says false, the accelerometer path finds steps
            // but does not count them.
            MessagingCenter.Subscribe<object, bool>(this, "aktivite", (sender, value) =>
            {
                durum = value;
            }, null);
        }
        /// <summary>
        /// Servisi başlatır
        /// </summary>
        public void InitSensorService()
        {
            // The sensor source is chosen in this order: step detector, then step counter, then
            // raw accelerometer. Kaynak records the choice so that OnSensorChanged reads events
            // correctly.
            sManager = Android.App.Application.Context.GetSystemService(Context.SensorService) as SensorManager;
            PackageManager pm = Android.App.Application.Context.PackageManager;
            {
                RecognitionActivityService aktiviteServis;
                // The connection check runs off the calling (UI) thread, so a slow network does not
                // hold it up.
                Task.Run(() =>
                {
                    if (CheckInternetConnection())
                    {
                        try
                        {
                            aktiviteServis = new RecognitionActivityService();
                            aktiviteServis.StartService();
                        }
                        catch (Exception)
                        {
                            //API 29 arkaplan timethreadi yoğunluğu sorunu
                        }
                    }
                });
                if (pm.HasSystemFeature(PackageManager.FeatureSensorStepDetector))
                { //Android sistemin step detector var mı bunu kontrol ediyoruz yeni açılan cihazlar genelde bunu kulalnıyor
                    sManager.RegisterListener(Dinleyici, sManager.GetDefaultSensor(SensorType.StepDetector), SensorDelay.Fastest);
                    Kaynak = 1;
                }
                else if (pm.HasSystemFeature(PackageManager.FeatureSensorStepCounter))
                { //step counter var mı kontrol ediyoruz
                    sManager.RegisterListener(Dinleyici, sManager.GetDefaultSensor(SensorType.StepCounter), SensorDelay.Fastest);
                    Kaynak = 2;
                }
                else
                { //hiçbir yoksa da bunu kullanıyoruz ama bu diğerlerine göre daha fazla batarya gerektiriyor
                    sManager.RegisterListener(Dinleyici, sManager.GetDefaultSensor(SensorType.Accelerometer), SensorDelay.Normal);
                    Kaynak = 3;
                }
            }
            //burası eğer ilk yüklendiyse ilk default değerlerini basmamız için gerekli
            var connection = new SQLiteManager<AdimBilgi>();
            // Seeds a first row with ID 1 only when the table has no row with a nonzero ID. The
            // save in OnSensorChanged needs at least one row.
            var adimBilgi = connection.GetAllSart(x => x.ID != 0).LastOrDefault();
            if (adimBilgi == null)
            {
                connection.Insert(new AdimBilgi { ID = 1, ADIMSAYI = 0, TarihSaat = DateTime.Now, Kalori = 0, Mesafe = 0.00f });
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
        /// Balatarya yükünden tasarruf etmek için y7red sensörü durdurduk. bunu istediğimiz yerden Dependecy Service ile çağırabiliyoruz 
        /// </summary>
        public void StopSensorService()
        {
            SensorManager sManager = Android.App.Application.Context.GetSystemService(Context.SensorService) as SensorManager;
            sManager.UnregisterListener(Dinleyici);
        }

        /// <summary>
        /// bu kadarı almanın istemediğini servistir elimizde bu olmadan da süpermiş
        /// </summary>
        /// <param name="sensor">Almaçlar</param>
        /// <param name="accuracy">Doğruluk polisesi</param>
        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
            Console.WriteLine("OnAccuracyChanged");
        }
        /// <summary>
        /// alıcılar üzerindeki değieşkenin değiştiği ani çalışır
        /// </summary>
        /// <param name="e">Alıcı ne gibi değişiklik gerçekleştirdiğini belirttiğimiz istisna</param>
        public async void OnSensorChanged(SensorEvent e)
        {
            // The count is kept in memory, so a new process (a restart by the system) takes it up
            // from the newest row at its first event, and the next save does not write a smaller
            // total over that row.
            if (!sayimYuklendi)
            {
                sayimYuklendi = true;
                using (var adimlar = new SQLiteManager<AdimBilgi>())
                    ToplamAdim = adimlar.GetAll().OrderByDescending(x => x.ID).FirstOrDefault()?.ADIMSAYI ?? 0;
            }
            int onceki = ToplamAdim;
            // The detector fires once per step, so each event adds 1. The counter reports the steps
            // since the phone started, so each of its events adds what it gained since the previous
            // one; the first, which Android sends when the listener registers, only sets the start.
            if (Kaynak == 1) //step detectör varsa buraya giriyor
                ToplamAdim = ToplamAdim + 1;
            else if (Kaynak == 2)
            {
                if (sayacDegeri != null)
                    ToplamAdim = ToplamAdim + (int)(e.Values[0] - sayacDegeri.Value);
                sayacDegeri = e.Values[0];
            }
            else if (Kaynak == 3) //counter veya detectör yoksa burasını çalıştırıyoruz
            {
                int j = 1;
                //3 tane alıcıya bakıyoruz. bu sayede 1 - 2 - 3 ün x - y - z ekseninde gerçekleştirdiği değişimleri kaydediyoruz
                float vSum = 0;
                // j is fixed at 1, so mScale[1] is used here and not the gravity scale in
                // mScale[0].
                for (int i = 0; i < 3; i++)
                {
                    float v = mYOffset + e.Values[i] * mScale[j];
                    vSum += v;
                }
                int k = 0;
                // The mean of the x, y and z readings is fed to a single peak detector, slot k =
                // 0.
                float v2 = vSum / 3;

                float direction = (v2 > mLastValues[k] ? 1 : (v2 < mLastValues[k] ? -1 : 0));
                // A direction change means the previous value was a peak or a trough. diff is the
                // swing between the last maximum and minimum.
                if (direction == -mLastDirections[k])
                {
                    // Direction changed
                    int extType = (direction > 0 ? 0 : 1); // minumum or maximum?
                    mLastExtremes[extType][k] = mLastValues[k];
                    float diff = Math.Abs(mLastExtremes[extType][k] - mLastExtremes[1 - extType][k]);

                    if (diff > mLimit)
                    {
                        //yüksek bir olasılıkla adım atmış kontrolü
                        bool isAlmostAsLargeAsPrevious = diff > (mLastDiff[k] * 2 / 3);
                        bool isPreviousLargeEnough = mLastDiff[k] > (diff / 3);
                        bool isNotContra = (mLastMatch != 1 - extType);

                        // A step counts only when this swing is between 2/3 and 3 times the
                        // previous one, and the last match was not the opposite extreme.
                        if (isAlmostAsLargeAsPrevious && isPreviousLargeEnough && isNotContra)
                        {
                            // Every 500 steps, losing the connection forces counting back on,
                            // whatever the "aktivite" message said. The check runs off the sensor
                            // thread, so what it finds counts from the next step on.
                            if (ToplamAdim % 500 == 0)
                            {
                                Task.Run(() =>
                                {
                                    if (!(CheckInternetConnection()))
                                    {
                                        durum = true;
                                    }
                                });
                            }
                            if (durum)
                            {
                                mLastMatch = extType;
                                ToplamAdim = ToplamAdim + 1;
                            }
                        }
                        else
                        {
                            mLastMatch = -1;
                        }
                    }
                    mLastDiff[k] = diff;
                }
                mLastDirections[k] = direction;
                mLastValues[k] = v2;
            }
            if (ToplamAdim != onceki)
            {
                SonAktivite += ToplamAdim - onceki;
                MessagingCenter.Send<object, string>(this, "adimSayi", Steps.ToString());
            }
            //sayaç ve kalori değişim kodu
            if (ToplamAdim % 100 == 0)
            {
                var dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), App.DbName);
                using SQLiteConnection connection = new SQLiteConnection(dbPath);
                connection.CreateTable<KullaniciBilgi>();
                connection.CreateTable<AdimBilgi>();
                // Works on the row with the highest ID, which is the current day. If the table is
                // empty, adim is null and the next line throws.
                var adim = connection.Table<AdimBilgi>().ToList().OrderByDescending(x => x.ID).FirstOrDefault();
                adim.ADIMSAYI = ToplamAdim;
                // 0.04 kcal per step and 0.762 m per step. For example, 6000 steps gives 240 kcal
                // and 4.572 km.
                adim.Kalori = ToplamAdim * 0.04;
                adim.Mesafe = ToplamAdim * (0.762f / 1000);
                connection.Update(adim);
                // A new day has begun when the row was opened on an earlier date.
                if (DateTime.Now.Date > adim.TarihSaat.Date) //gün değişti
                {
                    ServisYoneticisi<Sayac> servisY = new ServisYoneticisi<Sayac>();
                    Sayac sayac = new Sayac
                    {
                        ADIM = adim.ADIMSAYI,
                        KALORI = Convert.ToInt32(adim.Kalori),
                        MESAFE = (float)adim.Mesafe,
                        T_GUN = DateTime.Now, //veritabanında tarihTim olarak kaydedebilmesi için eklendi
                        Kisiler_ID = 1
                    };
                    KullaniciBilgi kisi = connection.Table<KullaniciBilgi>().FirstOrDefault();
                    // The totals are sent before the new row is inserted. If sending throws, the
                    // async void handler fails and no new day row is opened. With no user record
                    // nothing is sent and no notification is shown; the new row still opens.
                    if (kisi != null)
                        await servisY.Gotur("Sayac/SayacEkle?telNo=" + kisi.TELNO, sayac); //eklenen değerleri bulutta da kaydedebilmek için sunucuya serileştirilerek gönderiliyor
                    connection.Insert(new AdimBilgi { ADIMSAYI = 0, TarihSaat = DateTime.Now, Kalori = 0, Mesafe = 0.00f }); //bugün için yeni bir adım kayıdı açılıyor
                    // Goal messages need a user record and informative notifications on; a null
                    // preference counts as on, as BildirimAyarlari reads it.
                    bool hedefBildir = kisi != null && kisi.Bildirim != false;

                    // A goal under 1000 is replaced by 6000 for these messages only; the change is
                    // not saved.
                    if (kisi?.HEDEF < 1000) //veritabanı eski olsada hedef sabit olarak 6000 alınıyor
                    {
                        kisi.HEDEF = 6000;
                    }
                    LocalNotificationsImplementation.NotificationIconId = Resource.Drawable.appicon;
                    if (hedefBildir && kisi.HEDEF > ToplamAdim) //hedef daha büyükse
                    {
                        if (kisi.HEDEF / 2 > ToplamAdim) //ama hedefin yarısınıda geçmediyse
                        {
                            // Notification IDs 1071, 1454 and 1512 keep the three messages
                            // apart from each other and from the foreground notification, 1453.
                            CrossLocalNotifications.Current.Show(AppResources.PushGayretBaslik, AppResources.PushGayretIcerik + " " + (kisi.HEDEF - ToplamAdim), 1071, DateTime.Now.AddSeconds(3));
                        }
                        else if (kisi.HEDEF / 2 < ToplamAdim) //hedefin yarısını geçtiyse
                        {
                            
                            CrossLocalNotifications.Current.Show(AppResources.PushAzKaldiBaslik, AppResources.PushAzKaldiIcerik + " " + (kisi.HEDEF - ToplamAdim), 1454, DateTime.Now.AddSeconds(3));
                        }
                    }
                    else if (hedefBildir && kisi.HEDEF <= ToplamAdim)//hedef ulaştıysa
                    {
                        CrossLocalNotifications.Current.Show(AppResources.HedefTamamBaslik, AppResources.HedefTamamIcerik, 1512, DateTime.Now.AddSeconds(3));
                    }
                    // The water reminder follows SuBildirim the same way, under an ID of its own.
                    if (kisi != null && kisi.SuBildirim != false)
                        CrossLocalNotifications.Current.Show(AppResources.SuHatirlatBildirimBaslikText, AppResources.SuHatirlatBildirimIcerikText, 1923, DateTime.Now.AddSeconds(3));
                    // The running count starts again for the new row. The rows are written at each
                    // hundredth step, so the remainder (steps taken since the last write, also while
                    // the totals were being sent) carries over.
                    ToplamAdim %= 100;
                }
            }
        }
        public override Android.OS.IBinder OnBind(Android.Content.Intent intent)
        {
            return null;
        }
        /// <summary>
        /// Suruclu servisi olarak çalıştırıldı!
        /// </summary>
        public override StartCommandResult OnStartCommand(Android.Content.Intent intent, StartCommandFlags flags, int startId)
        {
            registerForService();
            // The wake lock is taken once, when the screen is off. The listener registered here is
            // the one InitSensorService registers, so a step is counted once.
            Task.Factory.StartNew(() => //arkaplanda fakat farklı bir thread üzerinde çalışıyor. bu sayede android süzülürse thread kapanmıyor
            {
                try
                {
                    Android.OS.PowerManager pm = (Android.OS.PowerManager)Android.App.Application.Context.GetSystemService(Context.PowerService);
                    bool isScreenOn = pm.IsInteractive; // ekran durumu kapalıysa thread'e yeni bir kilit girdi beklemsin diye bunu kullandık
                    if (!isScreenOn && wakeLock == null)
                    {
                        wakeLock = pm.NewWakeLock(Android.OS.WakeLockFlags.Partial, "BootStepCounter");
                        wakeLock.Acquire();
                    }
                    SensorManager sensorManager = Android.App.Application.Context.GetSystemService(Context.SensorService) as SensorManager;
                    PackageManager packageManager = Android.App.Application.Context.PackageManager;

                    if (packageManager.HasSystemFeature(PackageManager.FeatureSensorStepDetector))
                    { //Android sistemin step detector var mı bunu kontrol ediyoruz yeni açılan cihazlar genelde bunu kulalnıyor
                        sensorManager.RegisterListener(Dinleyici, sensorManager.GetDefaultSensor(SensorType.StepDetector), SensorDelay.Fastest);
                        Kaynak = 1;
                    }
                    else if (packageManager.HasSystemFeature(PackageManager.FeatureSensorStepCounter))
                    { //step counter var mı kontrol ediyoruz
                        sensorManager.RegisterListener(Dinleyici, sensorManager.GetDefaultSensor(SensorType.StepCounter), SensorDelay.Fastest);
                        Kaynak = 2;
                    }
                    else
                    { //hiçbir yoksa da bunu kullanıyoruz ama bu diğerlerine göre daha fazla batarya gerektiriyor
                        // In this path the accelerometer uses SensorDelay.Fastest, while
                        // InitSensorService uses Normal.
                        sensorManager.RegisterListener(Dinleyici, sensorManager.GetDefaultSensor(SensorType.Accelerometer), SensorDelay.Fastest);
                        Kaynak = 3;
                    }

                }
                catch (Exception)
                {
                }
            }

            , TaskCreationOptions.LongRunning);

            // Sticky tells Android to restart the service after killing it, with a null intent.
            return StartCommandResult.Sticky;
        }
        /// <summary>
        /// Servis sonlandırılma kodu
        /// </summary>
        public override void OnDestroy()
        {
            NotificationManager mNotificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
            // 1453 is the foreground notification, so it is removed together with the service.
            mNotificationManager.Cancel(1453);
            StopSelf();
            StopForeground(true);
            wakeLock?.Release();
            // The stopped service hears neither the sensor nor the activity updates; its next start
            // registers a listener again.
            StopSensorService();
            MessagingCenter.Unsubscribe<object, bool>(this, "aktivite");
            if (dinleyici == this)
                dinleyici = null;
            base.OnDestroy();
        }
        /// <summary>
        /// Foregroundda çalışması için notification eklenmeli
        /// Foreground çalıştırmazsak Android arkaplan servislerini öldürüyor!
        /// </summary>
        void registerForService()
        {

            // From API 26 a notification channel must exist before StartForeground can use its ID.
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
            {

                Android.App.NotificationChannel chan = new Android.App.NotificationChannel("1453", "Step Race", Android.App.NotificationImportance.None);
                chan.Description = AppResources.BildirimAciklama;
                Android.App.NotificationManager manager = (Android.App.NotificationManager)GetSystemService(Context.NotificationService);
                manager.CreateNotificationChannel(chan);


                Android.App.Notification notification = new Android.App.Notification.Builder(this, "1453")
                    .SetContentText(AppResources.BildirimAciklama)
                    .SetSmallIcon(Resource.Drawable.appicon)
                    .SetColor(808080)
                    .SetColorized(true)
                    .SetOngoing(true)
                    .Build();

                StartForeground(1453, notification);
            }
            else
            {
                Android.App.Notification notification = new Android.App.Notification.Builder(this)
                    .SetContentText(AppResources.BildirimAciklama)
                    .SetOngoing(true)
                    .SetColor(808080)
                    .SetColorized(true)
                    .Build();
                StartForeground(1453, notification); //Eski cihazlara uyumlu olması için notification basımı
            }
        }
    }
}

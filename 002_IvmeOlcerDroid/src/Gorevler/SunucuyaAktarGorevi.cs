using Android.Content;
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Tedarikci;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace IvmeOlcer.Droid.Gorevler
{
    /// <summary>
    /// Receives MainActivity's 25-minute alarm: sets it again and sends today's steps to the server.
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    public class SunucuyaAktarGorevi : BroadcastReceiver
    {
        public override async void OnReceive(Context context, Intent intent)
        {
            MainActivity.AlarmKur(context);
            await Aktar();
        }

        /// <summary>
        /// Sends the verified user's totals for today (the sum of today's AdimBilgi rows, kcal and
        /// km as BootStepCounter computes them). Without a user or a connection nothing is sent.
        /// SunucuJobService runs the same transfer.
        /// </summary>
        public static async Task Aktar()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                return;
            KullaniciBilgi kisi;
            int adim;
            using (var kullanicilar = new SQLiteManager<KullaniciBilgi>())
                kisi = kullanicilar.GetSart(x => x.DOGRULANMISMI == true);
            if (kisi == null)
                return;
            using (var adimlar = new SQLiteManager<AdimBilgi>())
                adim = adimlar.GetAll().Where(x => x.TarihSaat.Date == DateTime.Now.Date).Sum(x => x.ADIMSAYI);
            var sayac = new Sayac
            {
                ADIM = adim,
                KALORI = Convert.ToInt32(adim * 0.04),
                MESAFE = adim * (0.762f / 1000),
                T_GUN = DateTime.Now,
                Kisiler_ID = 1
            };
            await new ServisYoneticisi<Sayac>().Gotur("Sayac/SayacEkle?telNo=" + kisi.TELNO, sayac);
        }
    }
}

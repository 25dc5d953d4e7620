using Android;
using Cihaz;
using IvmeOlcer.Helpers;
using Microsoft.AspNetCore.Builder;
using Sunucu;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// The phone stand-in drives one app per process, as a phone does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IvmeOlcer.Tests
{
    /// <summary>What the tests share: one server stand-in, new phones with their data in a temporary folder.</summary>
    static class Ortak
    {
        static readonly WebApplication sunucu = SunucuUygulamasi.Baslat("http://127.0.0.1:0");
        static int sira;

        /// <summary>A phone launched as Android launches the app; hazirlik sets the phone up before that, klasor keeps an earlier phone's data.</summary>
        public static Telefon Telefon(Action hazirlik = null, string klasor = null)
        {
            var telefon = new Telefon(klasor ?? Path.Combine(Path.GetTempPath(), "ivmeolcer-testleri", Guid.NewGuid().ToString("N")), sunucu.Adres());
            hazirlik?.Invoke();
            telefon.Baslat();
            return telefon;
        }

        public static string YeniNumara() => "532" + (1000000 + Interlocked.Increment(ref sira)).ToString().Substring(1) + "00";

        /// <summary>Verifies the number on the tab page's Dogrula, with the code the SMS brought.</summary>
        public static string Dogrula(this Telefon telefon, string numara)
        {
            telefon.Komut("tap Numara Doğrula");
            telefon.Komut("type txtTelNo " + numara);
            telefon.Komut("tap Gönder");
            telefon.Komut("type txtKod " + SonKod(telefon));
            return telefon.Komut("tap Doğrula");
        }

        public static string SonKod(Telefon telefon) => telefon.Olaylar.Last(x => x.StartsWith("[SMS]")).Split(' ').Last();

        /// <summary>Waits for an app task while the phone's main thread keeps running.</summary>
        public static T Sonuc<T>(Task<T> gorev)
        {
            while (!gorev.IsCompleted)
            {
                Sistem.AnaIs.Isle();
                Thread.Sleep(5);
            }
            return gorev.Result;
        }

        public static List<T> Satirlar<T>() where T : class, new()
        {
            using (var manager = new SQLiteManager<T>())
                return manager.GetAll();
        }

        /// <summary>Moves the newest step row to this hour yesterday, so the next hundredth step opens a new one.</summary>
        public static void SatiriEskit() => Guncelle<Models.LocalModels.AdimBilgi>(x => x.OrderBy(y => y.ID).Last(), x => x.TarihSaat = DateTime.Now.AddDays(-1));

        public static void Guncelle<T>(Func<List<T>, T> secim, Action<T> degisiklik) where T : class, new()
        {
            using (var manager = new SQLiteManager<T>())
            {
                var satir = secim(manager.GetAll());
                degisiklik(satir);
                manager.Update(satir);
            }
        }
    }
}

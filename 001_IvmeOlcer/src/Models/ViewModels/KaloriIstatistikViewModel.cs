/*
 * Three view models each open their own SQLiteManager over AdimBilgi rows and refresh the newest
 * row with the live Saatlik count from IStepCounter. They then summarize the table: calories per
 * day, distance per day, and the single best day. The refresh converts steps at 0.04 calories and
 * 0.000762 distance per step. Each instance holds its connection until Dispose is called.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Models.LocalModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace IvmeOlcer.Models.ViewModels
{
    public class KaloriIstatistikViewModel : IDisposable
    {
        public List<Tasiyici<DateTime, double>> Data { get; set; }

        /// <summary>
        /// The field initializer runs before the constructor body, so the connection is open when
        /// the body reads rows.
        /// </summary>
        SQLiteManager<AdimBilgi> manager = new SQLiteManager<AdimBilgi>();
        public KaloriIstatistikViewModel()
        {
            // Each constructor first writes the newest row's current count into it, so the figures
            // below include the steps not yet saved.
            var steps = DependencyService.Get<IStepCounter>().Saatlik;
            // The highest ID counts as newest; with no rows nothing is updated and Data ends up an
            // empty list.
            var son = manager.GetAll().OrderByDescending(x => x.ID).FirstOrDefault();
            if (son != null)
            {
                // The count is overwritten, not added to, so Saatlik must already be the newest
                // row's full count.
                son.ADIMSAYI = steps;
                // Example: 5,000 steps gives 5,000 × 0.04 = 200 for Kalori and 5,000 × 0.000762 =
                // 3.81 for Mesafe.
                son.Kalori = steps * 0.04;
                son.Mesafe = steps * 0.000762f;
                manager.Update(son);
            }

            // Groups the rows by calendar day. Key is the first row's full timestamp, not
            // midnight, so it can carry an hour.
            Data = manager.GetAll()
                .GroupBy(x => x.TarihSaat.Date)
                .Select(x => new Tasiyici<DateTime, double>
                {
                    Key = x.First().TarihSaat,
                    Value = x.Sum(y => y.Kalori ?? 0)
                })
                .OrderByDescending(x => x.Key).Take(7).ToList();
        }

        public void Dispose()
        {
            manager.Dispose();
        }
    }

    public class MesafeIstatistikViewModel : IDisposable
    {
        public List<Tasiyici<DateTime, float>> Data { get; set; }

        SQLiteManager<AdimBilgi> manager = new SQLiteManager<AdimBilgi>();

        public MesafeIstatistikViewModel()
        {
            // Uses the same refresh as KaloriIstatistikViewModel, so each constructed view model
            // writes the newest row again.
            var steps = DependencyService.Get<IStepCounter>().Saatlik;
            var son = manager.GetAll().OrderByDescending(x => x.ID).FirstOrDefault();
            if (son != null)
            {
                son.ADIMSAYI = steps;
                son.Kalori = steps * 0.04;
                son.Mesafe = steps * 0.000762f;
                manager.Update(son);
            }
            // Sums Mesafe per day as a float, and a null Mesafe adds 0.
            Data = manager.GetAll()
                .GroupBy(x => x.TarihSaat.Date)
                .Select(x => new Tasiyici<DateTime, float>
                {
                    Key = x.First().TarihSaat,
                    Value = x.Sum(y => y.Mesafe ?? 0)
                })  
                .OrderByDescending(x => x.Key).Take(7).ToList();
        }


        public void Dispose()
        {
            manager.Dispose();
        }
    }

    public class TumZamanlarIstatistikViewModel : IDisposable
    {
        public AdimBilgi Rekorlar { get; set; }

        SQLiteManager<AdimBilgi> manager = new SQLiteManager<AdimBilgi>();

        public TumZamanlarIstatistikViewModel()
        {
            var steps = DependencyService.Get<IStepCounter>().Saatlik;
            var son = manager.GetAll().OrderByDescending(x => x.ID).FirstOrDefault();
            if (son != null)
            {
                son.ADIMSAYI = steps;
                son.Kalori = steps * 0.04;
                son.Mesafe = steps * 0.000762f;
                manager.Update(son);
            }

            // Recomputes calories and distance from the summed ADIMSAYI instead of summing the
            // stored values, so rows with null Kalori or Mesafe still count. Rekorlar is null when
            // there are no rows. On a tie, the day whose group comes first wins, because
            // OrderByDescending is stable.
            Rekorlar = manager.GetAll().GroupBy(x => x.TarihSaat.Date)
                .Select(x => new AdimBilgi
                {
                    TarihSaat = x.First().TarihSaat,
                    ADIMSAYI = x.Sum(y => y.ADIMSAYI),
                    Kalori = x.Sum(y => y.ADIMSAYI) * 0.04,
                    Mesafe = x.Sum(y => y.ADIMSAYI) * 0.000762f
                })
                .OrderByDescending(x => x.ADIMSAYI).FirstOrDefault();
        }


        public void Dispose()
        {
            manager.Dispose();
        }
    }
}

/*
 * Builds a step summary of up to seven days from AdimBilgi rows stored in SQLite. The constructor
 * first writes the step counter's Saatlik reading into the newest row. It then groups every row by
 * calendar day and sums the steps for each day. Dispose releases the manager.
 */
using IvmeOlcer.Models.LocalModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using IvmeOlcer.Helpers;
using System.Linq.Expressions;

namespace IvmeOlcer.Models.ViewModels
{
    public class AdimIstatistikViewModel : IDisposable
    {
        private SQLiteManager<AdimBilgi> manager = new SQLiteManager<AdimBilgi>();

        public List<Tasiyici<DateTime,int>> Data { get; set; }
        public AdimIstatistikViewModel()
        {
            var bilgi = DependencyService.Get<IStepCounter>().Saatlik;

            // Newest means highest ID; with an empty table nothing is updated.
            var sonKayit  = manager.GetAll().OrderByDescending(x => x.ID).FirstOrDefault();
            if(sonKayit!=null)
            {
                sonKayit.ADIMSAYI = bilgi;
                // Example: 1000 steps give Kalori 40 and Mesafe 0.762.
                sonKayit.Kalori = bilgi * 0.04;
                sonKayit.Mesafe = bilgi * 0.000762f;
                manager.Update(sonKayit);
            }
            this.Data = manager.GetAll().GroupBy(x=> x.TarihSaat.Date).Select(x=> new Tasiyici<DateTime, int>
            {
                Key = x.First().TarihSaat,
                Value = x.Sum(y=>y.ADIMSAYI)
            }).OrderByDescending(x=>x.Key).Take(7).ToList();

        }

 

        public void Dispose()
        {
            manager.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}

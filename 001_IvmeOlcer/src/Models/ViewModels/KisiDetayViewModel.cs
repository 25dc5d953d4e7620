/*
 * Fetches the name under which a given phone number is registered and exposes it as the bindable
 * kayitliAd property. The constructor starts Getir without awaiting it. Getir reads the sender's
 * number from local storage, sends both numbers to the Kisiler service, and a continuation stores
 * the reply or a localized fallback in kayitliAd, whose setter raises PropertyChanged.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Resx;
using IvmeOlcer.Tedarikci;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IvmeOlcer.Models.ViewModels
{
    public class KisiDetayViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName] string propName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }


        string KayitliAd;
        public string kayitliAd
        {
            get
            {
                return KayitliAd;
            }
            set
            {
                KayitliAd = value;
                OnPropertyChanged("kayitliAd");
            }
        }

        public KisiDetayViewModel(string telefonNo)
        {
            Getir(telefonNo);
        }

        public async Task Getir(string telefonNo)
        {
            await Task.Run(() =>
            {
                using SQLiteManager<KullaniciBilgi> kullaniciBilgiSQLiteManager = new SQLiteManager<KullaniciBilgi>();
                // The sender's number is taken from the first locally stored user record.
                string telNo = kullaniciBilgiSQLiteManager.GetAll().FirstOrDefault().TELNO;

                var servisYoneticisi = new ServisYoneticisi<KisilerSer>();
                servisYoneticisi.Getir("Kisiler/GetirKisiKayit?telNo=" + telefonNo + "&gonderenTelNo=" + telNo).ContinueWith(t =>
                {
                    // Both null data and data whose text is empty select the localized fallback
                    // message instead of the service reply.
                    if (t.Result.Data != null && !string.IsNullOrEmpty(t.Result.Data.ToString()))
                        kayitliAd = t.Result.Data.ToString();
                    else
                        kayitliAd = AppResources.HakkimdaKayitliDegil;
                });
            });
        }
    }
}

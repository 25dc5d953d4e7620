/*
 * Builds the main tabbed page and can look up this device's person record from the service. The
 * first tab depends on local SQLite: with no verified user it is the verification page, otherwise
 * the people page. Counter, statistics and ranking tabs follow it.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Tedarikci;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnaTabSayfa : TabbedPage
    {
        public AnaTabSayfa()
        {
            InitializeComponent();
            var manager = new SQLiteManager<KullaniciBilgi>();
            var kullanici = manager.GetSart(x => x.DOGRULANMISMI == true);
            if (kullanici == null || !kullanici.DOGRULANMISMI)
            { this.Children.Add(new Dogrula()); }
            else
            {
               this.Children.Add(new Kisiler());
            }
            this.Children.Add(new Sayac());
            this.Children.Add(new IstatistiklerTabbed());
            this.Children.Add(new Siralama());
            // The first tab is always one of the two pages above, so index 1 always selects the
            // counter page.
            CurrentPage = Children[1];
        }

        public async System.Threading.Tasks.Task<KisilerSer> KisiKontrol()
        {
            ServisYoneticisi<KisilerSer> servisYoneticisi = new ServisYoneticisi<KisilerSer>();

            string cihazId = CrossDeviceInfo.Current.Id;

            var kisi = await servisYoneticisi.Getir("Kisiler?cihazId=" + cihazId);
            // The response's Data is turned back into text and parsed as JSON into KisilerSer.
            KisilerSer kisiler = JsonConvert.DeserializeObject<KisilerSer>(kisi.Data.ToString());
            return kisiler;
        }
    }
}

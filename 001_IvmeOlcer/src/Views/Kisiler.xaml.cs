/*
 * Shows the phone's contacts split into app users and people to invite. Each time the page
 * appears, and from the refresh button, RehberGonder uploads every contact that has a number and
 * replaces kisiler with the server's reply. Listele rebuilds both groups from kisiler and the
 * search text, and typing in the search box runs it again. Tapping a user opens KisiDetayTabbed;
 * tapping anyone else opens the share sheet with an invitation.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using IvmeOlcer.Models.LocalModels;
using IvmeOlcer.Resx;
using IvmeOlcer.Tedarikci;
using IvmeOlcer.Utility;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Kisiler : ContentPage
    {
        /// <summary>
        /// The list is empty until the first reply, so an early search shows two empty groups.
        /// </summary>
        List<KisilerSer> kisiler = new List<KisilerSer>();

        public Kisiler()
        {
            InitializeComponent();
            Title = AppResources.KisilerSayfaBaslik;
            var yenile = new ToolbarItem { Text = AppResources.YenileButtonText, IconImageSource = "yenile.png", Order = ToolbarItemOrder.Primary, Priority = 0 };
            yenile.Clicked += async (sender, e) => await RehberGonder();
            ToolbarItems.Add(yenile);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await RehberGonder();
        }

        /// <summary>
        /// Sends the whole address book; the reply marks which contacts use the app.
        /// </summary>
        async Task RehberGonder()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert(AppResources.Uyari, AppResources.UyariInternet, AppResources.Tamam);
                return;
            }
            // Permission is asked for only when not yet granted; a refusal returns silently and
            // keeps the list already shown.
            if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts) != PermissionStatus.Granted
                && (await CrossPermissions.Current.RequestPermissionsAsync(Permission.Contacts))[Permission.Contacts] != PermissionStatus.Granted)
                return;

            // Contacts without a number are dropped, and only the first number is kept, as digits
            // only: "+1 (555) 010-2030" becomes "15550102030".
            var rehber = (await Contacts.GetAllAsync()).Where(x => x.Phones.Any()).Select(x => new KisilerSer
            {
                KAYITLINAM = x.DisplayName,
                TELEFONNO = new string(x.Phones[0].PhoneNumber.Where(char.IsDigit).ToArray())
            }).ToList();
            // With no stored user, the query ends in "telNo=" with nothing after it.
            var telNo = new SQLiteManager<KullaniciBilgi>().GetAll().FirstOrDefault()?.TELNO;
            var sonuc = await new ServisYoneticisi<KisilerSer>().TopluGotur("Kisiler/RehberKaydet?telNo=" + telNo, rehber);
            // The reply replaces the list, and its KULLANICIMI flags decide which group each
            // contact lands in.
            kisiler = JsonConvert.DeserializeObject<List<KisilerSer>>(sonuc.Data.ToString());
            Listele();
        }

        /// <summary>
        /// The app's users first, then everyone else to invite, both filtered by the search text.
        /// </summary>
        void Listele()
        {
            // Null names and null search text count as empty, and an empty search matches every
            // contact, since IndexOf of "" is 0.
            var bulunan = kisiler.Where(x => (x.KAYITLINAM ?? "").IndexOf(srcKisi.Text ?? "", StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
            lstKisiler.ItemsSource = new List<Gruplama<string, KisilerSer>>
            {
                new Gruplama<string, KisilerSer>(AppResources.UygulamaAdi, bulunan.Where(x => x.KULLANICIMI)),
                new Gruplama<string, KisilerSer>(AppResources.DavetEtBaslik, bulunan.Where(x => !x.KULLANICIMI))
            };
        }

        private void SrcKisi_TextChanged(object sender, TextChangedEventArgs e)
        {
            Listele();
        }

        private async void LstKisiler_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!(e.SelectedItem is KisilerSer kisi))
                return;
            // Clearing the selection lets the same row be tapped again; the event this raises
            // carries null and returns above.
            lstKisiler.SelectedItem = null;
            if (kisi.KULLANICIMI)
                await Navigation.PushAsync(new KisiDetayTabbed(kisi));
            else
                await CrossShare.Current.Share(new ShareMessage { Title = AppResources.DavetEtBaslik, Text = AppResources.DavetEtIcerik });
        }
    }
}

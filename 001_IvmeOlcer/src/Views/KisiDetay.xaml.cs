/*
 * Shows details for one contact. The constructor stores the contact, sets the title and name
 * label, gets the analytics service and binds a KisiDetayViewModel keyed by the phone number. A
 * button click then reveals lblKayit and logs an event.
 */
using System;
using IvmeOlcer.Helpers;
using IvmeOlcer.Models;
using IvmeOlcer.Models.ViewModels;
using IvmeOlcer.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KisiDetay : ContentPage
    {
        private KisilerSer _kisi;
        IFirebaseAnalytics eventTracker;
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Each time the page reappears, a new view model is built from the same phone number,
            // replacing the previous one.
            BindingContext = new KisiDetayViewModel(_kisi.TELEFONNO);
        }

        public KisiDetay(KisilerSer kisi)
        {
            _kisi = kisi;
            Title = AppResources.HakkimdaSayfasiBaslik;
            InitializeComponent();

            eventTracker = DependencyService.Get<IFirebaseAnalytics>();

            lblNam.Text = _kisi.KAYITLINAM;

            BindingContext = new KisiDetayViewModel(_kisi.TELEFONNO);
        }

        private void BtnGoster_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // When AyarRehber is 2, the label shows the RehberKapali text; otherwise it keeps
                // its current text.
                if (_kisi.AyarRehber == 2)
                {
                    lblKayit.Text = AppResources.RehberKapali;
                }

                lblKayit.IsVisible = true;

                // The event name is Nk followed by the stored name, so a name X gives NkX.
                eventTracker.SendEvent("Nk" + _kisi.KAYITLINAM);

            });
        }

    }
}

/*
 * A calorie statistics page that adds a refresh toolbar item and sends an analytics event through
 * a platform service resolved from DependencyService; tapping the item reruns InitializeComponent
 * to reload the page's XAML content.
 */
using IvmeOlcer.Helpers;
using IvmeOlcer.Resx;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KaloriIstatistik : ContentPage
    {
        IFirebaseAnalytics eventTracker;
        public KaloriIstatistik()
        {
            InitializeComponent();
            var yenile = new ToolbarItem { Text = AppResources.Geri, IconImageSource = "yenile.png", Order = ToolbarItemOrder.Primary, Priority = 0 };
            yenile.Clicked += ToolbarItem_Clicked;
            ToolbarItems.Add(yenile);
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
            // Sent from the constructor, so it fires once per page instance.
            eventTracker.SendEvent("KaloriIst");
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            InitializeComponent();
        }
    }
}

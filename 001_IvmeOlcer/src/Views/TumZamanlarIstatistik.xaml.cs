/*
 * Shows the all-time record values on a page with three progress bars and a date label. The
 * constructor and the refresh toolbar handler each build a new view model and copy its Rekorlar
 * values straight into the controls, with no binding. When Rekorlar is null, every bar falls back
 * to 0 and the label to empty text.
 */
using System;
using IvmeOlcer.Models.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TumZamanlarIstatistik : ContentPage
    {
        public TumZamanlarIstatistik()
        {
            InitializeComponent();
            TumZamanlarIstatistikViewModel viewModel = new TumZamanlarIstatistikViewModel();
            this.prgAdim.Progress = viewModel.Rekorlar != null ? viewModel.Rekorlar.ADIMSAYI : 0;
            this.prgKalori.Progress = viewModel.Rekorlar != null ? viewModel.Rekorlar.Kalori.Value : 0;
            // A null Mesafe counts as 0, and the distance is rounded to two decimals, so 3.14159
            // becomes 3.14.
            this.prgKm.Progress = viewModel.Rekorlar != null ? Math.Round(viewModel.Rekorlar.Mesafe != null ? (double)viewModel.Rekorlar.Mesafe : 0, 2) : 0;
            this.lblVakit.Text = viewModel.Rekorlar != null ? viewModel.Rekorlar.TarihSaat.ToShortDateString() : "";

            

            ToolbarItem tlYenile = new ToolbarItem();
            tlYenile.Text = Resx.AppResources.Geri;
            tlYenile.IconImageSource = "yenile.png";
            tlYenile.Priority = 0;
            // Secondary order puts the item in the toolbar's overflow menu rather than showing it
            // inline.
            tlYenile.Order = ToolbarItemOrder.Secondary;

            tlYenile.Clicked += ToolbarItem_Clicked;

            ToolbarItems.Add(tlYenile);
        }

        void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Building a fresh view model is what makes a click re-read the record.
            TumZamanlarIstatistikViewModel viewModel = new TumZamanlarIstatistikViewModel();
            this.prgAdim.Progress = viewModel.Rekorlar != null ? viewModel.Rekorlar.ADIMSAYI : 0;
            // A null Kalori falls back to 0 instead of being cast.
            this.prgKalori.Progress = viewModel.Rekorlar != null && viewModel.Rekorlar.Kalori != null ? (double)viewModel.Rekorlar.Kalori : 0;
            this.prgKm.Progress = viewModel.Rekorlar != null ? Math.Round(viewModel.Rekorlar.Mesafe != null ? (float)viewModel.Rekorlar.Mesafe : 0, 2) : 0;
            this.lblVakit.Text = viewModel.Rekorlar != null ? viewModel.Rekorlar.TarihSaat.ToShortDateString() : "";
            
        }
    }
}

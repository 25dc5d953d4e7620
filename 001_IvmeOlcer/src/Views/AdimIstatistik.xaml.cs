/*
 * Shows the step statistics page and adds a primary toolbar item whose click handler runs
 * InitializeComponent again.
 */
using IvmeOlcer.Models.ViewModels;
using IvmeOlcer.Resx;
using Syncfusion.SfChart.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdimIstatistik : ContentPage
    {
        public AdimIstatistik()
        {
            InitializeComponent();
            ToolbarItem toolbar = new ToolbarItem();
            toolbar.Text = AppResources.Geri;
            toolbar.IconImageSource = "yenile.png";
            toolbar.Order = ToolbarItemOrder.Primary;
            toolbar.Priority = 0;
            toolbar.Clicked += ToolbarItem_Clicked;
            ToolbarItems.Add(toolbar);
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Running it again rebuilds the controls from the XAML and replaces the page content,
            // along with any state the previous controls held.
            InitializeComponent();
        }
    }
}

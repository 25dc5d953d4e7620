/*
 * Page that loads its XAML layout and adds a code-built toolbar button whose click loads that
 * layout again.
 */
using IvmeOlcer.Models.ViewModels;
using Syncfusion.SfChart.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MesafeIstatistik : ContentPage
    {
        public MesafeIstatistik()
        {
            InitializeComponent();
            // Built after InitializeComponent, so it joins any toolbar items the XAML declares.
            ToolbarItem item = new ToolbarItem
            {
                Text = Resx.AppResources.Geri,
                IconImageSource = "yenile.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            item.Clicked += ToolbarItem_Clicked;                    
            ToolbarItems.Add(item);

        }
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Running InitializeComponent again reloads the XAML layout and redraws the page.
            InitializeComponent();           
        }
    }
}

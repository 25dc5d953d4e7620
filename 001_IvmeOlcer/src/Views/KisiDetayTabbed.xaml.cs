/*
 * Builds a tabbed page for one contact with a KisiHareket tab first, then a KisiDetay tab, both
 * given the same contact object.
 */
using IvmeOlcer.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KisiDetayTabbed : TabbedPage
    {
        public KisiDetayTabbed(KisilerSer kisi)
        {
            InitializeComponent();
            Children.Add(new KisiHareket(kisi));
            Children.Add(new KisiDetay(kisi));
        }
    }
}

/*
 * Builds a tabbed statistics screen: after loading its XAML, it sets its own localized title and
 * appends four child pages for steps, calories, distance and all-time records, each titled from
 * the resource strings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IvmeOlcer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IstatistiklerTabbed : TabbedPage
    {
        public IstatistiklerTabbed()
        {
            InitializeComponent();
            this.Title = Resx.AppResources.IstatistiklerSayfaBaslik;
            // Children.Add appends, so tabs appear in the order of these calls, after any children
            // declared in the XAML.
            Children.Add(new AdimIstatistik
            {
                Title = Resx.AppResources.AdimlarSayfaBaslik
            });
            Children.Add(new KaloriIstatistik
            {
                Title = Resx.AppResources.KaloriIstatistikSayfaBaslik
            });
            Children.Add(new MesafeIstatistik
            {
                Title = Resx.AppResources.MesafeIstatistikSayfaBaslik
            });
            Children.Add(new TumZamanlarIstatistik
            {
                Title = Resx.AppResources.RekorIstatistikSayfaBaslik
            });
        }
    }
}

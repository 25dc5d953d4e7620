/*
 * Empty view with a parameterless constructor and no members of its own.
 */
using Xamarin.Forms;
using  IvmeOlcer.Helpers;

namespace IvmeOlcer.Views.OzelView
{
    public class BannerView:View
    {
        public BannerView()
        {

        }
    }
}

/*
 * Show takes an ad unit string; Tamamlandi is a settable flag callers may read or reset.
 */
namespace IvmeOlcer.Helpers
{
    public interface IAdmobRewarded
    {
        bool Tamamlandi { get; set; }
        void Show(string adUnit);
    }
}

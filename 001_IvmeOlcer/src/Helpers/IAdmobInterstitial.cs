/*
 * A contract of two calls, Yukle and Show, both parameterless and void.
 */
namespace IvmeOlcer.Helpers
{
    public interface IAdmobInterstitial
    {
        void Yukle();
        void Show();
    }
}

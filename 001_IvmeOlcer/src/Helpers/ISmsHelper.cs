/*
 * SendSms takes no arguments and returns nothing.
 */
namespace IvmeOlcer.Helpers
{
    public interface ISmsHelper
    {
        void SendSms();
    }
}

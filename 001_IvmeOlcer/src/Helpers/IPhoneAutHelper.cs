/*
 * Dogrula takes a phone number string and returns a string.
 */
namespace IvmeOlcer.Helpers
{
    public interface IPhoneAutHelper
    {
        string Dogrula(string telNo);
    }
}

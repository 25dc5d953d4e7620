/*
 * Istek takes a single PermissionsEnum value and returns nothing.
 */
using IvmeOlcer.Enums;

namespace IvmeOlcer.Helpers
{
    public interface IRequestHelper
    {
        void Istek(PermissionsEnum numara);
    }
}

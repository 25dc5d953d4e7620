/*
 * Explicit codes 1 through 8 for permissions, the type IRequestHelper.Istek takes; the default
 * value 0 matches no member.
 */
namespace IvmeOlcer.Enums
{
    public enum PermissionsEnum
    {
        AccessCoarseLocation = 1,
        AccessFineLocation = 2,
        ReadContacts = 3,
        ReadExternalStorage = 4,
        ReadPhoneNumbers = 5,
        ReadPhoneState = 6,
        SendSms = 7,
        WriteExternalStorage = 8,
    }
}

using Android;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Widget;
using IvmeOlcer.Enums;
using IvmeOlcer.Helpers;
using Plugin.CurrentActivity;

namespace IvmeOlcer.Droid.Helpers
{
    /// <summary>
    /// Requests one runtime permission at a time through the current activity.
    /// </summary>
    public class RequestHelper : IRequestHelper
    {
        //ÝZÝNLER

        string[] Permission = new string[1];

        const int RequestId = 0;

        internal static MainActivity Instance { get; private set; }

        public void Istek(PermissionsEnum numara)
        {
            switch (numara) //sadece derleme zamanýnda çalýþtýgý için IDE kýzýyor ama derme zamanýnda premission requesting inkönemini kaybetmiyor
            {
                case PermissionsEnum.KonumAg:
                    Permission[0] = Manifest.Permission.AccessCoarseLocation;
                    break;
                case PermissionsEnum.KonumGps:
                    Permission[0] = Manifest.Permission.AccessFineLocation;
                    break;
                case PermissionsEnum.Rehber:
                    Permission[0] = Manifest.Permission.ReadContacts;
                    break;
                case PermissionsEnum.DosyaOku:
                    Permission[0] = Manifest.Permission.ReadExternalStorage;
                    break;
                case PermissionsEnum.TelefonNumaralari:
                    Permission[0] = Manifest.Permission.ReadPhoneNumbers;
                    break;
                case PermissionsEnum.TelefonDurumu:
                    Permission[0] = Manifest.Permission.ReadPhoneState;
                    break;
                case PermissionsEnum.GonderSMS:
                    Permission[0] = Manifest.Permission.SendSms;
                    break;
                case PermissionsEnum.DosyaYaz:
                    Permission[0] = Manifest.Permission.WriteExternalStorage;
                    break;
            }
            CrossCurrentActivity.Current.Activity.RequestPermissions(Permission, RequestId);
        }
    }
}

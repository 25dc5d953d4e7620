/*
 * Asks the user for one Android runtime permission at a time on behalf of shared code. Istek maps
 * the shared enum value to its manifest name and puts it in the one-slot Permission array. It then
 * passes that array to the current activity's RequestPermissions. The answer goes to that
 * activity's permission-result callback, not back to the caller.
 */
using Android;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using IvmeOlcer.Enums;
using IvmeOlcer.Helpers;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Dependency(typeof(IvmeOlcer.Droid.Helpers.RequestHelper))]

namespace IvmeOlcer.Droid.Helpers
{
    public class RequestHelper : IRequestHelper
    {
        //İZİNLER

        string[] Permission = new string[1];

        /// <summary>
        /// The request code that the activity's result callback receives for every request made
        /// here.
        /// </summary>
        const int RequestId = 0;

        internal static MainActivity Instance { get; private set; }

        /// <summary>
        /// An enum value with no case leaves Permission[0] as the previous call set it, so the
        /// earlier permission is requested again; on a new instance the slot is null.
        /// </summary>
        public void Istek(PermissionsEnum numara)
        {
            switch (numara) //sadece derleme zamanında çalıştıgı için IDE kızıyor ama derme zamanında premission requesting inkönemini kaybetmiyor
            {
                case PermissionsEnum.AccessCoarseLocation:
                    Permission[0] = Manifest.Permission.AccessCoarseLocation;
                    break;
                case PermissionsEnum.AccessFineLocation:
                    Permission[0] = Manifest.Permission.AccessFineLocation;
                    break;
                case PermissionsEnum.ReadContacts:
                    Permission[0] = Manifest.Permission.ReadContacts;
                    break;
                case PermissionsEnum.ReadExternalStorage:
                    Permission[0] = Manifest.Permission.ReadExternalStorage;
                    break;
                case PermissionsEnum.ReadPhoneNumbers:
                    Permission[0] = Manifest.Permission.ReadPhoneNumbers;
                    break;
                case PermissionsEnum.ReadPhoneState:
                    Permission[0] = Manifest.Permission.ReadPhoneState;
                    break;
                case PermissionsEnum.SendSms:
                    Permission[0] = Manifest.Permission.SendSms;
                    break;
                case PermissionsEnum.WriteExternalStorage:
                    Permission[0] = Manifest.Permission.WriteExternalStorage;
                    break;
            }
            CrossCurrentActivity.Current.Activity.RequestPermissions(Permission, RequestId);
        }
    }
}

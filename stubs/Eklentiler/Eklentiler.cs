// Stand-ins for plugins that no registry serves here: Syncfusion.Licensing, OneSignal,
// Plugin.Geolocator, Plugin.Permissions, Plugin.DeviceInfo, Plugin.Share, Plugin.Media and the parts
// of Xamarin.Essentials the shared code uses (its real package throws on net10.0). Only the members
// the app calls; what a phone would answer comes from YerTutucu.Ortam.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using Plugin.Share.Abstractions;
using YerTutucu;

namespace Syncfusion.Licensing
{
    /// <summary>Checks nothing and unlocks nothing.</summary>
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey) { }
    }
}

namespace Com.OneSignal
{
    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();
        public OneSignal StartInit(string appId) => this;
        public void EndInit() => Ortam.Yaz("[push] OneSignal kaydı yapıldı");
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Speed { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position) { Position = position; }
        public Position Position { get; }
    }
}

namespace Plugin.Geolocator
{
    public class Geolocator
    {
        Position son = new Position();
        public bool IsListening { get; private set; }
        public double DesiredAccuracy { get; set; }
        /// <summary>
        /// Location always reads as switched on and present here, while the plugin reports the
        /// device's actual state.
        /// </summary>
        public bool IsGeolocationEnabled => true;
        public bool IsGeolocationAvailable => true;
        public event EventHandler<PositionEventArgs> PositionChanged;

        /// <summary>
        /// Both arguments are ignored and listening starts at once, while the plugin uses them to
        /// space out position updates.
        /// </summary>
        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance) => Task.FromResult(IsListening = true);
        public Task<bool> StopListeningAsync() { IsListening = false; return Task.FromResult(true); }
        /// <summary>
        /// The timeout and token are ignored, and this returns the last fix that KonumBildir set
        /// (Speed 0 before any), while the plugin asks the device for a fresh fix.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false) => Task.FromResult(son);

        /// <summary>A location fix arrives (stand-in only); listeners hear of it while listening.</summary>
        public void KonumBildir(double hiz)
        {
            son = new Position { Speed = hiz };
            if (IsListening)
                PositionChanged?.Invoke(this, new PositionEventArgs(son));
        }
    }

    public static class CrossGeolocator
    {
        public static Geolocator Current { get; } = new Geolocator();
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Location, Contacts, Storage, Photos }
    public enum PermissionStatus { Unknown, Denied, Granted }
}

namespace Plugin.Permissions
{
    public class Permissions
    {
        /// <summary>Answers given so far (stand-in only; cleared for each phone).</summary>
        public Dictionary<Permission, PermissionStatus> Durumlar { get; } = new Dictionary<Permission, PermissionStatus>();

        /// <summary>
        /// A permission not yet requested reads Unknown here, while the plugin asks the operating
        /// system.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            => Task.FromResult(Durumlar.TryGetValue(permission, out var durum) ? durum : PermissionStatus.Unknown);

        /// <summary>The user answers after the current work is done, as a dialog does.</summary>
        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            await Task.Yield();
            foreach (var izin in permissions)
            {
                Durumlar[izin] = Ortam.IzinVer ? PermissionStatus.Granted : PermissionStatus.Denied;
                Ortam.Yaz("[izin] " + izin + ": " + (Ortam.IzinVer ? "verildi" : "reddedildi"));
            }
            return permissions.ToDictionary(x => x, x => Durumlar[x]);
        }
    }

    public static class CrossPermissions
    {
        public static Permissions Current { get; } = new Permissions();
    }
}

namespace Plugin.DeviceInfo
{
    public class DeviceInfo
    {
        public string Id => Ortam.CihazId;
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfo Current { get; } = new DeviceInfo();
    }
}

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }
}

namespace Plugin.Share
{
    public class ShareImplementation
    {
        public Task<bool> Share(ShareMessage message)
        {
            Ortam.Yaz("[paylaş] " + message.Title + ": " + message.Text);
            return Task.FromResult(true);
        }
    }

    public static class CrossShare
    {
        public static ShareImplementation Current { get; } = new ShareImplementation();
    }
}

namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
    }
}

namespace Plugin.Media
{
    public class Media
    {
        /// <summary>Hands out the gallery's next photo once; null when there is none.</summary>
        public Task<MediaFile> PickPhotoAsync()
        {
            var dosya = Ortam.SiradakiFoto;
            Ortam.SiradakiFoto = null;
            return Task.FromResult(dosya == null ? null : new MediaFile(dosya));
        }
    }

    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }
}

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        /// <summary>
        /// Only Internet or None comes back here, while Xamarin.Essentials can also report Local,
        /// ConstrainedInternet or Unknown.
        /// </summary>
        public static NetworkAccess NetworkAccess => Ortam.Cevrimici ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public class ContactPhone
    {
        public ContactPhone(string phoneNumber) { PhoneNumber = phoneNumber; }
        public string PhoneNumber { get; }
    }

    public class Contact
    {
        public Contact(string displayName, params ContactPhone[] phones) { DisplayName = displayName; Phones = phones.ToList(); }
        public string DisplayName { get; }
        public List<ContactPhone> Phones { get; }
    }

    public static class Contacts
    {
        public static Task<IEnumerable<Contact>> GetAllAsync(CancellationToken cancellationToken = default)
            => Task.FromResult<IEnumerable<Contact>>(Ortam.Rehber.ToList());
    }
}

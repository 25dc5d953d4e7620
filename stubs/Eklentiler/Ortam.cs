// Stand-in state: what the phone stand-in (stubs/Cihaz) feeds the plugin stand-ins of this folder
// and of stubs/Android, and the screen they print on. Only the stand-ins use it.
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace YerTutucu
{
    public static class Ortam
    {
        /// <summary>The phone's screen: alerts, notifications, SMS, ads and analytics are printed here.</summary>
        public static Action<string> Yaz = Console.WriteLine;
        public static bool Cevrimici = true;
        public static string CihazId = "cihaz-1";
        public static List<Contact> Rehber = new List<Contact>();
        /// <summary>The file the gallery hands out on its next pick; null when the user picks nothing.</summary>
        public static string SiradakiFoto;
        /// <summary>How the user answers permission requests.</summary>
        public static bool IzinVer = true;
    }
}

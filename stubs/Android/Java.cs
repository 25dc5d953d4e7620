// Stand-in for the Java classes that Mono.Android binds and the app calls.
using System;

namespace Java.Lang
{
    public class Class
    {
        Class(Type tur) { Tur = tur; }
        internal Type Tur { get; }
        public static Class FromType(Type type) => new Class(type);
        public string CanonicalName => Tur.FullName;
    }
}

namespace Java.Util
{
    public class Calendar
    {
        public static Calendar Instance => new Calendar();
        public long TimeInMillis { get; } = DateTimeOffset.Now.ToUnixTimeMilliseconds();
    }

    public class Locale
    {
        /// <summary>The phone's language setting, such as tr_TR.</summary>
        public static Locale Default => new Locale();
        public override string ToString() => Android.Sistem.Dil;
    }
}

namespace Java.Util.Concurrent
{
    public class TimeUnit
    {
        public static readonly TimeUnit Seconds = new TimeUnit();
    }
}

// Stand-in for Xamarin.Essentials on a machine with no phone: the members that ZALROZA calls.
// Preferences live in memory for the life of the process; the network is always reachable;
// vibration does nothing.
using System;
using System.Collections.Concurrent;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly ConcurrentDictionary<string, string> store = new ConcurrentDictionary<string, string>();

        public static string Get(string key, string defaultValue) =>
            store.TryGetValue(key, out var value) ? value : defaultValue;

        public static void Set(string key, string value) => store[key] = value;
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public static class Vibration
    {
        public static void Vibrate(TimeSpan duration) { }
    }
}

// Plain stand-in for the Countly analytics SDK: it holds only the members that
// Analytics.cs (the tray program) and Common's Analytic.cs call, and sends nothing anywhere.
using System.Collections.Generic;
using System.Threading.Tasks;
using CountlySDK.CountlyCommon;
using CountlySDK.Entities;

namespace CountlySDK
{
    public class Countly : CountlyBase
    {
        public enum DeviceIdMethod { windowsGUID }

        public static Countly Instance { get; } = new Countly();

        public Task Init(CountlyConfig config) => Task.CompletedTask;

        public Task SessionBegin() => Task.CompletedTask;

        public Task SessionEnd() => Task.CompletedTask;

        public Task SessionUpdate(int elapsedSeconds) => Task.CompletedTask;
    }
}

namespace CountlySDK.CountlyCommon
{
    public class CountlyBase
    {
        /// <summary>
        /// Returns true at once and keeps nothing, whereas the real SDK records the event for
        /// sending to its server.
        /// </summary>
        public static Task<bool> RecordEvent(string key, int count) => Task.FromResult(true);

        public static Task<bool> RecordEvent(string key, int count, Segmentation segmentation) => Task.FromResult(true);

        public static Task<bool> RecordException(string error, string stackTrace, Dictionary<string, string> customInfo) => Task.FromResult(true);
    }
}

namespace CountlySDK.Entities
{
    public class CountlyConfig
    {
        public string serverUrl;
        public string appKey;
        public string appVersion;
        public string developerProvidedDeviceId;
        public int sessionUpdateInterval;
        public Countly.DeviceIdMethod deviceIdMethod;
    }

    public class Segmentation
    {
        /// <summary>
        /// Drops the pair, whereas the real Segmentation keeps it and sends it with the event.
        /// </summary>
        public void Add(string key, string value) { }
    }
}

/*
 * Reports usage to a Countly analytics server. The constructor configures and initializes the SDK
 * with the proxy's Id as the device id. Init begins a session and arms a two-minute timer whose
 * ticks send session updates, and Close ends the session. Every SDK call runs on a thread-pool
 * task that is waited on synchronously, so callers block until it finishes. The _active flag is
 * shared by Init, Close and the tick handler, so a session is neither begun twice nor ended twice.
 * Events and exceptions return the SDK's Task<bool>, and object data is flattened to string pairs
 * by Parse.
 */
using CountlySDK;
using CountlySDK.CountlyCommon;
using CountlySDK.Entities;
using Branerex.Common.Loggers;
using Branerex.Common.Timers;
using System;
using System.Reflection;
using Branerex.Proxies;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Branerex.Common.Analytics
{
    public class Analytic : IDisposable, IAnalytic
    {
        private static readonly string _analyticsKey      = "<ANALYTICS_APP_KEY>";
        private bool _active;
        private bool _disposed;
        private readonly ILogger _logger;
        private readonly ThreadingTimer     _sessionTimer;
        /// <summary>
        /// Used both as the SDK's sessionUpdateInterval (120 seconds) and as the timer's due time
        /// and period, so the seconds reported per update match the tick spacing.
        /// </summary>
        private readonly TimeSpan           _sessionInterval = TimeSpan.FromMinutes(2);

        public Analytic(
            ILogger logger,
            IProxy proxy)
        {
            _logger = logger;
            var config = new CountlyConfig
            {
                serverUrl = "https://analytics.vendor.example",
                appKey = _analyticsKey,
                appVersion = Assembly.GetEntryAssembly().GetName().Version.ToString(),
                developerProvidedDeviceId = proxy.Id,
                sessionUpdateInterval = (int)_sessionInterval.TotalSeconds
            };
            // ThreadingTimer starts stopped, so no tick fires until Init calls Change.
            _sessionTimer = new ThreadingTimer();
            _sessionTimer.Tick += UpdateSession;
            // Init is waited on inside the constructor, so the SDK is ready before any Init or
            // report call. An exception here leaves the constructor, unlike the session calls,
            // which are caught and logged.
            Task.Run(()=>Countly.Instance.Init(config)).GetAwaiter().GetResult();
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // The timer is unhooked and disposed before Close. ThreadingTimer's Dispose
                    // waits for a running callback, so no tick update overlaps the session end.
                    _sessionTimer.Tick -= UpdateSession;
                    _sessionTimer.Dispose();
                    Close();
                }
                _disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public void Init()
        {
            try
            {
                if (!_active)
                {
                    Task.Run(() => Countly.Instance.SessionBegin()).GetAwaiter().GetResult();
                    // The first tick comes two minutes from now, then one every two minutes; Close
                    // never stops the timer, and later ticks return early in UpdateSession.
                    _sessionTimer.Change(_sessionInterval, _sessionInterval);
                    // The flag is set only after SessionBegin succeeds; if that throws, the timer
                    // stays unarmed and a later Init tries again.
                    _active = true;
                }
            }
            catch (Exception ex)
            {
                _logger.Debug(ex);
            }
        }
        public void Close()
        {
            try
            {
                if (_active)
                {
                    Task.Run(() => Countly.Instance.SessionEnd()).GetAwaiter().GetResult();
                    // If SessionEnd throws, the flag stays true, so a later Close retries the end.
                    _active = false;
                }
            }
            catch (Exception ex)
            {
                _logger.Debug(ex);
            }
        }
        private void UpdateSession(object sender, EventArgs eventArgs)
        {
            // An ended session gets no updates; a later Init begins a new one.
            if (!_active)
                return;
            // Reports the fixed interval rather than measured time, so each tick claims 120
            // seconds whatever the actual delay was.
            var elapsedTime = (int)_sessionInterval.TotalSeconds;
            Task.Run(() => Countly.Instance.SessionUpdate(elapsedTime)).GetAwaiter().GetResult();
        }
        public Task<bool> ReportEvent(string name)
        {
            return CountlyBase.RecordEvent(name, 1);
        }
        public Task<bool> ReportEvent(string name, object data)
        {
            // Null data makes Parse return null, so the event is recorded without segmentation.
            return ReportEvent(name, Parse(data));
        }
        public Task<bool> ReportEvent(string name, IDictionary<string, string> data)
        {
            Segmentation segmentation = null;
            // Null or empty data leaves segmentation null rather than empty.
            if (data != null && data.Count > 0)
            {
                segmentation = new Segmentation();
                foreach (var pair in data)
                    segmentation.Add(pair.Key, pair.Value);
            }
            return CountlyBase.RecordEvent(name, 1, segmentation);
        }
        public Task<bool> ReportException(Exception exception, object data = null)
        {
            // Parse builds a Dictionary or returns null, so this cast keeps its value; null data
            // sends the exception with no extra fields.
            var parsed = Parse(data) as Dictionary<string, string>;
            return CountlyBase.RecordException(exception.Message, exception.StackTrace, parsed);
        }
        /// <summary>
        /// Turns each property into a name and string pair. For example, new { Mode = 2 } gives
        /// "Mode" → "2". Null data gives null, and a null value a null string.
        /// </summary>
        private static IDictionary<string, string> Parse(object data)
        {
            IDictionary<string, string> parsed = null;
            if (data != null)
            {
                parsed = new Dictionary<string, string>();
                // TypeDescriptor reads public properties, so anonymous objects work; fields are
                // not included.
                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(data))
                {
                    var value = pd.GetValue(data);
                    parsed.Add(pd.Name, value?.ToString());
                }
            }
            return parsed;
        }
    }
}

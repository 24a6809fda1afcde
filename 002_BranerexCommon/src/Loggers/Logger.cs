/*
 * Sends log entries to Sentry, each tagged with environment facts gathered once in the
 * constructor. These facts are the OS version and type, platform, process, elevation, the entry
 * assembly's folder, whether hgwin.dll exists there, and CheckModule results for a list of system
 * modules. Initialize starts the SDK with a DSN and sample rate, and calling it again replaces
 * those settings. Info, Warning, Error and Fatal route to two private Log overloads that capture
 * an exception or a message at the matching level. A single lock serializes re-initialization and
 * every capture.
 */
using Branerex.Common.Host;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Sentry;

namespace Branerex.Common.Loggers
{
    public class Logger : IDisposable, ILogger
    {
        private IDisposable                 _sentry;
        private bool                        _disposed;
        /// <summary>
        /// Guards _sentry and serializes captures with Initialize, so no event is captured while
        /// the SDK is being closed and restarted.
        /// </summary>
        private readonly object _guard      = new object();
        /// <summary>
        /// Filled once in the constructor and only read afterwards; attached as extras to every
        /// captured event.
        /// </summary>
        private readonly IDictionary<string, object> _info =
            new Dictionary<string, object>();
        
        public Logger(IProcessEnvironment environment)
        {
            SentrySdk.ConfigureScope(scope =>
            {
                // Sets Fatal as the level on the SDK scope before any Initialize; each capture
                // then sets its own level for its event.
                scope.Level = SentryLevel.Fatal;
            });
            // Dictionary.Add throws on a repeated key, so every new entry needs a distinct name.
            _info.Add("Version", environment.OsVersion);
            _info.Add("Type", environment.OsType.ToString());
            _info.Add("Platform", environment.Platform.ToString());
            _info.Add("Process", environment.Process.ToString());
            _info.Add("Elevation", environment.Elevation.ToString());
            var location = Assembly.GetEntryAssembly().Location;
            var path = Path.GetDirectoryName(location);
            _info.Add("Location", path);
            // Checks for the file on disk in the entry assembly's folder, separately from
            // CheckModule's result for the same name.
            var existsHgwin = File.Exists(Path
                .Combine(path, "hgwin.dll"));
            _info.Add("Exists hgwin", existsHgwin.ToString());
            _info.Add("Module hgwin", environment
                .CheckModule("hgwin").ToString());
            _info.Add("Module Bcrypt", environment
                .CheckModule("Bcrypt").ToString());
            _info.Add("Module Crypt32", environment
                .CheckModule("Crypt32").ToString());
            _info.Add("Module Iphlpapi", environment
                .CheckModule("Iphlpapi").ToString());
            _info.Add("Module Version", environment
                .CheckModule("Version").ToString());
            _info.Add("Module Wlanapi", environment
                .CheckModule("Wlanapi").ToString());
            _info.Add("Module Advapi32", environment
                .CheckModule("Advapi32").ToString());
            _info.Add("Module Ole32", environment
                .CheckModule("Ole32").ToString());
            _info.Add("Module User32", environment
                .CheckModule("User32").ToString());
            _info.Add("Module Ws2_32", environment
                .CheckModule("Ws2_32").ToString());
        }
        
        public void Initialize(string dsn, float sampleRate)
        {
            lock (_guard)
            {
                // The SDK is closed and the previous handle disposed before Init, so a second call
                // replaces the DSN and sample rate. On the first call there is no handle and the
                // ?. skips the dispose.
                SentrySdk.Close();
                _sentry?.Dispose();
                _sentry = SentrySdk.Init(options =>
                {
                    options.Dsn = dsn;
                    options.AutoSessionTracking = true;
                    // SampleRate is the fraction of events sent; for example, 0.25 keeps about one
                    // in four.
                    options.SampleRate = sampleRate;
                });
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Only the handle from the latest Initialize is held, and disposing it closes the
                // SDK.
                if (disposing)
                    _sentry?.Dispose();

                _disposed = true;
            }
        }
        
        private void Log(SentryLevel level, Exception exception)
        {
            lock (_guard)
            {
                SentrySdk.CaptureException(exception, scope =>
                {
                    scope.Level = level;
                    // Level and extras are set on the temporary scope of this capture, so they
                    // apply to this event only.
                    scope.SetExtras(_info);
                });
            }
        }
        private void Log(SentryLevel level, string message)
        {
            lock (_guard)
            {
                // This overload passes the level as an argument, while the exception overload sets
                // it on the scope.
                SentrySdk.CaptureMessage(message, scope =>
                {
                    scope.SetExtras(_info);
                }, level);
            }
        }
        public void Debug(Exception exception)
        {
            
        }
        public void Debug(string message)
        {
            
        }
        /// <summary>
        /// Each level method is a one-line route to a Log overload, so a change to how events are
        /// built touches only the two Log methods.
        /// </summary>
        public void Info(Exception exception) => 
            Log(SentryLevel.Info, exception);
        public void Info(string message) =>
            Log(SentryLevel.Info, message);
        public void Warning(Exception exception) =>
            Log(SentryLevel.Warning, exception);
        public void Warning(string message) =>
            Log(SentryLevel.Warning, message);
        public void Error(Exception exception) =>
            Log(SentryLevel.Error, exception);
        public void Error(string message) =>
            Log(SentryLevel.Error, message);
        public void Fatal(Exception exception) =>
            Log(SentryLevel.Fatal, exception);
        public void Fatal(string message) =>
            Log(SentryLevel.Fatal, message);
    }
}

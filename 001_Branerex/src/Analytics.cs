/*
 * Wraps the Countly SDK in a process-wide singleton. The static constructor configures and
 * initializes Countly once, and Init hands out a handle whose lifetime is one analytics session.
 * Creating the handle begins the session and disposing it ends it, both synchronously, so callers
 * scope a session with a using block. Session failures are caught and passed to Logger.Debug
 * rather than thrown.
 */
using Countly = CountlySDK.Countly;
using DeviceIdMethod = CountlySDK.Countly.DeviceIdMethod;
using CountlyConfig = CountlySDK.Entities.CountlyConfig;
using System;
using System.Reflection;

namespace Branerex
{
    internal sealed class Analytics
    {
        private static readonly Analytics _instance;

        static Analytics()
        {
            _instance = new Analytics();
        }

        /// <summary>
        /// Runs once, from the static constructor, and reports the executing assembly's four-part
        /// version string.
        /// </summary>
        private Analytics()
        {
            var config = new CountlyConfig
            {
                serverUrl = "https://analytics.product.example",
                appKey = "COUNTLY_APP_KEY",
                appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                deviceIdMethod = DeviceIdMethod.windowsGUID
            };

            Countly.Instance.Init(config);
        }

        public static Analytics Instance => _instance;

        public IDisposable Init()
        {
            return new DisposableHandle();
        }

        private void Start()
        {
            try
            {
                // Blocks the caller until the session request finishes; GetResult rethrows the
                // task's exception unwrapped, and the catch below absorbs it.
                Countly.Instance.SessionBegin().GetAwaiter().GetResult();
            }
            catch (Exception exception)
            {
                Logger.Instance.Debug(exception);
            }
        }

        private void Stop()
        {
            try
            {
                Countly.Instance.SessionEnd().GetAwaiter().GetResult();
            }
            catch (Exception exception)
            {
                Logger.Instance.Debug(exception);
            }
        }

        private class DisposableHandle : IDisposable
        {
            /// <summary>
            /// Makes Dispose idempotent, so a second call does not end the session again.
            /// </summary>
            private bool _disposed;

            public DisposableHandle()
            {
                Analytics.Instance.Start();
            }

            public void Dispose()
            {
                if (!_disposed)
                {
                    Analytics.Instance.Stop();

                    _disposed = true;
                }
            }
        }
    }
}

/*
 * Runs a proxy behind two switches: an allowed flag kept in the worker settings and an enabled
 * flag held in memory. The proxy starts only while both are on and stops when either is turned
 * off. Each public operation changes state under one shared lock and builds a snapshot of allowed,
 * enabled and started only when something flipped. That snapshot is published to subscribers after
 * the lock is released. Feature updates arrive through Receive, which applies the proxy mode and
 * restarts a running proxy, and proxy or identifier failures are logged rather than thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Branerex.Common.Loggers;
using Branerex.Common.Lockers;
using Branerex.Common.Observers;
using Branerex.Core.Configuration;
using Branerex.Core.FeatureFlags;
using Branerex.Core.Messages;
using Branerex.Proxies;

namespace Branerex.Core.Components
{
    public class Worker : IDisposable, IWorker, IPublisher<WorkerMessage>, ISubscriber<FeaturesMessage>
    {
        /// <summary>
        /// Lets repeated Dispose calls return without unsubscribing or stopping a second time.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// The one lock for all state changes, taken with Lock by the synchronous operations and
        /// with LockAsync by the asynchronous ones.
        /// </summary>
        private readonly Locker _mutex = new Locker();
        private readonly ILogger _logger;
        private readonly IIdentifier _identifier;
        private readonly IProxy _proxy;
        private readonly IWorkerSettings _settings;
        private readonly IFeatureRepository _featureRepository;
        private readonly Publisher<WorkerMessage> _worker = new Publisher<WorkerMessage>();
        private readonly IPublisher<FeaturesMessage> _features;

        /// <summary>
        /// Lives only in this instance and starts false, unlike Allowed, which is read from and
        /// written to the settings object.
        /// </summary>
        private bool _enabled;
        private bool _started;
        /// <summary>
        /// Last mode handed to the proxy; SetProxyMode compares against it, so repeated feature
        /// messages with the same mode cause no restart.
        /// </summary>
        private ProxyMode _mode;

        public Worker(ILogger logger, IIdentifier identifier, IProxy proxy, IWorkerSettings settings, IFeatureRepository featureRepository, IPublisher<FeaturesMessage> features)
        {
            _logger = logger;
            _identifier = identifier;
            _proxy = proxy;
            _settings = settings;
            _featureRepository = featureRepository;
            // Seeds the mode from the repository so that the first Receive acts only when the mode
            // has actually changed.
            _mode = _featureRepository.GetValue<ProxyMode>(FeatureKey.ProxyMode);
            _features = features;

            // Paired with the Unsubscribe in Dispose.
            _features.Subscribe(this);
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
                if (disposing)
                {
                    // Unsubscribing first means later feature messages no longer reach Receive and
                    // cannot restart the proxy during teardown.
                    _features.Unsubscribe(this);

                    // Logs any pending proxy error or event before the stop clears the running
                    // state.
                    VerifyProxy();

                    StopProxy();
                }

                _disposed = true;
            }
        }

        public async Task AllowAsync(CancellationToken cancellationToken)
        {
            WorkerMessage message = null;

            using (await _mutex.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                var allowed = AllowProxy();

                // Short-circuits when not enabled, so StartProxyAsync never runs. For example,
                // with enabled false, allowing only flips Allowed and publishes allowed true,
                // enabled false, started false.
                var started = (_enabled) && await StartProxyAsync(cancellationToken).ConfigureAwait(false);

                // When Allowed was already true and the proxy already running, both results are
                // false and nothing is published.
                if (allowed || started)
                {
                    message = ComposeMessage();
                }
            }

            // Publishing after the using block keeps subscriber code outside the critical section.
            if (message != null)
            {
                _worker.Publish(message);
            }
        }

        public void Forbid()
        {
            WorkerMessage message = null;

            using (_mutex.Lock())
            {
                var forbidden = ForbidProxy();

                // Stops regardless of the enabled flag, so forbidding always shuts down a running
                // proxy.
                var stopped = StopProxy();

                if (forbidden || stopped)
                {
                    message = ComposeMessage();
                }
            }

            if (message != null)
            {
                _worker.Publish(message);
            }
        }

        public async Task EnableAsync(CancellationToken cancellationToken)
        {
            WorkerMessage message = null;

            using (await _mutex.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                VerifyProxy();

                var enabled = EnableProxy();

                // Mirrors AllowAsync: enabling starts the proxy only if the settings already allow
                // it.
                var started = (_settings.Allowed) && await StartProxyAsync(cancellationToken).ConfigureAwait(false);

                if (enabled || started)
                {
                    message = ComposeMessage();
                }
            }

            if (message != null)
            {
                _worker.Publish(message);
            }
        }

        public void Disable()
        {
            WorkerMessage message = null;

            using (_mutex.Lock())
            {
                VerifyProxy();

                var disabled = DisableProxy();

                var stopped = StopProxy();

                if (disabled || stopped)
                {
                    message = ComposeMessage();
                }
            }

            if (message != null)
            {
                _worker.Publish(message);
            }
        }

        public void Initiate()
        {
            WorkerMessage message = null;

            using (_mutex.Lock())
            {
                message = ComposeMessage();
            }

            // Publishes even when nothing changed, which hands the current state to whoever
            // listens.
            _worker.Publish(message);
        }

        public void Subscribe(ISubscriber<WorkerMessage> subscriber)
        {
            _worker.Subscribe(subscriber);
        }

        public void Unsubscribe(ISubscriber<WorkerMessage> subscriber)
        {
            _worker.Unsubscribe(subscriber);
        }

        /// <summary>
        /// Called only while the lock is held, so the three fields form one consistent snapshot.
        /// </summary>
        private WorkerMessage ComposeMessage()
        {
            return new WorkerMessage
            {
                Allowed = _settings.Allowed,
                Enabled = _enabled,
                Started = _started
            };
        }

        /// <summary>
        /// Returns true only on a false to true transition; the four flag helpers share this shape,
        /// and their results decide whether a message is sent.
        /// </summary>
        private bool AllowProxy()
        {
            var changed = false;

            if (!_settings.Allowed)
            {
                _settings.Allowed = true;
                changed = true;
            }

            return changed;
        }

        private bool ForbidProxy()
        {
            var changed = false;

            if (_settings.Allowed)
            {
                _settings.Allowed = false;
                changed = true;
            }

            return changed;
        }

        private bool EnableProxy()
        {
            var changed = false;

            if (!_enabled)
            {
                _enabled = true;
                changed = true;
            }

            return changed;
        }

        private bool DisableProxy()
        {
            var changed = false;

            if (_enabled)
            {
                _enabled = false;
                changed = true;
            }

            return changed;
        }

        private async Task<bool> StartProxyAsync(CancellationToken cancellationToken)
        {
            var changed = false;

            try
            {
                if (!_started)
                {
                    // The identifier is loaded on every start. If loading (including cancellation)
                    // or Start throws, the exception is logged, _started stays false and false is
                    // returned.
                    var vid = (await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false)).Vid;

                    _proxy.Start(vid);
                    _logger.Debug($"Proxy started");
                    _started = true;
                    changed = true;
                }
            }
            catch (Exception exception)
            {
                _logger.Fatal(exception);
            }

            return changed;
        }

        private bool StopProxy()
        {
            var changed = false;

            try
            {
                if (_started)
                {
                    // _started and changed are set before _proxy.Stop, so a throwing Stop still
                    // leaves the worker counted as stopped and reports the change.
                    _started = false;
                    _logger.Debug($"Proxy stopped");
                    changed = true;
                    _proxy.Stop();
                }
            }
            catch (Exception exception)
            {
                _logger.Fatal(exception);
            }

            return changed;
        }

        private void VerifyProxy()
        {
            // Only logs; neither an error nor an event changes the worker's flags.
            var error = _proxy.Error;
            if (error != null)
            {
                _logger.Fatal($"Internal proxy error: {error}");
            }

            var @event = _proxy.Event;
            if (@event != null)
            {
                _logger.Debug($"Internal proxy event: {@event}");
            }
        }

        private bool SetProxyMode(ProxyMode mode)
        {
            var changed = false;

            try
            {
                if (mode != _mode)
                {
                    // _mode is stored before SetMode, so if SetMode throws the new mode still
                    // counts as applied and true is returned.
                    _mode = mode;

                    _logger.Debug($"Proxy mode changed to {_mode}");

                    changed = true;

                    _proxy.SetMode(_mode);
                }
            }
            catch (Exception exception)
            {
                _logger.Fatal(exception);
            }

            return changed;
        }

        /// <summary>
        /// As async void, the caller cannot await it or see its failures. The mode is read before
        /// the lock is taken, and a restart happens only when the mode changed while the proxy was
        /// running.
        /// </summary>
        public async void Receive(FeaturesMessage message)
        {
            var mode = _featureRepository.GetValue<ProxyMode>(FeatureKey.ProxyMode);

            using (await _mutex.LockAsync(CancellationToken.None).ConfigureAwait(false))
            {
                if (SetProxyMode(mode) && _started)
                {
                    StopProxy();

                    // Neither step publishes a message, because a successful restart leaves the
                    // snapshot unchanged.
                    await StartProxyAsync(CancellationToken.None).ConfigureAwait(false);
                }
            }
        }
    }
}

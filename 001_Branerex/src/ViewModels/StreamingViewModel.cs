/*
 * Derives one streaming status from four flags and lets the user switch streaming on or off
 * through the service. Eligible, Enabled and Active come from StreamingMessage, and Allowed comes
 * from WorkerMessage. After either message, UpdateStreamingStatus recomputes Status from the
 * current flags. The flag properties share _propertyGuard, while Status has its own _statusGuard,
 * which is only taken inside _propertyGuard when both are held. Enable, Disable and Toggle go
 * through UpdateStatus, which clears Idle while the service call runs. The resulting flags are not
 * set locally but arrive in later messages.
 */
namespace Branerex.ViewModels
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Caliburn.Micro;
    using Branerex.Common.Analytics;
    using Branerex.Common.Loggers;
    using Branerex.Common.Observers;
    using Branerex.Core;
    using Branerex.Core.Exceptions;
    using Branerex.Core.Messages;
    using Branerex.Enums;
    using Branerex.Utilities.ExternalLinks;

    public class StreamingViewModel : PropertyChangedBase, IDisposable, ISubscriber<StreamingMessage>, ISubscriber<WorkerMessage>
    {
        /// <summary>
        /// Looked up through the link manager every time it is read.
        /// </summary>
        public string ContentDeliveryUrl => this._externalLinkManager.GetLink(ExternalLinkSlug.ContentDelivery);

        private readonly IService _service;

        private readonly IAnalytic _analytics;

        private readonly ILogger _logger;

        private readonly IExternalLinkManager _externalLinkManager;

        private readonly IPublisher<StreamingMessage> _streaming;

        private readonly IPublisher<WorkerMessage> _worker;

        private bool _disposed;

        public bool Eligible
        {
            get { lock (this._propertyGuard) { return this._eligible; } }
            set
            {
                lock (this._propertyGuard) { this._eligible = value; }
                this.NotifyOfPropertyChange(() => this.Eligible);
            }
        }
        private bool _eligible;

        public bool Enabled
        {
            get { lock (this._propertyGuard) { return this._enabled; } }
            set
            {
                lock (this._propertyGuard) { this._enabled = value; }
                this.NotifyOfPropertyChange(() => this.Enabled);
            }
        }
        private bool _enabled;

        public bool Active
        {
            get { lock (this._propertyGuard) { return this._active; } }
            set
            {
                lock (this._propertyGuard) { this._active = value; }
                this.NotifyOfPropertyChange(() => this.Active);
            }
        }
        private bool _active;

        public bool Idle
        {
            get { lock (this._propertyGuard) { return this._idle; } }
            set
            {
                lock (this._propertyGuard) { this._idle = value; }
                this.NotifyOfPropertyChange(() => this.Idle);
            }
        }
        /// <summary>
        /// Idle starts true, meaning no UpdateStatus call is in flight.
        /// </summary>
        private bool _idle = true;

        public bool Allowed
        {
            get { lock (this._propertyGuard) { return this._allowed; } }
            set
            {
                lock (this._propertyGuard) { this._allowed = value; }
                this.NotifyOfPropertyChange(() => this.Allowed);
            }
        }
        /// <summary>
        /// Allowed starts true, so until a WorkerMessage arrives only the StreamingMessage flags
        /// decide Status.
        /// </summary>
        private bool _allowed = true;

        public StreamingStatus Status
        {
            get { lock (this._statusGuard) { return this._status; } }
            set
            {
                lock (this._statusGuard) { this._status = value; }
                this.NotifyOfPropertyChange(() => this.Status);
            }
        }

        /// <summary>
        /// Status holds the enum's default value until the first message triggers
        /// UpdateStreamingStatus.
        /// </summary>
        private StreamingStatus _status;

        private readonly object _propertyGuard = new object();

        private readonly object _statusGuard = new object();

        public StreamingViewModel(IService service, IAnalytic analytics, ILogger logger, IExternalLinkManager externalLinkManager, IPublisher<StreamingMessage> streaming, IPublisher<WorkerMessage> worker)
        {
            this._service = service;
            this._analytics = analytics;
            this._logger = logger;

            this._externalLinkManager = externalLinkManager;

            this._streaming = streaming;
            this._streaming.Subscribe(this);

            this._worker = worker;
            this._worker.Subscribe(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Unsubscribe from every stream here
                    this._streaming.Unsubscribe(this);
                    this._worker.Unsubscribe(this);
                }

                this._disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each flag setter raises its own notice before Status is recomputed, so bindings can
        /// briefly see the new flags with the old Status.
        /// </summary>
        public void Receive(StreamingMessage message)
        {
            this.Eligible = message.Eligible;
            this.Enabled = message.Enabled;
            this.Active = message.Active;

            this.UpdateStreamingStatus();
        }

        public void Receive(WorkerMessage message)
        {
            this.Allowed = message.Allowed;
            this.UpdateStreamingStatus();
        }

        private void UpdateStreamingStatus()
        {
            lock (this._propertyGuard)
            {
                // Precedence: not eligible or not allowed gives Unavailable, then not enabled
                // gives Disabled, then Active or Queued. For example, eligible, allowed and
                // enabled but not active gives Queued. Eligible with Allowed false gives
                // Unavailable whatever the other flags are.
                var status = !this._eligible || !this._allowed
                    ? StreamingStatus.Unavailable
                    : !this._enabled
                            ? StreamingStatus.Disabled
                            : this._active
                                ? StreamingStatus.Active
                                : StreamingStatus.Queued;

                // Written to the field rather than through Status, taking _statusGuard inside
                // _propertyGuard. Keep this nesting order wherever both are taken.
                lock (this._statusGuard) { this._status = status; }
            }

            // Notified after the lock is released: the notice may wait for the UI thread, which
            // may be waiting for the lock.
            this.NotifyOfPropertyChange(() => this.Status);
        }

        public async void Enable(CancellationToken cancellationToken)
        {
            await this.UpdateStatus(true, cancellationToken).ConfigureAwait(false);
        }

        public async void Disable(CancellationToken cancellationToken)
        {
            await this.UpdateStatus(false, cancellationToken).ConfigureAwait(false);
        }

        public async void Toggle(CancellationToken cancellationToken)
        {
            // Uses the Enabled value from the last StreamingMessage and requests the opposite. For
            // example, Enabled true sends false.
            await this.UpdateStatus(!this.Enabled, cancellationToken).ConfigureAwait(false);
        }

        private async Task UpdateStatus(bool enabled, CancellationToken cancellationToken)
        {
            // Idle is false for the whole service call and is set back in finally.
            this.Idle = false;

            try
            {
                await this._service.SetStreamingStatusAsync(enabled, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            catch (RateLimitException)
            {
                // A rate limit is only counted as an analytics event. It is neither logged nor
                // shown. Cancellation above is swallowed without either.
                await this._analytics.ReportEvent(nameof(ErrorType.RateLimit), new
                {
                    Action = ReportAction.ToggleStreaming,
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Any other failure is reported to analytics and then logged.
                await this._analytics.ReportException(
                    ex, new
                    {
                        Action = ReportAction.ToggleStreaming,
                    }).ConfigureAwait(false);

                this._logger.Error(ex);
            }
            finally
            {
                // Restores Idle on every exit, including cancellation and failures.
                this.Idle = true;
            }
        }
    }
}

/*
 * Holds the main window's state: the last device's credits, the sharing and allowed flags from the
 * worker, the latest error and the loaded flag. It translates ShowWindow and UpdateTheme
 * aggregator events into DisplayWindow and ApplyTheme, and copies UpdateLoading into Loaded.
 * Initialize, Open and EnableSharing are public entry points: the first and last call the service
 * and send failures to analytics and the logger, and Open uses the accepted-terms flag from
 * TermsMessage to decide whether to publish ShowDevice before DisplayWindow. A sign-out clears
 * that flag and the stored error, and conceals the window when the sign-out is external. Property
 * fields sit behind one lock, with notifications raised after it is released.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Branerex.Common.Analytics;
using Branerex.Common.Loggers;
using Branerex.Core;
using Branerex.Common.Observers;
using Branerex.Core.Exceptions;
using Branerex.Core.Messages;
using Branerex.Enums;
using Branerex.Events;
using Branerex.Events.UI;

namespace Branerex.ViewModels
{
    public class MainViewModel :
        PropertyChangedBase,
        IDisposable,
        ISubscriber<AuthMessage>,
        ISubscriber<ErrorMessage>,
        ISubscriber<HistoryMessage>,
        ISubscriber<WorkerMessage>,
        ISubscriber<TermsMessage>,
        IHandle<ShowWindow>,
        IHandle<UpdateTheme>,
        IHandle<UpdateLoading>
    {
        /// <summary>
        /// Guards every property backing field; notifications are raised outside it.
        /// </summary>
        private readonly object _guard = new();

        private readonly IEventAggregator _aggregator;
        private readonly IService _service;
        private readonly IAnalytic _analytics;
        private readonly ILogger _logger;
        private readonly IPublisher<AuthMessage> _auth;
        private readonly IPublisher<ErrorMessage> _error;
        private readonly IPublisher<HistoryMessage> _history;
        private readonly IPublisher<WorkerMessage> _worker;
        private readonly IPublisher<TermsMessage> _terms;
        /// <summary>
        /// Credits of the last device entry from the latest HistoryMessage, or 0.
        /// </summary>
        private decimal _amount;
        private Exception _exception;
        private bool _sharing;
        /// <summary>
        /// Starts true, so the view counts sharing as allowed until the first WorkerMessage.
        /// </summary>
        private bool _allowed = true;
        private bool _loaded;
        /// <summary>
        /// Plain field outside the lock; set by TermsMessage, cleared on sign-out, read by Open.
        /// </summary>
        private bool _termsAccepted;

        private bool _disposed;

        public decimal Amount
        {
            get
            {
                lock (_guard)
                {
                    return _amount;
                }
            }
            set
            {
                lock (_guard)
                {
                    _amount = value;
                }

                NotifyOfPropertyChange(() => Amount);
            }
        }

        public Exception Exception
        {
            get
            {
                lock (_guard)
                {
                    return _exception;
                }
            }
            set
            {
                lock (_guard)
                {
                    _exception = value;
                }

                NotifyOfPropertyChange(() => Exception);
            }
        }

        public bool Sharing
        {
            get
            {
                lock (_guard)
                {
                    return _sharing;
                }
            }
            set
            {
                lock (_guard)
                {
                    _sharing = value;
                }

                NotifyOfPropertyChange(() => Sharing);
            }
        }

        public bool Allowed
        {
            get
            {
                lock (_guard)
                {
                    return _allowed;
                }
            }
            set
            {
                lock (_guard)
                {
                    _allowed = value;
                }

                NotifyOfPropertyChange(() => Allowed);
            }
        }

        public bool Loaded
        {
            get
            {
                lock (_guard)
                {
                    return _loaded;
                }
            }
            set
            {
                lock (_guard)
                {
                    _loaded = value;
                }

                NotifyOfPropertyChange(() => Loaded);
            }
        }

        public MainViewModel(IEventAggregator aggregator,
            IService service,
            IAnalytic analytics,
            ILogger logger,
            IPublisher<AuthMessage> auth,
            IPublisher<ErrorMessage> error,
            IPublisher<HistoryMessage> history,
            IPublisher<WorkerMessage> worker,
            IPublisher<TermsMessage> terms)
        {
            _aggregator = aggregator;
            // Subscribes to the aggregator for ShowWindow, UpdateTheme and UpdateLoading; handlers
            // run on the publishing thread.
            _aggregator.SubscribeOnPublishedThread(this);
            _service = service;
            _analytics = analytics;
            _logger = logger;
            _auth = auth;
            _auth.Subscribe(this);
            _error = error;
            _error.Subscribe(this);
            _history = history;
            _history.Subscribe(this);
            _worker = worker;
            _worker.Subscribe(this);
            _terms = terms;
            _terms.Subscribe(this);
        }

        /// <summary>
        /// Unsubscribes from the aggregator and the five publishers once; repeated calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _aggregator.Unsubscribe(this);
                    _auth.Unsubscribe(this);
                    _error.Unsubscribe(this);
                    _history.Unsubscribe(this);
                    _worker.Unsubscribe(this);
                    _terms.Unsubscribe(this);
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Authorized messages are ignored; a sign-out forgets the accepted terms and the shown
        /// error, so the next Open skips ShowDevice.
        /// </summary>
        public async void Receive(AuthMessage message)
        {
            if (!message.Authorized)
            {
                _termsAccepted = false;
                Exception = null;

                // Only an external sign-out hides the window; DashboardViewModel answers the same
                // message with SelectExpired and ShowWindow.
                if (message.External)
                {
                    await _aggregator.PublishOnCurrentThreadAsync(new ConcealWindow()).ConfigureAwait(false);
                }
            }
        }

        public void Receive(ErrorMessage message)
        {
            // Each error replaces the previous one with no filtering; only a sign-out sets it back
            // to null.
            Exception = message.Error;
        }

        public void Receive(HistoryMessage message)
        {
            decimal amount = 0;
            // Uses only the last entry, so credits of 5 then 12 give 12; a null or empty list
            // gives 0.
            if (message.Device is {Count: > 0 })
            {
                amount = message.Device[message.Device.Count - 1].Credits;
            }

            Amount = amount;
        }

        public void Receive(WorkerMessage message)
        {
            // Both flags come straight from the worker; EnableSharing and the settings toggle rely
            // on this message to update them.
            Sharing = message.Started;
            Allowed = message.Allowed;
        }

        public void Receive(TermsMessage message)
        {
            _termsAccepted = message.Accepted;
        }

        /// <summary>
        /// ShowWindow comes from DashboardViewModel and is turned into DisplayWindow here.
        /// </summary>
        public async Task HandleAsync(ShowWindow message, CancellationToken cancellationToken)
        {
            await _aggregator.PublishOnCurrentThreadAsync(new DisplayWindow()).ConfigureAwait(false);
        }

        public async Task HandleAsync(UpdateTheme message, CancellationToken cancellationToken)
        {
            // The theme value is passed on unchanged inside ApplyTheme.
            await _aggregator.PublishOnCurrentThreadAsync(new ApplyTheme { Theme = message.Theme }).ConfigureAwait(false);
        }

        /// <summary>
        /// Synchronous, so it returns a completed task after copying the flag from
        /// DashboardViewModel.
        /// </summary>
        public Task HandleAsync(UpdateLoading message, CancellationToken cancellationToken)
        {
            Loaded = message.Loaded;
            return Task.CompletedTask;
        }

        /// <summary>
        /// async void, so every exception is caught here: a RateLimitException is only reported as
        /// a rate-limit event, while anything else is reported and logged; CancellationToken.None
        /// means startup cannot be cancelled.
        /// </summary>
        public async void Initialize()
        {
            try
            {
                await _service.InitiateAsync(CancellationToken.None).ConfigureAwait(false);
            }
            catch (RateLimitException)
            {
                await _analytics.ReportEvent(ErrorType.RateLimit.ToString(), new { Action = ReportAction.Initialize }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                await _analytics.ReportException(ex, new { Action = ReportAction.Initialize }).ConfigureAwait(false);
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Only after terms were accepted is ShowDevice published first, so DashboardViewModel
        /// selects the device screen; DisplayWindow follows in both cases.
        /// </summary>
        public async void Open()
        {
            if (_termsAccepted)
            {
                await _aggregator.PublishOnCurrentThreadAsync(new ShowDevice()).ConfigureAwait(false);
            }

            await _aggregator.PublishOnCurrentThreadAsync(new DisplayWindow()).ConfigureAwait(false);
        }

        /// <summary>
        /// Cancellation is swallowed, and anything else reported and logged. Sharing and Allowed
        /// are not changed here; they follow the WorkerMessage that comes back.
        /// </summary>
        public async void EnableSharing(CancellationToken cancellation)
        {
            try
            {
                // Always requests that the worker run; turning it off goes through the settings
                // toggle instead.
                await _service.SetWorkerStatusAsync(true, cancellation).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // no op
            }
            catch (Exception ex)
            {
                await _analytics.ReportException(ex, new { Action = ReportAction.ToggleGathering }).ConfigureAwait(false);
                _logger.Error(ex);
            }
        }
    }
}

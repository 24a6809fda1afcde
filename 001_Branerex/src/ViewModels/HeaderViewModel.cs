/*
 * Holds the header's notification state: streaming eligibility, the last error, whether the worker
 * is allowed, the promotion flag and the theme. Six custom publishers feed it through Receive
 * overloads and the aggregator supplies theme updates; all seven subscriptions are taken in the
 * constructor and dropped by Dispose(true). Notify is derived from eligibility, the promotion
 * setting, the error and Allowed, so the setter of each of those inputs also raises the Notify
 * notice. UpdateStreaming and EnableSharing only call the service and report failures, changing no
 * state here. Fields are guarded by one lock, with notices raised after it is released.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Branerex.Common.Analytics;
using Branerex.Common.Loggers;
using Branerex.Common.Observers;
using Branerex.Configuration;
using Branerex.Core;
using Branerex.Core.Messages;
using Branerex.Enums;
using Branerex.Extensions;

namespace Branerex.ViewModels
{
    public class HeaderViewModel : PropertyChangedBase, IDisposable, ISubscriber<AuthMessage>, ISubscriber<ErrorMessage>, ISubscriber<IdentifierMessage>, ISubscriber<StreamingMessage>, ISubscriber<WorkerMessage>, ISubscriber<TermsTextMessage>, IHandle<Events.UpdateTheme>
    {
        private readonly IEventAggregator _aggregator;
        private readonly IService _service;
        private readonly IPresentationSettings _settings;
        private readonly IAnalytic _analytics;
        private readonly ILogger _logger;
        private readonly IPublisher<AuthMessage> _auth;
        private readonly IPublisher<ErrorMessage> _error;
        private readonly IPublisher<IdentifierMessage> _identifier;
        private readonly IPublisher<StreamingMessage> _streaming;
        private readonly IPublisher<WorkerMessage> _worker;
        private readonly IPublisher<TermsTextMessage> _termsText;
        private readonly object _guard = new object();
        private bool _disposed;
        private bool _eligible;
        /// <summary>
        /// Starts true so a fresh header does not raise Notify for a blocked worker before the
        /// first WorkerMessage.
        /// </summary>
        private bool _allowed = true;
        private ErrorType _errorType;
        private Exception _exception;
        private ThemeType _theme;

        public HeaderViewModel(IEventAggregator aggregator, IService service, IPresentationSettings settings, IAnalytic analytics, ILogger logger, IPublisher<AuthMessage> auth, IPublisher<ErrorMessage> error, IPublisher<IdentifierMessage> identifier, IPublisher<StreamingMessage> streaming, IPublisher<WorkerMessage> worker, IPublisher<TermsTextMessage> termsText)
        {
            _aggregator = aggregator;
            // Needed for the UpdateTheme handler; the other inputs arrive through the publishers
            // below.
            _aggregator.SubscribeOnPublishedThread(this);

            _service = service;

            _settings = settings;

            _analytics = analytics;

            _logger = logger;

            _auth = auth;
            _auth.Subscribe(this);

            _error = error;
            _error.Subscribe(this);

            _identifier = identifier;
            _identifier.Subscribe(this);

            _streaming = streaming;
            _streaming.Subscribe(this);

            _worker = worker;
            _worker.Subscribe(this);

            _termsText = termsText;
            _termsText.Subscribe(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag keeps repeated Dispose calls from unsubscribing twice.
            if (!_disposed)
            {
                if (disposing)
                {
                    _aggregator.Unsubscribe(this);
                    _auth.Unsubscribe(this);
                    _error.Unsubscribe(this);
                    _identifier.Unsubscribe(this);
                    _streaming.Unsubscribe(this);
                    _worker.Unsubscribe(this);
                    _termsText.Unsubscribe(this);
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool Eligible
        {
            get
            {
                lock (_guard)
                    return _eligible;
            }
            set
            {
                lock (_guard)
                    _eligible = value;
                NotifyOfPropertyChange(() => Eligible);
                // Eligibility is one input of Notify, so its notice goes out too.
                NotifyOfPropertyChange(() => Notify);
            }
        }

        public ErrorType ErrorType
        {
            get
            {
                lock (_guard)
                    return _errorType;
            }
            set
            {
                lock (_guard)
                    _errorType = value;
                NotifyOfPropertyChange(() => ErrorType);
            }
        }

        public Exception Exception
        {
            get
            {
                lock (_guard)
                    return _exception;
            }
            set
            {
                lock (_guard)
                    _exception = value;
                NotifyOfPropertyChange(() => Exception);
                NotifyOfPropertyChange(() => Notify);
            }
        }

        public ThemeType Theme
        {
            get
            {
                lock (_guard)
                    return _theme;
            }
            set
            {
                lock (_guard)
                    _theme = value;
                NotifyOfPropertyChange(() => Theme);
            }
        }

        public bool Notify
        {
            get
            {
                // Reads Allowed through its property while holding the lock; C# locks are
                // reentrant on one thread, so this does not block. Example: eligible true with
                // NotifyStreaming false, no error and Allowed true gives false; setting Allowed to
                // false alone makes it true.
                lock (_guard)
                    return ((_eligible && _settings.NotifyStreaming) || _exception != null || !Allowed);
            }
        }

        public bool Promote
        {
            get
            {
                // Backed by the settings' NotifyStreaming, the same value Notify reads, which is
                // why the setter raises both notices.
                lock (_guard)
                    return _settings.NotifyStreaming;
            }
            set
            {
                lock (_guard)
                    _settings.NotifyStreaming = value;
                NotifyOfPropertyChange(() => Promote);
                NotifyOfPropertyChange(() => Notify);
            }
        }

        public bool Allowed
        {
            get
            {
                lock (_guard)
                    return _allowed;
            }
            set
            {
                lock (_guard)
                    _allowed = value;
                NotifyOfPropertyChange(() => Allowed);
                NotifyOfPropertyChange(() => Notify);
            }
        }

        public void Receive(AuthMessage message)
        {
            // Only sign-out clears the error; a sign-in leaves any current error in place.
            if (!message.Authorized)
                Exception = null;
        }

        public void Receive(ErrorMessage message)
        {
            // A null error clears Exception but keeps the previous ErrorType.
            if (message.Error != null)
                ErrorType = message.Error.ToErrorType();
            Exception = message.Error;
        }

        public void Receive(IdentifierMessage message)
        {
            // A generated identifier turns the promotion on; nothing here turns it off.
            if (message.Generated)
                Promote = true;
        }

        public void Receive(StreamingMessage message)
        {
            // Eligibility is always copied, and a reported stream then turns the promotion off.
            Eligible = message.Eligible;

            if (message.Reported)
                Promote = false;
        }

        public void Receive(WorkerMessage message)
        {
            Allowed = message.Allowed;
        }

        public void Receive(TermsTextMessage message)
        {
            // Any non-null terms text, even an empty one, clears the current error.
            if (message.Text != null)
                Exception = null;
        }

        public void CancelPromo()
        {
            // Same as setting Promote to false, which also writes the setting and raises Notify.
            Promote = false;
        }

        public async void UpdateStreaming(bool enabled, CancellationToken cancellationToken)
        {
            try
            {
                // Cancellation is ignored; other failures are reported to analytics and logged,
                // not rethrown, and no property here changes either way.
                await _service.SetStreamingStatusAsync(enabled, cancellationToken)
                              .ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                await _analytics.ReportException(e, new { reportType = ReportAction.Service })
                                .ConfigureAwait(false);
                _logger.Error(e);
            }
        }

        public async void EnableSharing(CancellationToken cancellation)
        {
            try
            {
                // Only ever enables the worker; the same failure handling as UpdateStreaming
                // applies, with its own report type.
                await _service.SetWorkerStatusAsync(true, cancellation)
                              .ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                await _analytics.ReportException(e, new { reportType = ReportAction.ToggleGathering })
                                .ConfigureAwait(false);
                _logger.Error(e);
            }
        }

        public Task HandleAsync(Events.UpdateTheme message, CancellationToken cancellationToken)
        {
            // Runs synchronously and returns a completed task; Theme does not feed Notify.
            Theme = message.Theme;

            return Task.CompletedTask;
        }
    }
}

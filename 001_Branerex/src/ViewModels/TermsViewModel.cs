/*
 * Tracks whether the terms can be accepted and sends the acceptance for the version last shown. A
 * TermsTextMessage stores that version and vid under _mutex and turns acceptance on when its text
 * is non-empty. An ErrorMessage turns acceptance on or off depending on the kind of error. Accept
 * clears CanAccept while AcceptAsync sends SetTosStatusAsync with the stored pair under the same
 * _mutex that DisplayAsync uses, and sets CanAccept again on every exit. DarkMode asks the theme
 * manager on each read.
 */
namespace Branerex.ViewModels
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Caliburn.Micro;
    using Branerex.Common.Analytics;
    using Branerex.Common.Lockers;
    using Branerex.Common.Loggers;
    using Branerex.Common.Observers;
    using Branerex.Core;
    using Branerex.Core.Exceptions;
    using Branerex.Core.Messages;
    using Branerex.Enums;
    using Branerex.Utilities.Theme;

    public class TermsViewModel : PropertyChangedBase, IDisposable, ISubscriber<TermsTextMessage>, ISubscriber<ErrorMessage>
    {
        public bool DarkMode
        {
            // Read-only and never notified. It is true only when the theme manager's current theme
            // is Dark.
            get { lock (this._guard) { return this._themeManager.CurrentTheme == ThemeType.Dark; } }
        }

        private readonly Locker _mutex = new Locker();

        private readonly ILogger _logger;

        private readonly IService _service;

        private readonly IAnalytic _analytics;

        private readonly IThemeManager _themeManager;

        private readonly IPublisher<TermsTextMessage> _terms;

        private readonly IPublisher<ErrorMessage> _error;

        private bool _canAccept;

        private string _version;

        private string _vid;

        private bool _disposed;

        private readonly object _guard = new object();

        public TermsViewModel(ILogger logger, IService service, IAnalytic analytics, IThemeManager themeManager, IPublisher<TermsTextMessage> terms, IPublisher<ErrorMessage> error)
        {
            this._logger = logger;
            this._service = service;
            this._analytics = analytics;
            this._themeManager = themeManager;

            this._terms = terms;
            this._terms.Subscribe(this);

            this._error = error;
            this._error.Subscribe(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Unsubscribe from every stream here
                    this._terms.Unsubscribe(this);
                    this._error.Unsubscribe(this);
                }

                this._disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public async void Receive(TermsTextMessage message)
        {
            if (!string.IsNullOrEmpty(message.Text))
            {
                // Null or empty text leaves CanAccept as it was, while the version and vid are
                // still stored below.
                this.CanAccept = true;
            }

            // The version and vid of the terms shown are the ones Accept sends, for updated
            // terms too.
            await this.DisplayAsync(message, CancellationToken.None).ConfigureAwait(false);
        }

        public bool CanAccept
        {
            get { lock (this._guard) { return this._canAccept; } }
            set
            {
                lock (this._guard) { this._canAccept = value; }
                this.NotifyOfPropertyChange(() => this.CanAccept);
            }
        }

        public async void Accept(CancellationToken cancellationToken)
        {
            // Cleared first, so CanAccept reads false while the request runs.
            this.CanAccept = false;

            try
            {
                await this.AcceptAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException e)
            {
                // Cancellation is only logged at debug level.
                this._logger.Debug(e);
            }
            catch (RateLimitException)
            {
                await this._analytics.ReportEvent(nameof(ErrorType.RateLimit), new
                {
                    Action = ReportAction.AcceptTerms,
                }).ConfigureAwait(false);

                // A return inside catch still runs finally, so CanAccept is true after every
                // outcome, success included.
                return;
            }
            catch (Exception e)
            {
                await this._analytics.ReportException(
                    e, new
                    {
                        Action = ReportAction.AcceptTerms,
                    }).ConfigureAwait(false);

                this._logger.Error(e);
                return;
            }
            finally
            {
                this.CanAccept = true;
            }
        }

        private async Task AcceptAsync(CancellationToken cancellationToken)
        {
            // Sends the stored _version and _vid, which are null until a TermsTextMessage has been
            // displayed.
            using (await this._mutex.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                await this._service.SetTosStatusAsync(true, this._version, this._vid, cancellationToken).ConfigureAwait(false);
            }
        }

        private async Task DisplayAsync(TermsTextMessage message, CancellationToken cancellationToken)
        {
            using (await this._mutex.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                // The fields are replaced only when either value differs. An identical message
                // leaves them untouched.
                if (this._version != message.Version || this._vid != message.Vid)
                {
                    this._version = message.Version;
                    this._vid = message.Vid;
                }
            }
        }

        public void Receive(ErrorMessage message)
        {
            var error = message.Error;

            // A null error re-enables acceptance.
            if (error == null)
            {
                this.CanAccept = true;
            }

            // A ProviderException disables acceptance. Any other error type leaves CanAccept
            // unchanged.
            if (error is ProviderException)
            {
                this.CanAccept = false;
            }
        }
    }
}

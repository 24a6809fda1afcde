/*
 * Runs the forgot-password form, which validates an email, asks the service to reset its password
 * and turns the outcome into either a completion event or an error slug for the view. Reset
 * disables the form through Active, validates, calls the service only for a valid email, and
 * re-enables the form afterwards. All exceptions from the service call are mapped to Error inside
 * ResetAsync. The three bound properties share one lock and raise change notifications on every
 * set.
 */
using Caliburn.Micro;
using Branerex.Common.Analytics;
using Branerex.Common.Loggers;
using Branerex.Core;
using Branerex.Core.Exceptions;
using Branerex.Enums;
using Branerex.Events.UI;
using Branerex.Utilities;
using Branerex.Validators;
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.ViewModels
{
    public class ForgotViewModel : PropertyChangedBase
    {
        private readonly IEventAggregator _aggregator;
        private readonly IService _service;
        private readonly IEmailValidator _validator;
        private readonly IAnalytic _analytics;
        private readonly ILogger _logger;

        /// <summary>
        /// After ConfigureAwait(false), Reset resumes on a pool thread, so the setters can run off
        /// the UI thread while the view reads these fields.
        /// </summary>
        private readonly object _guard = new object();
        /// <summary>
        /// Starts true so the form is usable before any reset runs.
        /// </summary>
        private bool _active = true;

        private EmailError _emailError;
        private string _error = string.Empty;
       
        public ForgotViewModel(
            IEventAggregator aggregator,
            IService service,
            IEmailValidator validator,
            IAnalytic analytics,
            ILogger logger)
        {
            _aggregator = aggregator;
            _service = service;
            _validator = validator;
            _analytics = analytics;
            _logger = logger;
        }

        public bool Active
        {
            get { lock (_guard) return _active; }
            set
            {
                lock (_guard) _active = value;
                NotifyOfPropertyChange(() => Active);
            }
        }

        public EmailError EmailError
        {
            get { lock (_guard) return _emailError; }
            set
            {
                lock (_guard) _emailError = value;
                NotifyOfPropertyChange(() => EmailError);
            }
        }

        public string Error
        {
            get { lock (_guard) return _error; }
            set
            {
                lock (_guard) _error = value;
                NotifyOfPropertyChange(() => Error);
            }
        }

        public void ValidateEmail(string email)
        {
            EmailError = _validator.Validate(email);
        }

        /// <summary>
        /// Active stays false for the whole call and returns to true after ResetAsync, whether the
        /// reset succeeded or set Error.
        /// </summary>
        public async void Reset(string email, CancellationToken cancellationToken)
        {
            Active = false;

            ValidateEmail(email);
            // An invalid email skips the service call, so only EmailError reports the problem.
            if (EmailError == EmailError.None)
            {
                await ResetAsync(() => _service.ResetPasswordAsync(email, cancellationToken)).ConfigureAwait(false);
            }

            Active = true;
        }
        
        private async Task ResetAsync(Func<Task> operation)
        {
            try
            {
                await operation().ConfigureAwait(false);

                // Reached only when the reset operation completed without throwing.
                await _aggregator.PublishOnCurrentThreadAsync(new DisplayForgotCompleted { Succeeded = true }).ConfigureAwait(false);
            }
            catch (DeviceLimitException)
            {
                Error = ErrorSlug.TooManyDevices;
            }
            catch (ApiException e)
            {
                // Shows the title carried by the API exception itself rather than a fixed slug.
                Error = e.Title;
            }
            catch (RateLimitException)
            {
                Error = ErrorSlug.TooManyAttempts;
                // A rate limit is reported to analytics as an event, not as an exception.
                await _analytics.ReportEvent(ErrorType.RateLimit.ToString(), new { Action = ReportAction.ResetPassword }).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancelling the token passed to Reset ends up here.
                Error = ErrorSlug.ResetTimeout;
            }
            catch (Exception ex)
            {
                // Catch-all for any exception not matched above, because C# tries catch clauses in
                // order.
                Error = ErrorSlug.Default;
                await _analytics.ReportException(ex, new { Action = ReportAction.ResetPassword }).ConfigureAwait(false);
                _logger.Error(ex);
            }
        }
    }
}

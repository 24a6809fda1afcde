/*
 * Drives account creation. It checks email and password through injected validators, runs one of
 * three service sign-up calls through a shared error handler, and exposes the outcome as bindable
 * properties. SignupAsync maps each kind of failure to an Error text, a ShowLevelUp event or an
 * analytics report, and on success it publishes DisplaySignupCompleted. Active and
 * AuthenticationMethod mark an email sign-up as running between BeginSignup and EndSignup.
 * WebViewMode is read again from the feature repository each time a FeaturesMessage arrives on the
 * subscribed stream.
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
    using Branerex.Common.WebView2;
    using Branerex.Core;
    using Branerex.Core.Exceptions;
    using Branerex.Core.FeatureFlags;
    using Branerex.Core.Messages;
    using Branerex.Enums;
    using Branerex.Events.UI;
    using Branerex.Utilities;
    using Branerex.Validators;

    public class SignupViewModel : PropertyChangedBase, IDisposable, ISubscriber<FeaturesMessage>
    {
        public bool Active
        {
            get { lock (this._guard) { return this._active; } }
            set
            {
                lock (this._guard) { this._active = value; }
                this.NotifyOfPropertyChange(() => this.Active);
            }
        }

        private bool _active = true;

        public AuthenticationMethod AuthenticationMethod
        {
            get { lock (this._guard) { return this._authenticationMethod; } }
            set
            {
                lock (this._guard) { this._authenticationMethod = value; }
                this.NotifyOfPropertyChange(() => this.AuthenticationMethod);
            }
        }

        public EmailError EmailError
        {
            get { lock (this._guard) { return this._emailError; } }
            set
            {
                lock (this._guard) { this._emailError = value; }
                this.NotifyOfPropertyChange(() => this.EmailError);
            }
        }

        public PasswordError PasswordError
        {
            get { lock (this._guard) { return this._passwordError; } }
            set
            {
                lock (this._guard) { this._passwordError = value; }
                this.NotifyOfPropertyChange(() => this.PasswordError);
            }
        }

        public string Error
        {
            get { lock (this._guard) { return this._error; } }
            set
            {
                lock (this._guard) { this._error = value; }
                this.NotifyOfPropertyChange(() => this.Error);
            }
        }

        /// <summary>
        /// Unlike the other properties, setting WebViewMode raises no change notice.
        /// </summary>
        public WebViewMode WebViewMode
        {
            get { lock (this._guard) { return this._webViewMode; } }

            set
            {
                lock (this._guard) { this._webViewMode = value; }
            }
        }

        private readonly IEventAggregator _aggregator;

        private readonly IService _service;

        private readonly IEmailValidator _emailValidator;

        private readonly IPasswordValidator _passwordValidator;

        private readonly IAnalytic _analytics;

        private readonly ILogger _logger;

        private readonly IFeatureRepository _featureRepository;

        private readonly IPublisher<FeaturesMessage> _features;

        private AuthenticationMethod _authenticationMethod;

        private EmailError _emailError;

        private PasswordError _passwordError;

        /// <summary>
        /// Error starts as an empty string and is replaced only by SignupAsync's failure branches.
        /// </summary>
        private string _error = string.Empty;

        private WebViewMode _webViewMode;

        private bool _disposed;

        private readonly object _guard = new object();

        public SignupViewModel(IEventAggregator aggregator, IService service, IEmailValidator emailValidator, IPasswordValidator passwordValidator, IAnalytic analytics, ILogger logger, IFeatureRepository featureRepository, IPublisher<FeaturesMessage> features)
        {
            this._aggregator = aggregator;
            this._service = service;
            this._emailValidator = emailValidator;
            this._passwordValidator = passwordValidator;
            this._analytics = analytics;
            this._logger = logger;
            this._featureRepository = featureRepository;
            this._features = features;

            this._features.Subscribe(this);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Unsubscribe from every stream here
                    this._features.Unsubscribe(this);
                }

                this._disposed = true;
            }
        }

        public void Receive(FeaturesMessage message)
        {
            // The message itself is not read. The value comes from the feature repository under
            // FeatureKey.WebViewMode.
            this.WebViewMode = this._featureRepository.GetValue<WebViewMode>(FeatureKey.WebViewMode);
        }

        public void ValidateEmail(string email)
        {
            // Stores the validator's verdict as it is. Signup treats EmailError.None as the
            // passing value.
            this.EmailError = this._emailValidator.Validate(email);
        }

        public void ValidatePassword(string password)
        {
            this.PasswordError = this._passwordValidator.Validate(password);
        }

        /// <summary>
        /// While a sign-up runs, Active is false and AuthenticationMethod records which method is
        /// in use. EndSignup resets both to true and None.
        /// </summary>
        public void BeginSignup(AuthenticationMethod method)
        {
            this.Active = false;
            this.AuthenticationMethod = method;
        }

        public void EndSignup()
        {
            this.Active = true;
            this.AuthenticationMethod = AuthenticationMethod.None;
        }

        /// <summary>
        /// The order is: mark the sign-up as running with Email, validate both fields so that both
        /// errors can show at once, call the service only if both are None, then call EndSignup
        /// once SignupAsync returns. For example, a bad email with a good password sets EmailError,
        /// skips the service and ends with Active true.
        /// </summary>
        public async void Signup(string email, string password, string coupon, CancellationToken cancellationToken)
        {
            this.BeginSignup(AuthenticationMethod.Email);

            this.ValidateEmail(email);
            this.ValidatePassword(password);

            if (this.EmailError == EmailError.None && this.PasswordError == PasswordError.None)
            {
                await this.SignupAsync(
                    () => this._service.SignUpAsync(email, password, coupon, cancellationToken)).ConfigureAwait(false);
            }

            this.EndSignup();
        }

        /// <summary>
        /// Unlike Signup, the Google and Facebook paths do no validation and do not call
        /// BeginSignup or EndSignup. Email, subject, token and coupon go straight to the service.
        /// </summary>
        public async Task SignupGoogle(string email, string subject, string token, string coupon, CancellationToken cancellationToken)
        {
            await this.SignupAsync(
                () => this._service.SignUpGoogleAsync(email, subject, token, coupon, cancellationToken)).ConfigureAwait(false);
        }

        public async Task SignupFacebook(string email, string subject, string token, string coupon, CancellationToken cancellationToken)
        {
            await this.SignupAsync(
                () => this._service.SignUpFacebookAsync(email, subject, token, coupon, cancellationToken)).ConfigureAwait(false);
        }

        /// <summary>
        /// C# uses the first catch clause that matches. DeviceLimitException, ApiException and
        /// RateLimitException each get their own handling, and only other exceptions fall to the
        /// general clause.
        /// </summary>
        private async Task SignupAsync(Func<Task> operation)
        {
            try
            {
                await operation().ConfigureAwait(false);

                // On success this event is published, and Error is left as it was.
                await this._aggregator.PublishOnCurrentThreadAsync(new DisplaySignupCompleted
                {
                    Succeeded = true,
                }).ConfigureAwait(false);
            }
            catch (DeviceLimitException)
            {
                // A device limit opens the level-up prompt instead of setting Error.
                await this._aggregator.PublishOnCurrentThreadAsync(new ShowLevelUp()).ConfigureAwait(false);
            }
            catch (ApiException e)
            {
                // For API failures, the exception's Title becomes the shown error text.
                this.Error = e.Title;
            }
            catch (RateLimitException)
            {
                // Rate limiting shows the TooManyAttempts slug and is recorded as an analytics
                // event, without logging.
                this.Error = ErrorSlug.TooManyAttempts;

                await this._analytics.ReportEvent(nameof(ErrorType.RateLimit), new
                {
                    Action = ReportAction.Signup,
                }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Any other failure shows the default slug, and ReportWhoops reports and logs it.
                this.Error = ErrorSlug.Default;

                await this.ReportWhoops(ReportAction.Signup, e).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reports to analytics first and logs afterwards. If the report call throws, the log line
        /// is not written.
        /// </summary>
        public async Task ReportWhoops(ReportAction action, Exception ex)
        {
            await this._analytics.ReportException(
                ex, new
                {
                    Action = action,
                }).ConfigureAwait(false);

            this._logger.Error(ex);
        }
    }
}

/*
 * Drives a login form. It validates email and password, tracks which sign-in method is in
 * progress, and turns the service's outcome into a published event or an error string. Email login
 * goes through Login, which disables the form, validates, calls the service only when both fields
 * pass, and then re-enables the form. Google and Facebook sign-ins call LoginAsync directly and
 * leave Active and AuthenticationMethod untouched. LoginAsync converts each service failure into
 * either a level-up event or an Error value. Feature messages refresh WebViewMode from the feature
 * repository.
 */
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
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.ViewModels;

public class LoginViewModel : PropertyChangedBase, IDisposable, ISubscriber<FeaturesMessage>
{
    private AuthenticationMethod _authenticationMethod;
    private EmailError _emailError;
    private PasswordError _passwordError;
    /// <summary>
    /// Starts true so the form is enabled before any login begins.
    /// </summary>
    private bool _active = true;
    private string _error = string.Empty;
    private WebViewMode _webViewMode;

    private readonly object _guard = new();

    private bool _disposed;
    private readonly IEventAggregator _aggregator;
    private readonly IService _service;
    private readonly IEmailValidator _emailValidator;
    private readonly IPasswordValidator _passwordValidator;
    private readonly IAnalytic _analytics;
    private readonly ILogger _logger;
    private readonly IFeatureRepository _featureRepository;

    private readonly IPublisher<FeaturesMessage> _features;

    public bool Active
    {
        get
        {
            lock (_guard)
            {
                return _active;
            }
        }
        set
        {
            lock (_guard)
            {
                _active = value;
            }

            NotifyOfPropertyChange(() => Active);
        }
    }

    public AuthenticationMethod AuthenticationMethod
    {
        get
        {
            lock (_guard)
            {
                return _authenticationMethod;
            }
        }
        set
        {
            lock (_guard)
            {
                _authenticationMethod = value;
            }

            NotifyOfPropertyChange(() => AuthenticationMethod);
        }
    }

    public EmailError EmailError
    {
        get
        {
            lock (_guard)
            {
                return _emailError;
            }
        }
        set
        {
            lock (_guard)
            {
                _emailError = value;
            }

            NotifyOfPropertyChange(() => EmailError);
        }
    }

    public PasswordError PasswordError
    {
        get
        {
            lock (_guard)
            {
                return _passwordError;
            }
        }
        set
        {
            lock (_guard)
            {
                _passwordError = value;
            }

            NotifyOfPropertyChange(() => PasswordError);
        }
    }

    public string Error
    {
        get
        {
            lock (_guard)
            {
                return _error;
            }
        }
        set
        {
            lock (_guard)
            {
                _error = value;
            }

            NotifyOfPropertyChange(() => Error);
        }
    }

    public WebViewMode WebViewMode
    {
        get
        {
            lock (_guard)
            {
                return _webViewMode;
            }
        }
        set
        {
            lock (_guard)
            {
                // Unlike the other setters, this one raises no change notification, so a bound
                // view sees the new mode only when it reads the property again.
                _webViewMode = value;
            }
        }
    }

    public LoginViewModel(IEventAggregator aggregator, IService service, IEmailValidator emailValidator, IPasswordValidator passwordValidator,
        IAnalytic analytics, ILogger logger, IFeatureRepository featureRepository, IPublisher<FeaturesMessage> features)
    {
        _aggregator = aggregator;
        _service = service;
        _emailValidator = emailValidator;
        _passwordValidator = passwordValidator;
        _analytics = analytics;
        _logger = logger;
        _featureRepository = featureRepository;

        _features = features;
        // This is the only subscription; the aggregator is published to but never subscribed, so
        // Dispose unsubscribes only from features.
        _features.Subscribe(this);
    }

    #region IDisposable Members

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
                _features.Unsubscribe(this);
            }

            _disposed = true;
        }
    }

    #endregion

    #region ISubscriber<FeaturesMessage> Members

    public void Receive(FeaturesMessage message)
    {
        // The message itself is ignored; the mode is read from the repository through the generic
        // GetValue.
        WebViewMode = _featureRepository.GetValue<WebViewMode>(FeatureKey.WebViewMode);
    }

    #endregion

    public void ValidateEmail(string email)
    {
        EmailError = _emailValidator.Validate(email);
    }

    public void ValidatePassword(string password)
    {
        PasswordError = _passwordValidator.Validate(password);
    }

    public void BeginLogin(AuthenticationMethod method)
    {
        // Clearing Active and recording the method mark a login in progress; EndLogin reverses
        // both.
        Active = false;
        AuthenticationMethod = method;
    }

    public void EndLogin()
    {
        Active = true;
        AuthenticationMethod = AuthenticationMethod.None;
    }

    public async void Login(string email, string password, CancellationToken cancellationToken)
    {
        // Example: with an invalid email, EmailError is not None, the service is skipped, and
        // EndLogin runs at once with the field error still set.
        BeginLogin(AuthenticationMethod.Email);
        ValidateEmail(email);
        ValidatePassword(password);

        // The service is called only when both validators return None. Otherwise the field errors
        // stay set and nothing is sent.
        if (EmailError == EmailError.None && PasswordError == PasswordError.None)
        {
            try
            {
                await LoginAsync(() => _service.LogInAsync(email, password, cancellationToken)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Only a report or publish in LoginAsync's catch blocks throws this far.
                _logger.Error(ex);
            }
        }

        // Always reached, so the form is enabled again.
        EndLogin();
    }

    public async Task LoginGoogle(string email, string subject, string token, CancellationToken cancellationToken)
    {
        // No BeginLogin, EndLogin or validation here, and an exception thrown from a catch block
        // in LoginAsync reaches this method's caller.
        await LoginAsync(() => _service.LogInGoogleAsync(email, subject, token, cancellationToken)).ConfigureAwait(false);
    }

    public async Task LoginFacebook(string email, string subject, string token, CancellationToken cancellationToken)
    {
        await LoginAsync(() => _service.LogInFacebookAsync(email, subject, token, cancellationToken)).ConfigureAwait(false);
    }

    /// <summary>
    /// Throws only when a report or publish in a catch block fails. Specific exceptions are
    /// caught before the general one, and anything else, including cancellation, ends as "whoops".
    /// </summary>
    private async Task LoginAsync(Func<Task> operation)
    {
        try
        {
            await operation().ConfigureAwait(false);
            // Published only when the operation finishes without throwing.
            await _aggregator.PublishOnCurrentThreadAsync(new DisplayLoginCompleted
            {
                Succeeded = true
            }).ConfigureAwait(false);
        }
        catch (DeviceLimitException)
        {
            // A device-limit failure shows the level-up event and leaves Error unchanged.
            await _aggregator.PublishOnCurrentThreadAsync(new ShowLevelUp()).ConfigureAwait(false);
        }
        catch (ApiException ex)
        {
            // An API failure's Title becomes the visible error text.
            Error = ex.Title;
        }
        catch (RateLimitException)
        {
            Error = ErrorSlug.TooManyAttempts;

            // The analytics event is named after ErrorType.RateLimit and tagged with the login
            // action.
            await _analytics.ReportEvent(ErrorType.RateLimit.ToString(), new { Action = ReportAction.Login }).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            Error = ErrorSlug.Default;

            // If reporting fails here, the new exception leaves LoginAsync after Error has already
            // been set.
            await ReportWhoops(ReportAction.Login, ex).ConfigureAwait(false);
        }
    }

    public async Task ReportWhoops(ReportAction action, Exception ex)
    {
        // If the analytics call throws, the logger line is skipped and that exception goes to the
        // caller.
        await _analytics.ReportException(ex, new { Action = action }).ConfigureAwait(false);

        _logger.Error(ex);
    }
}

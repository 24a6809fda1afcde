/*
 * Backs a change-password screen. It validates the current and new passwords, calls the service to
 * change the password, and turns each kind of failure into an error title or slug for the view.
 * Showing and hiding the screen go through the event aggregator: a ShowChangePassword message
 * re-enables the form and publishes DisplayChangePassword, and an unauthorized AuthMessage
 * publishes ConcealChangePassword. Active, both error states and Error share one lock, and Active
 * is cleared while a change or a logout runs.
 */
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
using Branerex.Events;
using Branerex.Events.UI;
using Branerex.Utilities;
using Branerex.Validators;

namespace Branerex.ViewModels
{
	public class ChangePasswordViewModel : PropertyChangedBase, IDisposable, IHandle<ShowChangePassword>, ISubscriber<AuthMessage>
	{
		private readonly IPasswordValidator _passwordValidator;
		private readonly IAnalytic _analytics;
		private readonly ILogger _logger;
		private readonly IService _service;
		private readonly IPublisher<AuthMessage> _auth;
		private bool _active = true;
		private PasswordError _currentPasswordError;
		private PasswordError _newPasswordError;
		private string _error = string.Empty;
		/// <summary>
		/// One lock guards all four backing fields. Each setter raises its change notification
		/// after leaving the lock, so handlers never run while it is held.
		/// </summary>
		private readonly object _guard = new object();
		private bool _disposed;

		private readonly IEventAggregator _aggregator;

		public bool Active
		{
			set
			{
				lock (_guard)
				{
					_active = value;
				}

				NotifyOfPropertyChange(() => Active);
			}
			get
			{
				lock (_guard)
				{
					return _active;
				}
			}
		}

		public PasswordError CurrentPasswordError
		{
			set
			{
				lock (_guard)
				{
					_currentPasswordError = value;
				}

				NotifyOfPropertyChange(() => CurrentPasswordError);
			}

			get
			{
				lock (_guard)
				{
					return _currentPasswordError;
				}
			}
		}

		public PasswordError NewPasswordError
		{
			set
			{
				lock (_guard)
				{
					_newPasswordError = value;
				}

				NotifyOfPropertyChange(() => NewPasswordError);
			}

			get
			{
				lock (_guard)
				{
					return _newPasswordError;
				}
			}
		}

		public string Error
		{
			set
			{
				lock (_guard)
				{
					_error = value;
				}

				NotifyOfPropertyChange(() => Error);
			}

			get
			{
				lock (_guard)
				{
					return _error;
				}
			}
		}

		public ChangePasswordViewModel(IEventAggregator aggregator, IPasswordValidator passwordValidator, IAnalytic analytics, ILogger logger, IService service, IPublisher<AuthMessage> auth)
		{
			_aggregator = aggregator;
			// This subscribes for ShowChangePassword messages on the publishing thread. Dispose
			// releases only the auth publisher subscription below.
			_aggregator.SubscribeOnPublishedThread(this);
			_passwordValidator = passwordValidator;
			_analytics = analytics;
			_logger = logger;
			_service = service;
			_auth = auth;
			_auth.Subscribe(this);
		}

		/// <summary>
		/// Only the managed path unsubscribes from the auth publisher. _disposed makes repeated
		/// calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					_auth.Unsubscribe(this);
				}

				_disposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public async void Receive(AuthMessage message)
		{
			// Authorized messages are ignored. Only Authorized false hides the screen.
			if (!message.Authorized)
			{
				await _aggregator.PublishOnCurrentThreadAsync(new ConcealChangePassword()).ConfigureAwait(false);
			}
		}

		public async Task HandleAsync(ShowChangePassword message, CancellationToken cancellationToken)
		{
			// The form is re-enabled before the view is asked to show, so a form left disabled by
			// Logout opens usable.
			Active = true;
			await _aggregator.PublishOnCurrentThreadAsync(new DisplayChangePassword(), cancellationToken).ConfigureAwait(false);
		}

		public void ValidateCurrentPassword(string password)
		{
			CurrentPasswordError = _passwordValidator.Validate(password);
		}

		public void ValidateNewPassword(string password)
		{
			NewPasswordError = _passwordValidator.Validate(password);
		}

		public async void ChangePassword(string currentPassword, string newPassword, CancellationToken cancellationToken)
		{
			// The form stays disabled through validation and the service call. It is enabled again
			// both when validation fails and when the call finishes, because ChangePasswordAsync
			// catches the service's failures.
			Active = false;

			ValidateCurrentPassword(currentPassword);
			ValidateNewPassword(newPassword);

			// Both values must validate to PasswordError.None. Otherwise the error properties set
			// above are the only feedback, and the service is not called.
			if (CurrentPasswordError == PasswordError.None && NewPasswordError == PasswordError.None)
			{
				await ChangePasswordAsync(currentPassword, newPassword, cancellationToken);
			}

			Active = true;
		}

		private async Task ChangePasswordAsync(string currentPassword, string newPassword, CancellationToken cancellationToken)
		{
			try
			{
				// Failures are matched in order. ApiException shows its own Title. A cancellation
				// passes silently only if this call's token was cancelled. RateLimitException
				// shows the too-many-attempts slug. Anything else, including a cancellation from
				// another token, shows the default slug and is reported and logged.
				await _service.ChangePasswordAsync(currentPassword, newPassword, cancellationToken).ConfigureAwait(false);
				// Completion is published only after the service call returns without throwing.
				await _aggregator.PublishOnCurrentThreadAsync(new DisplayChangePasswordCompleted()).ConfigureAwait(false);
			}
			catch (ApiException e)
			{
				Error = e.Title;
			}
			catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
			{
				// The caller's cancellation is no failure.
			}
			catch (RateLimitException)
			{
				Error = ErrorSlug.TooManyAttempts;
				// Rate limiting is reported as an analytics event named after ErrorType.RateLimit
				// rather than as an exception, and it is not logged.
				await _analytics.ReportEvent(ErrorType.RateLimit.ToString(), new
				{
					Action = ReportAction.ChangePassword
				}).ConfigureAwait(false);
			}
			catch (System.Exception e)
			{
				Error = ErrorSlug.Default;
				await _analytics.ReportException(e, new
				{
					Action = ReportAction.ChangePassword
				}).ConfigureAwait(false);
				_logger.Error(e);
			}
		}

		public async Task Logout(CancellationToken cancellationToken)
		{
			Active = false;
			// If the logout call throws, the exception reaches the caller and the form stays
			// disabled.
			await _service.LogOutAsync(cancellationToken).ConfigureAwait(false);
		}
	}
}

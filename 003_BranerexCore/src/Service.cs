/*
 * Runs the account session: sign-up, log-in and log-out calls go through the provider, and after a
 * successful provider call the returned id is saved, the account info is updated and the refresh
 * timer is restarted before an AuthMessage goes out. Two timers drive background work. The
 * randomized refresh timer checks the terms and, when they verify, starts the ping timer and
 * refreshes info and streaming. The ping timer asks the provider for a permission and always hands
 * the result to streaming. Feature messages retune the refresh bounds, and failures are
 * republished as ErrorMessage, with an expired session clearing all state.
 */
using Branerex.Common.Loggers;
using Branerex.Common.Observers;
using Branerex.Common.Timers;
using Branerex.Core.Components;
using Branerex.Core.Data;
using Branerex.Core.Exceptions;
using Branerex.Core.FeatureFlags;
using Branerex.Core.Messages;
using Branerex.Core.Providers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Core
{
    /// <summary>
    /// Acts as the publisher of both auth and error messages to outside subscribers, and as a
    /// subscriber to feature messages. It subscribes itself in the constructor and unsubscribes
    /// when disposed.
    /// </summary>
    public class Service : IDisposable, IService, IPublisher<AuthMessage>, IPublisher<ErrorMessage>, ISubscriber<FeaturesMessage>
    {
        private bool _disposed;
        /// <summary>
        /// Counts retries, not attempts. With 3, InitiateIdentifierAsync loads the identifier up to
        /// four times (counts 3, 2, 1, 0), waiting 10 seconds before each retry, and rethrows the
        /// fourth failure.
        /// </summary>
        private const int InitRetryCount = 3;

        private readonly ILogger _logger;
        private readonly IProvider _provider;
        private readonly IFeatureRepository _featureRepository;
        private readonly IPublisher<FeaturesMessage> _features;
        private readonly IIdentifier _identifier;
        private readonly IInformation _info;
        private readonly IStreaming _streaming;
        private readonly ITerms _terms;
        private readonly IWorker _worker;
        /// <summary>
        /// Both publishers are created and owned here, and the public Subscribe and Unsubscribe
        /// overloads forward to them.
        /// </summary>
        private readonly Publisher<AuthMessage> _auth = new Publisher<AuthMessage>();
        private readonly Publisher<ErrorMessage> _error = new Publisher<ErrorMessage>();

        /// <summary>
        /// These hold the defaults of two to four minutes until Receive replaces them with values
        /// read in seconds.
        /// </summary>
        private TimeSpan _refreshIntervalMin = TimeSpan.FromMinutes(2);
        private TimeSpan _refreshIntervalMax = TimeSpan.FromMinutes(4);

        private readonly TimeSpan _initRetryInterval = TimeSpan.FromSeconds(10);
        private readonly TimeSpan _pingInterval = TimeSpan.FromMinutes(1);
        private readonly SteadyTimer _pingTimer;
        private readonly RandomTimer _refreshTimer;

        public Service(
            ILogger logger,
            IProvider provider,
            IIdentifier identifier,
            IInformation info,
            IStreaming streaming,
            ITerms terms,
            IWorker worker,
            IFeatureRepository featureRepository,
            IPublisher<FeaturesMessage> features)
        {
            // The timers are built from the interval fields, so the default bounds apply until the
            // first FeaturesMessage arrives.
            _pingTimer = new SteadyTimer(_pingInterval, PingAsync);
            _refreshTimer = new RandomTimer(_refreshIntervalMin, _refreshIntervalMax, RefreshAsync);

            _logger = logger;
            _provider = provider;
            _identifier = identifier;
            _info = info;
            _streaming = streaming;
            _terms = terms;
            _worker = worker;
            _featureRepository = featureRepository;

            _features = features;
            // Subscribing is the last step, so a Receive call always finds _featureRepository and
            // _refreshTimer assigned.
            _features.Subscribe(this);
        }

        /// <summary>
        /// Managed resources are released only when disposing is true. The _disposed flag makes any
        /// second call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Unsubscribing first stops later feature messages from setting intervals on a
                    // refresh timer that is being disposed.
                    _features.Unsubscribe(this);
                    _refreshTimer.Dispose();
                    _pingTimer.Dispose();
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public async Task InitiateAsync(CancellationToken cancellationToken)
        {
            try
            {
                _worker.Initiate();
                // The worker is set up before the stored identity is read. A cancelled token ends
                // the retries early, because the delay between attempts throws.
                await InitiateIdentifierAsync(InitRetryCount, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                // The refresh timer starts over, with a refresh at once, even when worker setup or
                // every identifier attempt fails. The exception still reaches the caller.
                await _refreshTimer.StopAsync(CancellationToken.None).ConfigureAwait(false);
                _refreshTimer.Start();
            }
        }

        /// <summary>
        /// The message content is not read. The bounds come from the feature repository as whole
        /// seconds, so values of 120 and 240 give the same two-to-four-minute range as the
        /// defaults.
        /// </summary>
        public void Receive(FeaturesMessage message)
        {
            int refreshIntervalMin = _featureRepository.GetValue<int>(FeatureKey.BalanceTimerIntervalMin);
            int refreshIntervalMax = _featureRepository.GetValue<int>(FeatureKey.BalanceTimerIntervalMax);

            _refreshIntervalMin = TimeSpan.FromSeconds(refreshIntervalMin);
            _refreshIntervalMax = TimeSpan.FromSeconds(refreshIntervalMax);
            // Only the running timer's bounds are changed here. The timer is not restarted, so the
            // new range applies to whatever schedule the timer derives from these properties.
            _refreshTimer.MinInterval = _refreshIntervalMin;
            _refreshTimer.MaxInterval = _refreshIntervalMax;
        }

        /// <summary>
        /// The stored id is sent with the credentials, and the provider returns the id to keep. A
        /// provider failure throws before anything is saved or published. ResetAsync gets
        /// CancellationToken.None so that, once the provider has accepted the log-in, saving and
        /// the timer restart are not abandoned. The auth message is published last, after the new
        /// id is saved.
        /// </summary>
        public async Task LogInAsync(string email, string password, CancellationToken cancellationToken)
        {
            var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);
            var data = new LoginData
            {
                Email = email,
                Password = password
            };

            id = await _provider.LogInAsync(id, data, cancellationToken).ConfigureAwait(false);
            await ResetAsync(id, email, CancellationToken.None).ConfigureAwait(false);

            _auth.Publish(new AuthMessage { Authorized = true, External = false });
        }

        /// <summary>
        /// Follows the same steps as LogInAsync, with the OAuth subject and token sent instead of a
        /// password. The email is used only to update the account info.
        /// </summary>
        public async Task LogInFacebookAsync(string email, string subject, string token, CancellationToken cancellationToken)
        {
            var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);
            var data = new OauthData
            {
                Id = subject,
                Token = token
            };

            id = await _provider.LogInFacebookAsync(id, data, cancellationToken).ConfigureAwait(false);
            await ResetAsync(id, email, CancellationToken.None).ConfigureAwait(false);

            _auth.Publish(new AuthMessage { Authorized = true, External = false });
        }

        /// <summary>
        /// Follows the same steps as LogInFacebookAsync, but calls the provider's Google log-in.
        /// </summary>
        public async Task LogInGoogleAsync(string email, string subject, string token, CancellationToken cancellationToken)
        {
            var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);
            var data = new OauthData
            {
                Id = subject,
                Token = token
            };

            id = await _provider.LogInGoogleAsync(id, data, cancellationToken).ConfigureAwait(false);
            await ResetAsync(id, email, CancellationToken.None).ConfigureAwait(false);

            _auth.Publish(new AuthMessage { Authorized = true, External = false });
        }

        /// <summary>
        /// The finally block starts the refresh timer again after clearing, even if clearing threw.
        /// The logged-out auth message is published only when clearing succeeded.
        /// </summary>
        public async Task LogOutAsync(CancellationToken cancellationToken)
        {
            try
            {
                await ClearAsync(cancellationToken).ConfigureAwait(false);
                _auth.Publish(new AuthMessage { Authorized = false, External = false });
            }
            finally
            {
                _refreshTimer.Start();
            }
        }

        /// <summary>
        /// Follows the same steps as LogInAsync, with the coupon sent alongside the credentials.
        /// </summary>
        public async Task SignUpAsync(string email, string password, string coupon, CancellationToken cancellationToken)
        {
            var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);
            var data = new SignupData
            {
                Email = email,
                Password = password,
                Coupon = coupon
            };

            id = await _provider.SignUpAsync(id, data, cancellationToken).ConfigureAwait(false);
            await ResetAsync(id, email, CancellationToken.None).ConfigureAwait(false);

            _auth.Publish(new AuthMessage { Authorized = true, External = false });
        }

        /// <summary>
        /// Follows the same steps as SignUpAsync, with OAuth subject, token and coupon in place of
        /// a password.
        /// </summary>
        public async Task SignUpFacebookAsync(string email, string subject, string token, string coupon, CancellationToken cancellationToken)
        {
            var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);
            var data = new OauthData
            {
                Coupon = coupon,
                Id = subject,
                Token = token
            };

            id = await _provider.SignUpFacebookAsync(id, data, cancellationToken).ConfigureAwait(false);
            await ResetAsync(id, email, CancellationToken.None).ConfigureAwait(false);

            _auth.Publish(new AuthMessage { Authorized = true, External = false });
        }

        /// <summary>
        /// Follows the same steps as SignUpFacebookAsync, but calls the provider's Google sign-up.
        /// </summary>
        public async Task SignUpGoogleAsync(string email, string subject, string token, string coupon, CancellationToken cancellationToken)
        {
            var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);
            var data = new OauthData
            {
                Coupon = coupon,
                Id = subject,
                Token = token
            };

            id = await _provider.SignUpGoogleAsync(id, data, cancellationToken).ConfigureAwait(false);
            await ResetAsync(id, email, CancellationToken.None).ConfigureAwait(false);

            _auth.Publish(new AuthMessage { Authorized = true, External = false });
        }

        /// <summary>
        /// Errors go through HandleErrorAsync before being rethrown. An expired session is
        /// therefore cleared and announced before the caller sees the exception.
        /// </summary>
        public async Task SetStreamingStatusAsync(bool enabled, CancellationToken cancellationToken)
        {
            try
            {
                var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);
                var data = new StatusData { Enabled = enabled };

                await _streaming.SaveStatusAsync(id, data, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                await HandleErrorAsync(exception, CancellationToken.None).ConfigureAwait(false);
                throw;
            }
        }

        /// <summary>
        /// The terms update is sent only when the caller's vid equals the stored Vid. On a
        /// mismatch, nothing is sent and no error is raised. Accepting also starts the ping timer.
        /// </summary>
        public async Task SetTosStatusAsync(bool accepted, string version, string vid, CancellationToken cancellationToken)
        {
            try
            {
                var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);
                var data = new TosData { Accepted = true, Current = accepted, Version = version };
                if (id.Vid == vid)
                {
                    await _terms.UpdateAsync(id, data, cancellationToken).ConfigureAwait(false);

                    if (accepted)
                    {
                        _pingTimer.Start();
                    }
                }
            }
            catch (RequestException exception)
            {
                _error.Publish(new ErrorMessage { Error = exception });
            }
            catch (Exception exception)
            {
                await HandleErrorAsync(exception, CancellationToken.None).ConfigureAwait(false);
                throw;
            }
        }

        /// <summary>
        /// Allowing awaits the worker, while forbidding completes at once.
        /// </summary>
        public async Task SetWorkerStatusAsync(bool allowed, CancellationToken cancellationToken)
        {
            if (allowed)
            {
                await _worker.AllowAsync(cancellationToken).ConfigureAwait(false);
            }
            else
            {
                _worker.Forbid();
            }
        }

        /// <summary>
        /// The code is wrapped in CouponData, and the provider's result is returned unchanged. No
        /// session state is touched.
        /// </summary>
        public async Task<CouponData> CheckCouponAsync(string code, CancellationToken cancellationToken)
        {
            var data = new CouponData
            {
                Code = code
            };

            return await _provider.CheckCouponAsync(data, cancellationToken).ConfigureAwait(false);
        }

        public async Task ResetPasswordAsync(string email, CancellationToken cancellationToken)
        {
            await _provider.ReportPasswordResetRequestAsync(email, cancellationToken);
        }

        public void Subscribe(ISubscriber<AuthMessage> subscriber)
        {
            _auth.Subscribe(subscriber);
        }

        public void Unsubscribe(ISubscriber<AuthMessage> subscriber)
        {
            _auth.Unsubscribe(subscriber);
        }

        public void Subscribe(ISubscriber<ErrorMessage> subscriber)
        {
            _error.Subscribe(subscriber);
        }

        public void Unsubscribe(ISubscriber<ErrorMessage> subscriber)
        {
            _error.Unsubscribe(subscriber);
        }

        /// <summary>
        /// The permission starts as not eligible and is replaced only when the terms verify and the
        /// provider ping succeeds. Because the finally block always hands it to streaming,
        /// unverified terms, cancellation and every failure all leave streaming with Eligible =
        /// false.
        /// </summary>
        private async Task PingAsync(CancellationToken cancellationToken)
        {
            var permission = new PermissionData { Eligible = false };

            try
            {
                var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);

                if (await _terms.VerifyAsync(id, cancellationToken).ConfigureAwait(false))
                {
                    permission = await _provider.PingAsync(id, cancellationToken).ConfigureAwait(false);
                }

                // On success the worker is enabled even when the terms did not verify. Publishing
                // an ErrorMessage with a null Error tells subscribers the last error no longer
                // applies.
                await _worker.EnableAsync(cancellationToken).ConfigureAwait(false);
                _error.Publish(new ErrorMessage { Error = null });
                _logger.Debug("Ping Ticked");
            }
            catch (OperationCanceledException exception)
            {
                _logger.Debug(exception);
            }
            catch (Exception exception)
            {
                // Only these two exception types turn the worker off. Any other failure keeps it
                // enabled. If EnableAsync itself throws, the remaining catch steps are skipped,
                // but the finally block still runs.
                if (exception is OverusedException || exception is UnusableException)
                {
                    _worker.Disable();
                }
                else
                {
                    await _worker.EnableAsync(cancellationToken).ConfigureAwait(false);
                }

                _error.Publish(new ErrorMessage { Error = exception });
                _logger.Debug(exception);
                HandleErrorAsync(exception, CancellationToken.None);
            }
            finally
            {
                _streaming.Permit(permission);
            }
        }

        /// <summary>
        /// Each tick does real work only when the terms verify. It then starts the ping timer
        /// before refreshing info and streaming, in that order. When the terms do not verify, the
        /// tick only logs.
        /// </summary>
        private async Task RefreshAsync(CancellationToken cancellationToken)
        {
            try
            {
                var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);

                if (await _terms.VerifyAsync(id, cancellationToken).ConfigureAwait(false))
                {
                    _pingTimer.Start();
                    await _info.RefreshAsync(id, cancellationToken).ConfigureAwait(false);
                    await _streaming.RefreshAsync(id, cancellationToken).ConfigureAwait(false);
                }

                _logger.Debug("Refresh Ticked");
            }
            catch (OperationCanceledException exception)
            {
                _logger.Debug(exception);
            }
            catch (Exception exception)
            {
                // Every failure except cancellation is published to error subscribers before
                // expiry or maintenance handling.
                _error.Publish(new ErrorMessage { Error = exception });
                _logger.Debug(exception);
                HandleErrorAsync(exception, CancellationToken.None);
            }
        }

        /// <summary>
        /// Only two exception types are acted on here, and all others are left to the caller. An
        /// expired session publishes External = true, which tells subscribers the logout did not
        /// come from LogOutAsync.
        /// </summary>
        private async Task HandleErrorAsync(Exception exception, CancellationToken cancellationToken)
        {
            if (exception is ExpiredException)
            {
                await ClearAsync(cancellationToken).ConfigureAwait(false);
                _auth.Publish(new AuthMessage { Authorized = false, External = true });
            }
            else if (exception is MaintenanceException)
            {
                _error.Publish(new ErrorMessage { Error = exception });
            }
        }

        /// <summary>
        /// Both timers are stopped before the worker is disabled and the identifier, streaming and
        /// info are emptied. If a stop throws, the later steps do not run.
        /// </summary>
        private async Task ClearAsync(CancellationToken cancellationToken)
        {
            await _refreshTimer.StopAsync(cancellationToken).ConfigureAwait(false);
            await _pingTimer.StopAsync(cancellationToken).ConfigureAwait(false);
            _worker.Disable();
            _identifier.Clear();
            _streaming.Reset();
            _info.Clear();
        }

        /// <summary>
        /// The id is saved and the info updated before the timer restarts, so the next refresh
        /// loads the new identity.
        /// </summary>
        private async Task ResetAsync(IdData id, string email, CancellationToken cancellationToken)
        {
            _identifier.Save(id);
            _info.Update(email);
            await _refreshTimer.StopAsync(cancellationToken).ConfigureAwait(false);
            _refreshTimer.Start();
        }

        /// <summary>
        /// Retries recurse with a smaller count. Every exception from the load, including a
        /// cancellation thrown by LoadAsync, triggers a retry while count is above zero.
        /// </summary>
        private async Task InitiateIdentifierAsync(int count, CancellationToken cancellationToken)
        {
            try
            {
                var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);
                // The session counts as authorized only when both values are non-empty. For
                // example, a stored Vid with an empty Token publishes Authorized = false.
                var authorized = !string.IsNullOrEmpty(id.Vid) && !string.IsNullOrEmpty(id.Token);

                _auth.Publish(new AuthMessage { Authorized = authorized, External = false });
            }
            catch
            {
                if (count > 0)
                {
                    // ignore any errors and retry shortly
                    await Task.Delay(_initRetryInterval, cancellationToken).ConfigureAwait(false);
                    await InitiateIdentifierAsync(count - 1, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// No error handling is done here, so an expired session reported by this call reaches the
        /// caller without HandleErrorAsync clearing the session.
        /// </summary>
        public async Task ChangePasswordAsync(string currentPassword, string newPassword, CancellationToken cancellationToken)
        {
            var id = await _identifier.LoadAsync(cancellationToken).ConfigureAwait(false);
            var changePassword = new ChangePasswordData
            {
                Current = currentPassword,
                New = newPassword
            };

            await  _provider.ReportChangePasswordAsync(id, changePassword, cancellationToken).ConfigureAwait(false);
        }
    }
}

/*
 * Keeps a device identity and login token in storage and turns calls to the remote client into
 * change events for the rest of the app. Every public operation first loads the identity through
 * LoadIdAsync, which fetches and stores a new Vid when none is saved, then calls the client and
 * raises events. RefreshAsync pulls info, credits and streaming data in that order. Integer flags
 * written with Interlocked record which data still needs loading and which notifications are still
 * due, and the permission and status flags together gate the streaming-state request. PingAsync
 * starts or stops a background worker, and logout and Finish stop it.
 */
namespace Branerex.Model {
    using Branerex.Exceptions;
    using Branerex.Model.Events;
    using Branerex.Model.Storages;
    using Branerex.Model.Workers;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Data;

    internal class User : IUser {
        public User(IClient client, IStorage settings, IWorker worker) {
            _client = client;
            _storage = settings;
            _worker = worker;

            // The pending streaming notification starts from the persisted setting, so once
            // PingAsync has shown it and stored false, later instances start with the flag
            // cleared.
            _notifyStreaming = _storage.NotifyStreaming ? 1 : 0;
        }

        public async Task<CouponData> CheckCouponAsync(string code, CancellationToken cancellationToken) {
            var coupon = new CouponData { Code = code };
            return await _client.CheckCouponAsync(coupon, cancellationToken).ConfigureAwait(false);
        }

        public void Finish() {
            _worker.Stop();
        }

        public async Task InitAsync(CancellationToken cancellationToken) {
            var id = await LoadIdAsync(cancellationToken).ConfigureAwait(false);
            // Authorized only when both Vid and Token are non-empty; LoadIdAsync supplies a Vid
            // even for users who never logged in, so a Vid alone does not count.
            var authorized = !string.IsNullOrEmpty(id.Vid) && !string.IsNullOrEmpty(id.Token);

            OnAuthorizationChanged(new AuthorizationChangedEventArgs { Authorized = authorized });
        }

        public async Task LogInAsync(string email, string password, CancellationToken cancellationToken) {
            var id = await LoadIdAsync(cancellationToken).ConfigureAwait(false);
            var login = new LoginData { Email = email, Password = password };

            id = await _client.LogInAsync(id, login, cancellationToken).ConfigureAwait(false);
            await SaveIdAsync(id, cancellationToken).ConfigureAwait(false);

            // Raising these flags makes the next RefreshAsync fetch the user info again and mark
            // the first active-credits event after login with Notify.
            _ = Interlocked.Exchange(ref _notifyActiveCredits, 1);
            _ = Interlocked.Exchange(ref _updateInfo, 1);

            OnAuthorizationChanged(new AuthorizationChangedEventArgs { Authorized = true });
            OnUserInfoChanged(new UserInfoChangedEventArgs { Email = email });
        }

        public async Task LogOutAsync(CancellationToken cancellationToken) {
            // The worker is stopped before the identity is wiped and an empty IdData is saved; if
            // that IdData carries no Vid, the next LoadIdAsync requests a new one.
            _worker.Stop();
            await SaveIdAsync(new IdData(), cancellationToken).ConfigureAwait(false);

            // Re-arms the one-time streaming notification both in storage and in memory, and makes
            // the next refresh reload the streaming status.
            _storage.NotifyStreaming = true;

            _ = Interlocked.Exchange(ref _notifyStreaming, 1);
            _ = Interlocked.Exchange(ref _updateStreamingStatus, 1);

            // These events reset every listener to the logged-out view; the disabled status event
            // also clears _streamingStatus and raises an inactive streaming state.
            OnAuthorizationChanged(new AuthorizationChangedEventArgs { Authorized = false });
            OnUserInfoChanged(new UserInfoChangedEventArgs { Email = string.Empty });
            OnCreditsChanged(new CreditsChangedEventArgs {
                Total = decimal.Zero, Today = decimal.Zero,
                TodayGathering = 0, TodayStreaming = 0,
                Notify = false
            });
            OnStreamingStatusChanged(new StreamingStatusChangedEventArgs { Enabled = false });
        }

        public async Task PingAsync(CancellationToken cancellationToken) {
            // Defaults to not eligible, so the finally block reports no permission whenever the
            // ping fails.
            var args = new StreamingPermissionChangedEventArgs {
                Eligible = false,
                Notify = false
            };

            // Loaded outside the try, so a failure here raises no permission event and leaves the
            // worker as it was.
            var id = await LoadIdAsync(cancellationToken).ConfigureAwait(false);

            try {
                var permission = await _client.PingAsync(id, cancellationToken).ConfigureAwait(false);
                _worker.Start(id.Vid);

                args.Eligible = permission.Eligible;
                // Exchange clears the flag atomically, so only one eligible ping notifies: a ping
                // that finds the flag at 1 gets Notify true and stores false, and the next ping
                // reads 0 and gets false.
                args.Notify = permission.Eligible && Interlocked.Exchange(ref _notifyStreaming, 0) == 1;

                if(args.Notify) {
                    _storage.NotifyStreaming = false;
                }
            } 
            catch(BranerexOverusedException) {
                _worker.Stop();

                throw;
            }
            catch(BranerexUnusableException) {
                _worker.Stop();

                throw;
            }
            catch(Exception) {
                // Any other failure from the ping still starts the worker with the loaded Vid
                // before rethrowing.
                _worker.Start(id.Vid);

                throw;
            }
            finally {
                // Runs on success and failure, and through OnStreamingPermissionChanged also
                // stores the permission flag that LoadStreamingStateAsync checks.
                OnStreamingPermissionChanged(args);
            }
        }

        public async Task RefreshAsync(CancellationToken cancellationToken) {
            var id = await LoadIdAsync(cancellationToken).ConfigureAwait(false);

            // Order matters: LoadStreamingAsync relies on the permission and status flags, and
            // each step awaits the previous one, so a failure skips the later loads for this
            // refresh.
            await LoadInfoAsync(id, cancellationToken).ConfigureAwait(false);
            await LoadCreditsAsync(id, cancellationToken).ConfigureAwait(false);
            await LoadStreamingAsync(id, cancellationToken).ConfigureAwait(false);
        }

        public async Task SaveStreamingStatusAsync(bool enabled, CancellationToken cancellationToken) {
            var id = await LoadIdAsync(cancellationToken).ConfigureAwait(false);
            var status = new StatusData { Enabled = enabled };

            await _client.ReportStreamingStatusAsync(id, status, cancellationToken).ConfigureAwait(false);
            // Raised only after the client call returns; it sets _streamingStatus directly,
            // without touching the _updateStreamingStatus flag.
            OnStreamingStatusChanged(new StreamingStatusChangedEventArgs { Enabled = enabled });
        }

        public async Task SignUpAsync(string email, string password, string coupon, CancellationToken cancellationToken) {
            var id = await LoadIdAsync(cancellationToken).ConfigureAwait(false);
            var signup = new SignupData { Email = email, Password = password, Coupon = coupon };

            // Unlike LogInAsync, sign-up does not raise the info or credit-notify flags.
            id = await _client.SignUpAsync(id, signup, cancellationToken).ConfigureAwait(false);
            await SaveIdAsync(id, cancellationToken).ConfigureAwait(false);

            OnAuthorizationChanged(new AuthorizationChangedEventArgs { Authorized = true });
            OnUserInfoChanged(new UserInfoChangedEventArgs { Email = email });
        }

        /// <summary>
        /// Serializes identity reads and writes, so two concurrent callers cannot both see an empty
        /// Vid and request two identities.
        /// </summary>
        private readonly SemaphoreSlim _mutex = new SemaphoreSlim(1);

        private async Task<IdData> LoadIdAsync(CancellationToken cancellationToken) {
            await _mutex.WaitAsync(cancellationToken);
            try {
                return await UnsafeLoadIdAsync(cancellationToken).ConfigureAwait(false);
            } finally {
                _ = _mutex.Release();
            }
        }

        private async Task SaveIdAsync(IdData id, CancellationToken cancellationToken) {
            await _mutex.WaitAsync(cancellationToken);
            try {
                _storage.Id = id;
            } finally {
                _ = _mutex.Release();
            }
        }

        /// <summary>
        /// Expects the caller to hold _mutex. Only a null or empty Vid triggers a request, and the
        /// new identity is persisted before it is returned.
        /// </summary>
        private async Task<IdData> UnsafeLoadIdAsync(CancellationToken cancellationToken) {
            var id = _storage.Id;

            if(string.IsNullOrEmpty(id.Vid)) {
                id = await _client.RequestVidAsync(cancellationToken).ConfigureAwait(false);
                _storage.Id = id;
            }

            return id;
        }

        private async Task LoadInfoAsync(IdData id, CancellationToken cancellationToken) {
            // Skipped with no token or when the info is already loaded; the flag is cleared only
            // after a successful request, so a failed call is retried on the next refresh.
            if(!string.IsNullOrEmpty(id.Token) && _updateInfo != 0) {
                var user = await _client.RequestInfoAsync(id, cancellationToken).ConfigureAwait(false);

                _ = Interlocked.Exchange(ref _updateInfo, 0);
                OnUserInfoChanged(new UserInfoChangedEventArgs { Email = user.Email });
            }
        }

        private async Task LoadCreditsAsync(IdData id, CancellationToken cancellationToken) {
            // Without a token the passive endpoints are used, and their credits event never asks
            // for a notification.
            if(string.IsNullOrEmpty(id.Token)) {
                await LoadPassiveCreditsAsync(id, cancellationToken).ConfigureAwait(false);
            } else {
                await LoadActiveCreditsAsync(id, cancellationToken).ConfigureAwait(false);
            }
        }
        private async Task LoadActiveCreditsAsync(IdData id, CancellationToken cancellationToken) {
            var now = DateTime.UtcNow;
            // Both range bounds are the same UTC instant, and traffic is requested before credits.
            var traffic = await _client.RequestActiveTrafficAsync(id, now, now, cancellationToken).ConfigureAwait(false);

            var data = await _client.RequestActiveCreditsAsync(id, cancellationToken).ConfigureAwait(false);
            // The notify flag is cleared only after both requests succeed, so a failure keeps the
            // notification for the next refresh.
            var notify = Interlocked.Exchange(ref _notifyActiveCredits, 0) == 1;

            OnCreditsChanged(new CreditsChangedEventArgs {
                Total = data.Total,
                Today = data.Today,
                TodayGathering = traffic.Gathering,
                TodayStreaming = traffic.Streaming,
                Notify = notify
            });
        }

        private async Task LoadPassiveCreditsAsync(IdData id, CancellationToken cancellationToken) {
            var now = DateTime.UtcNow;
            var traffic = await _client.RequestPassiveTrafficAsync(id, now, now, cancellationToken).ConfigureAwait(false);

            var data = await _client.RequestPassiveCreditsAsync(id, cancellationToken).ConfigureAwait(false);

            OnCreditsChanged(new CreditsChangedEventArgs {
                Total = data.Total,
                Today = data.Today,
                TodayGathering = traffic.Gathering,
                TodayStreaming = traffic.Streaming,
                Notify = false
            });
        }

        private async Task LoadStreamingAsync(IdData id, CancellationToken cancellationToken) {
            await LoadStreamingStatusAsync(id, cancellationToken).ConfigureAwait(false);
            await LoadStreamingStateAsync(id, cancellationToken).ConfigureAwait(false);
        }

        private async Task LoadStreamingStateAsync(IdData id, CancellationToken cancellationToken) {
            // Requested only while both permission and status are on; otherwise this step raises
            // no state event.
            if(_streamingPermission != 0 && _streamingStatus != 0) {
                var args = new StreamingStateChangedEventArgs { Active = false };
                try {
                    var state = await _client.RequestStreamingStateAsync(id, cancellationToken).ConfigureAwait(false);
                    args.Active = state.Active;
                } finally {
                    OnStreamingStateChanged(args);
                }
            }
        }

        private async Task LoadStreamingStatusAsync(IdData id, CancellationToken cancellationToken) {
            // Fetched only at start and after logout; the flag is cleared after a successful
            // request.
            if(_updateStreamingStatus != 0) {
                var status = await _client.RequestStreamingStatusAsync(id, cancellationToken).ConfigureAwait(false);

                _ = Interlocked.Exchange(ref _updateStreamingStatus, 0);
                OnStreamingStatusChanged(new StreamingStatusChangedEventArgs { Enabled = status.Enabled });
            }
        }

        private void OnAuthorizationChanged(AuthorizationChangedEventArgs e) {
            AuthorizationChanged?.Invoke(this, e);
        }

        private void OnCreditsChanged(CreditsChangedEventArgs e) {
            CreditsChanged?.Invoke(this, e);
        }

        private void OnStreamingPermissionChanged(StreamingPermissionChangedEventArgs e) {
            // The flag is stored before handlers run, and a loss of eligibility also reports
            // streaming as inactive.
            _ = Interlocked.Exchange(ref _streamingPermission, e.Eligible ? 1 : 0);
            StreamingPermissionChanged?.Invoke(this, e);

            if(!e.Eligible) {
                OnStreamingStateChanged(new StreamingStateChangedEventArgs { Active = false });
            }
        }

        private void OnStreamingStateChanged(StreamingStateChangedEventArgs e) {
            StreamingStateChanged?.Invoke(this, e);
        }

        private void OnStreamingStatusChanged(StreamingStatusChangedEventArgs e) {
            // Same pattern as permission: flag first, then handlers, then an inactive state when
            // disabled.
            _ = Interlocked.Exchange(ref _streamingStatus, e.Enabled ? 1 : 0);
            StreamingStatusChanged?.Invoke(this, e);

            if(!e.Enabled) {
                OnStreamingStateChanged(new StreamingStateChangedEventArgs { Active = false });
            }
        }

        private void OnUserInfoChanged(UserInfoChangedEventArgs e) {
            UserInfoChanged?.Invoke(this, e);
        }

        private readonly IClient _client;
        private readonly IStorage _storage;
        private readonly IWorker _worker;
        
        /// <summary>
        /// Flags hold 0 or 1 and are swapped with Interlocked; these two start at 1 so the first
        /// refresh with a token loads info and marks the credits event with Notify.
        /// </summary>
        private int _notifyActiveCredits = 1;
        private int _notifyStreaming;
        /// <summary>
        /// Mirror the last permission and status events; together they gate
        /// LoadStreamingStateAsync.
        /// </summary>
        private int _streamingPermission;
        private int _updateInfo = 1;
        private int _streamingStatus;
        private int _updateStreamingStatus = 1;

        public event EventHandler<AuthorizationChangedEventArgs> AuthorizationChanged;
        public event EventHandler<CreditsChangedEventArgs> CreditsChanged;
        public event EventHandler<StreamingPermissionChangedEventArgs> StreamingPermissionChanged;
        public event EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged;
        public event EventHandler<StreamingStatusChangedEventArgs> StreamingStatusChanged;
        public event EventHandler<UserInfoChangedEventArgs> UserInfoChanged;
    }
}

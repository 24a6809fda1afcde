/*
 * Turns terms, sign-in, error, feature-flag and user-info messages from the publishers into
 * screen-selection events on the Caliburn event aggregator, and handles the ShowDevice, ShowTerms
 * and ShowOverlay events it receives there. It publishes ShowDevice itself once terms are accepted
 * and the settings report verified, so its own HandleAsync(ShowDevice) selects the device screen
 * and may then run the loading delay. The terms flags decide whether errors lead to an error
 * screen. A sign-out clears those flags and Loaded, and it bumps a counter so that a loading delay
 * started earlier cannot mark the dashboard loaded. Property fields are read and written under one
 * lock, and change notifications are raised after the lock is released.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Branerex.Configuration;
using Branerex.Common.Observers;
using Branerex.Core;
using Branerex.Core.Exceptions;
using Branerex.Core.FeatureFlags;
using Branerex.Core.Messages;
using Branerex.Events;
using Branerex.Events.UI;

namespace Branerex.ViewModels
{
    public class DashboardViewModel :
        PropertyChangedBase,
        IDisposable,
        ISubscriber<TermsMessage>,
        ISubscriber<TermsTextMessage>,
        ISubscriber<AuthMessage>,
        ISubscriber<ErrorMessage>,
        ISubscriber<FeaturesMessage>,
        ISubscriber<UserInfoMessage>,
        IHandle<ShowDevice>,
        IHandle<ShowTerms>,
        IHandle<ShowOverlay>
    {
        /// <summary>
        /// One lock shared by every property's backing field; Monitor locks are reentrant, so
        /// AnnounceKitUrl can read the other locked properties while holding it.
        /// </summary>
        private readonly object _guard = new();

        private readonly IEventAggregator _aggregator;
        private readonly IPresentationSettings _settings;
        private readonly IFeatureRepository _featuresRepository;
        private readonly IUriEnricher _uriEnricher;
        private readonly IPublisher<TermsMessage> _terms;
        private readonly IPublisher<TermsTextMessage> _termsText;
        private readonly IPublisher<AuthMessage> _auth;
        private readonly IPublisher<ErrorMessage> _error;
        private readonly IPublisher<FeaturesMessage> _features;
        private readonly IPublisher<UserInfoMessage> _userInfo;
        /// <summary>
        /// Plain fields, not read under the lock; set by terms messages, cleared on sign-out and
        /// read by Receive(ErrorMessage).
        /// </summary>
        private bool _termsAccepted;
        private bool _termsLoaded;
        private bool _loaded;
        /// <summary>
        /// Milliseconds, read from the feature repository at construction and again on each
        /// FeaturesMessage, then given to Task.Delay in SetLoadedState.
        /// </summary>
        private int _loadingDelay;
        /// <summary>
        /// Counts sign-outs; SetLoadedState takes a snapshot before its delay and gives up if the
        /// count has changed.
        /// </summary>
        private int _signOuts;


        private string _text = string.Empty;
        private string _announceKitUrl = string.Empty;
        private string _userId = string.Empty;

        private bool _disposed;

        public string Text
        {
            get
            {
                lock (_guard)
                {
                    return _text;
                }
            }
            set
            {
                lock (_guard)
                {
                    _text = value;
                }

                NotifyOfPropertyChange(() => Text);
            }
        }

        public string AnnounceKitUrl
        {
            get
            {
                lock (_guard)
                {
                    // Worked out again on every read from the base URL and the user id; it has no
                    // setter, so the BaseAnnounceKitUrl and UserId setters raise its change
                    // notification instead.
                    return _uriEnricher.EnrichUriWithHashedId(BaseAnnounceKitUrl, UserId);
                }
            }
        }

        private string BaseAnnounceKitUrl
        {
            get
            {
                lock (_guard)
                {
                    return _announceKitUrl;
                }
            }
            set
            {
                lock (_guard)
                {
                    _announceKitUrl = value;
                }

                NotifyOfPropertyChange(() => BaseAnnounceKitUrl);
                // AnnounceKitUrl is built from this value, so bindings to it must refresh too.
                NotifyOfPropertyChange(() => AnnounceKitUrl);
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

        private string UserId
        {
            get
            {
                lock (_guard)
                {
                    return _userId;
                }
            }
            set
            {
                lock (_guard)
                {
                    _userId = value;
                }

                NotifyOfPropertyChange(() => UserId);
                // The enriched URL includes the user id, so it goes stale when the id changes.
                NotifyOfPropertyChange(() => AnnounceKitUrl);
            }
        }

        /// <summary>
        /// Raises no change notification because only SetLoadedState reads it.
        /// </summary>
        private int LoadingDelay
        {
            get
            {
                lock (_guard)
                {
                    return _loadingDelay;
                }
            }
            set
            {
                lock (_guard)
                {
                    _loadingDelay = value;
                }
            }
        }

        public DashboardViewModel(IEventAggregator aggregator,
            IPresentationSettings settings,
            IFeatureRepository featuresRepository,
            IUriEnricher uriEnricher,
            IPublisher<TermsMessage> terms,
            IPublisher<TermsTextMessage> termsText,
            IPublisher<AuthMessage> auth,
            IPublisher<ErrorMessage> error,
            IPublisher<FeaturesMessage> features,
            IPublisher<UserInfoMessage> userInfo)
        {
            _aggregator = aggregator;
            // Registers for the aggregator's IHandle events; handlers run on whichever thread
            // publishes.
            _aggregator.SubscribeOnPublishedThread(this);
            _settings = settings;
            _featuresRepository = featuresRepository;
            _uriEnricher = uriEnricher;
            // Read now so that a ShowDevice arriving before any FeaturesMessage still has a delay
            // value.
            LoadingDelay = _featuresRepository.GetValue<int>(FeatureKey.LoadingDelay);
            _terms = terms;
            _terms.Subscribe(this);
            _termsText = termsText;
            _termsText.Subscribe(this);
            _auth = auth;
            _auth.Subscribe(this);
            _error = error;
            _error.Subscribe(this);
            _features = features;
            _features.Subscribe(this);
            _userInfo = userInfo;
            _userInfo.Subscribe(this);
        }

        /// <summary>
        /// Unsubscribes from the aggregator and all six publishers once; later calls do nothing,
        /// and with disposing false only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _aggregator.Unsubscribe(this);
                    _terms.Unsubscribe(this);
                    _termsText.Unsubscribe(this);
                    _auth.Unsubscribe(this);
                    _error.Unsubscribe(this);
                    _features.Unsubscribe(this);
                    _userInfo.Unsubscribe(this);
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
        /// Only acceptance triggers navigation: an unverified setting selects the welcome screen,
        /// otherwise ShowDevice goes through this class's own handler; a rejection just clears the
        /// flag.
        /// </summary>
        public async void Receive(TermsMessage message)
        {
            _termsAccepted = message.Accepted;
            if (_termsAccepted)
            {
                if (!_settings.Verified)
                {
                    await _aggregator.PublishOnCurrentThreadAsync(new SelectWelcome()).ConfigureAwait(false);
                }
                else
                {
                    await _aggregator.PublishOnCurrentThreadAsync(new ShowDevice()).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Text is stored before SelectTerms is published so the terms screen can show it; with
        /// empty text the window stays hidden and _termsLoaded stays false, so errors still lead to
        /// error screens.
        /// </summary>
        public async void Receive(TermsTextMessage message)
        {
            Text = message.Text;
            await _aggregator.PublishOnCurrentThreadAsync(new SelectTerms()).ConfigureAwait(false);
            if (!string.IsNullOrEmpty(Text))
            {
                _termsLoaded = true;
                await _aggregator.PublishOnCurrentThreadAsync(new ShowWindow()).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Authorized messages are ignored; a sign-out resets the terms and loading state and
        /// publishes UpdateLoading with false before choosing the expired or loading screen.
        /// </summary>
        public async void Receive(AuthMessage message)
        {
            if (!message.Authorized)
            {
                Text = string.Empty;
                _termsAccepted = false;
                _termsLoaded = false;
                // Makes any SetLoadedState still waiting see a different count, so it returns
                // without setting Loaded.
                _signOuts++;
                Loaded = false;

                await _aggregator.PublishOnCurrentThreadAsync(new UpdateLoading { Loaded = Loaded })
                    .ConfigureAwait(false);

                // An external sign-out shows the expired screen and asks for the window with
                // ShowWindow; otherwise only the loading screen is selected.
                if (message.External)
                {
                    await _aggregator.PublishOnCurrentThreadAsync(new SelectExpired()).ConfigureAwait(false);
                    await _aggregator.PublishOnCurrentThreadAsync(new ShowWindow()).ConfigureAwait(false);
                }
                else
                {
                    await _aggregator.PublishOnCurrentThreadAsync(new SelectLoading()).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Errors change the screen only while terms are neither accepted nor loaded; after terms
        /// text has arrived, for example, an error leaves the screen alone.
        /// </summary>
        public async void Receive(ErrorMessage message)
        {
            if (!_termsAccepted && !_termsLoaded)
            {
                // A RequestException selects the connection-error screen; any other error type
                // selects the default error screen.
                if (message.Error is RequestException)
                {
                    await _aggregator.PublishOnCurrentThreadAsync(new SelectConnectionError()).ConfigureAwait(false);
                }
                else
                {
                    await _aggregator.PublishOnCurrentThreadAsync(new SelectDefaultError()).ConfigureAwait(false);
                }
            }
        }

        public void Receive(FeaturesMessage message)
        {
            // The delay is read again on every features message, so a later ShowDevice uses the
            // newest value.
            LoadingDelay = _featuresRepository.GetValue<int>(FeatureKey.LoadingDelay);

            string url = _featuresRepository.GetValue<string>(FeatureKey.AnnounceKitUrl);

            // An empty URL keeps the previous one, and an unchanged URL is skipped so no needless
            // change notifications are raised.
            if (!string.IsNullOrEmpty(url) && url != BaseAnnounceKitUrl)
            {
                BaseAnnounceKitUrl = url;
            }
        }

        public void Receive(UserInfoMessage message)
        {
            UserId = message.Id;
        }

        /// <summary>
        /// SelectDevice is published every time; the loading delay runs only while Loaded is false,
        /// which is at start and after each sign-out.
        /// </summary>
        public async Task HandleAsync(ShowDevice message, CancellationToken cancellationToken)
        {
            await _aggregator.PublishOnCurrentThreadAsync(new SelectDevice()).ConfigureAwait(false);

            if (!Loaded)
            {
                await SetLoadedState(cancellationToken);
            }
        }

        private async Task SetLoadedState(CancellationToken cancellationToken)
        {
            // If the token is cancelled, this throws before Loaded is set, so no UpdateLoading is
            // sent. A delay of 0 continues at once, and -1 waits indefinitely. A sign-out during
            // the delay leaves Loaded as the sign-out set it.
            var signOuts = _signOuts;
            await Task.Delay(TimeSpan.FromMilliseconds(LoadingDelay), cancellationToken);
            // Example: the snapshot is 2, a sign-out during the wait makes _signOuts 3, the values
            // differ and the method returns.
            if (signOuts != _signOuts)
            {
                return;
            }

            Loaded = true;

            // MainViewModel handles UpdateLoading and copies the flag into its own Loaded
            // property.
            await _aggregator.PublishOnCurrentThreadAsync(new UpdateLoading { Loaded = Loaded })
                .ConfigureAwait(false);
        }

        public async Task HandleAsync(ShowTerms message, CancellationToken cancellationToken)
        {
            // Each of these two handlers forwards the event straight on as a screen selection or
            // overlay display, with no state check.
            await _aggregator.PublishOnCurrentThreadAsync(new SelectTerms()).ConfigureAwait(false);
        }

        public async Task HandleAsync(ShowOverlay message, CancellationToken cancellationToken)
        {
            await _aggregator.PublishOnCurrentThreadAsync(new DisplayOverlay()).ConfigureAwait(false);
        }
    }
}

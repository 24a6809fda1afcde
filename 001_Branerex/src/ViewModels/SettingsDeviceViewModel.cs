/*
 * Backs the device settings view with three toggles: data gathering, launch at startup and dark
 * mode, each reported to analytics. Gathering is changed by asking the service and then mirroring
 * the WorkerMessage that comes back, while launch and theme are applied locally at once to the
 * launcher and the theme manager. The constructor reads the launcher's current state and the
 * current theme, and FeaturesMessage decides whether dark mode can be chosen. A one-shot flag
 * makes sure the first gathering status is reported even when it does not differ from the default.
 */
using System;
using System.Threading;
using Caliburn.Micro;
using Branerex.Common.Analytics;
using Branerex.Common.Launchers;
using Branerex.Common.Loggers;
using Branerex.Core;
using Branerex.Common.Observers;
using Branerex.Core.FeatureFlags;
using Branerex.Core.Messages;
using Branerex.Enums;
using Branerex.Utilities.Theme;

namespace Branerex.ViewModels
{
    public class SettingsDeviceViewModel :
        PropertyChangedBase,
        IDisposable,
        ISubscriber<WorkerMessage>,
        ISubscriber<FeaturesMessage>
    {
        private readonly object _guard = new();

        private readonly ILauncher _launcher;
        private readonly IService _service;
        private readonly IAnalytic _analytics;
        private readonly ILogger _logger;
        private readonly IThemeManager _themeManager;
        private readonly IFeatureRepository _featureRepository;
        private readonly IPublisher<WorkerMessage> _worker;
        private readonly IPublisher<FeaturesMessage> _features;
        /// <summary>
        /// Starts true; the first WorkerMessage decides whether that start counts as a change.
        /// </summary>
        private bool _gatheringAllowed = true;
        private bool _launchEnabled = true;
        private bool _disposed;

        /// <summary>
        /// Consumed by the WasInitialGatheringStatusReported getter; it goes from false to true and
        /// never back.
        /// </summary>
        private bool _wasReported;

        private bool _darkMode;
        /// <summary>
        /// False until a FeaturesMessage arrives, since the constructor does not read the flag.
        /// </summary>
        private bool _darkModeEnabled;

        public bool GatheringAllowed
        {
            get
            {
                lock (_guard)
                {
                    return _gatheringAllowed;
                }
            }
            set
            {
                lock (_guard)
                {
                    _gatheringAllowed = value;
                }

                NotifyOfPropertyChange(() => GatheringAllowed);
            }
        }

        public bool LaunchEnabled
        {
            get
            {
                lock (_guard)
                {
                    return _launchEnabled;
                }
            }
            set
            {
                lock (_guard)
                {
                    _launchEnabled = value;
                }

                NotifyOfPropertyChange(() => LaunchEnabled);
            }
        }

        public bool DarkMode
        {
            get
            {
                lock(_guard)
                {
                    return _darkMode;
                }
            }
            set
            {
                lock (_guard)
                {
                    _darkMode = value;
                }

                NotifyOfPropertyChange(() => DarkMode);
            }
        }

        public bool DarkModeEnabled
        {
            get
            {
                lock (_guard)
                {
                    return _darkModeEnabled;
                }
            }
            set
            {
                lock (_guard)
                {
                    _darkModeEnabled = value;
                }

                NotifyOfPropertyChange(() => DarkModeEnabled);
            }
        }

        public SettingsDeviceViewModel(ILauncher launcher,
            IService service,
            IAnalytic analytics,
            ILogger logger,
            IThemeManager themeManager,
            IFeatureRepository featureRepository,
            IPublisher<WorkerMessage> worker,
            IPublisher<FeaturesMessage> features)
        {
            _launcher = launcher;
            _service = service;
            _analytics = analytics;
            _logger = logger;
            _themeManager = themeManager;
            _featureRepository = featureRepository;
            _worker = worker;
            _worker.Subscribe(this);
            _features = features;
            _features.Subscribe(this);

            // InitiateLauncher swallows failures, so a launcher that throws leaves LaunchEnabled
            // at its initial true and sends no report.
            InitiateLauncher();
            
            DarkMode = _themeManager.CurrentTheme == ThemeType.Dark;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _worker.Unsubscribe(this);
                    _features.Unsubscribe(this);
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public async void Receive(WorkerMessage message)
        {
            // Compared before the overwrite; for example, a stored true and a message with false
            // gives a change to report.
            bool report = GatheringAllowed != message.Allowed;
            
            GatheringAllowed = message.Allowed;

            // The first message is reported even without a change. The first-report flag is read
            // first, so a change-triggered first report uses it up too.
            if (!WasInitialGatheringStatusReported || report)
            {
                await _analytics.ReportEvent(ReportAction.ToggleGathering.ToString(), new { Allowed = GatheringAllowed }).ConfigureAwait(false);
            }
        }

        public void Receive(FeaturesMessage message)
        {
            // Reads the dark-mode flag again on every features message, so it can turn off as well
            // as on.
            DarkModeEnabled = _featureRepository.IsEnabled(FeatureKey.DarkMode);
        }

        /// <summary>
        /// Reading this has a side effect: the first read returns false and sets the flag, and
        /// every later read returns true, so any extra read would use up the one-time report.
        /// </summary>
        private bool WasInitialGatheringStatusReported
        {
            get
            {
                lock(_guard)
                {
                    var wasReported = _wasReported;
                    _wasReported = true;
                    return wasReported;
                }
            }
        }

        public async void ToggleGathering(CancellationToken cancellationToken)
        {
            try
            {
                // Asks for the opposite of the current value without changing GatheringAllowed;
                // the WorkerMessage that follows updates it and triggers the report.
                await _service.SetWorkerStatusAsync(!GatheringAllowed, cancellationToken).ConfigureAwait(false);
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

        /// <summary>
        /// The launcher is set first, so if its setter throws, LaunchEnabled stays unchanged and
        /// the exception is swallowed; a failure while reporting leaves both already flipped.
        /// </summary>
        public void ToggleLaunch()
        {
            try
            {
                _launcher.Enabled = !LaunchEnabled;
                LaunchEnabled = !LaunchEnabled;
                ReportLaunch(LaunchEnabled);
            }
            catch (Exception)
            {
            }
        }

        public async void ToggleTheme()
        {
            // The flag flips first, and the theme applied and reported is derived from the new
            // value.
            DarkMode = !DarkMode;

            var theme = DarkMode ? ThemeType.Dark : ThemeType.Light;

            _themeManager.CurrentTheme = theme;

            await _analytics.ReportEvent(ReportAction.ToggleTheme.ToString(), new { Theme = theme }).ConfigureAwait(false);
        }

        private void InitiateLauncher()
        {
            try
            {
                LaunchEnabled = _launcher.Enabled;
                ReportLaunch(LaunchEnabled);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The report is not awaited, so callers return before it finishes and its result is not
        /// observed here.
        /// </summary>
        private void ReportLaunch(bool value)
        {
            _analytics.ReportEvent(ReportAction.ToggleLaunch.ToString(), new { Allowed = value }).ConfigureAwait(false);
        }
    }
}

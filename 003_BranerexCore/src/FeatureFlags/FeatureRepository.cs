/*
 * Keeps GrowthBook feature flags for the app, seeded at startup from values cached in
 * IFeatureSettings so lookups work before any network call. A SteadyTimer calls
 * FetchFeaturesAsync, which downloads the feature JSON through UpdateAsync. On success it swaps
 * the features into the GrowthBook instance, reinitializes the logger if its settings changed,
 * writes every flag back to the settings cache and notifies subscribers. Each tick then publishes
 * again and may change the timer's own period from the fetched update-interval flag. IsEnabled and
 * GetValue read the current flags at any time.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using GrowthBook;
using Branerex.Common.Loggers;
using Branerex.Common.Observers;
using Branerex.Common.Serializers;
using Branerex.Common.Timers;
using Branerex.Common.WebView2;
using Branerex.Core.Configuration;
using Branerex.Core.Messages;
using Branerex.Core.Providers;
using Branerex.Proxies;
using Newtonsoft.Json.Linq;

namespace Branerex.Core.FeatureFlags
{
    public class FeatureRepository : IFeatureRepository, IPublisher<FeaturesMessage>, IDisposable
    {
        /// <summary>
        /// Messages carry no data; subscribers re-read the flags they need through IsEnabled or
        /// GetValue.
        /// </summary>
        private readonly Publisher<FeaturesMessage> _features = new Publisher<FeaturesMessage>();

        private readonly SteadyTimer _featuresTimer;
        private readonly HttpClient _client;
        private readonly IJsonSerializer _serializer;
        private readonly IProxy _proxy;
        private readonly ILogger _logger;
        private readonly IFeatureSettings _settings;

        /// <summary>
        /// Read once per instance from the "FeaturesUri" app setting, with the built-in default
        /// used when that key is absent.
        /// </summary>
        private readonly string _url = System.Configuration.ConfigurationManager.AppSettings["FeaturesUri"] ?? "https://features.example/api/features/<CLIENT_KEY>";

        /// <summary>
        /// Created in Initiate; every flag read goes through it, and UpdateAsync replaces its
        /// Features after each successful fetch.
        /// </summary>
        private GrowthBook.GrowthBook _gb;

        private bool _disposed;

        /// <summary>
        /// Starts at 30 seconds and is changed only by UpdateFeaturesTimer after each fetch.
        /// </summary>
        private TimeSpan _featuresInterval = TimeSpan.FromSeconds(30);

        public FeatureRepository(HttpClient client, IJsonSerializer serializer, IProxy proxy, ILogger logger, IFeatureSettings settings)
        {
            _client = client;
            // This changes the caller's HttpClient, and .NET throws InvalidOperationException if
            // that client has already sent a request.
            _client.Timeout = TimeSpan.FromMinutes(1);
            _serializer = serializer;
            _proxy = proxy;
            _logger = logger;
            _settings = settings;

            _featuresTimer = new SteadyTimer(_featuresInterval, FetchFeaturesAsync);

            // Must run after _settings and _proxy are assigned, because seeding the cache and the
            // attributes reads both.
            Initiate();
        }

        private void Initiate()
        {
            // Seeding from the cache means flag reads return the last saved values even when no
            // fetch has succeeded yet.
            Context context = new Context
            {
                Enabled = true,
                Features = GetFeaturesFromCache()
            };

            _gb = new GrowthBook.GrowthBook(context);

            _gb.Attributes = new JObject
            {
                { "deviceId", _proxy.Id },
                { "os", "windows" },
                { "app", "branerex" }
            };

            // Started only after _gb exists, so the first tick's FetchFeaturesAsync finds it set.
            _featuresTimer.Start();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the timer is released; _disposed makes any later call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _featuresTimer.Dispose();
                }

                _disposed = true;
            }
        }

        public void Subscribe(ISubscriber<FeaturesMessage> subscriber)
        {
            _features.Subscribe(subscriber);
        }

        public void Unsubscribe(ISubscriber<FeaturesMessage> subscriber)
        {
            _features.Unsubscribe(subscriber);
        }

        /// <summary>
        /// A non-success status is dropped without logging, and a null Features list keeps the old
        /// flags. Cancellation is swallowed silently, HttpRequestException is logged at debug
        /// level, and any other error is also logged as a warning, so this method does not throw.
        /// </summary>
        public async Task UpdateAsync(CancellationToken cancellationToken)
        {
            try
            {
                HttpResponseMessage response = await _client.GetAsync(_url, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    IDictionary<string, Feature> features = _serializer.Deserialize<FeaturesResult>(json)?.Features;

                    if (features != null)
                    {
                        // Order matters: both later calls read through GetValue, so the new flags
                        // must be in place first. RestartLogger must also run before SaveFeatures,
                        // because it compares the new values with the still-unsaved settings;
                        // after saving, they would always match and the logger would never be
                        // reinitialized.
                        _gb.Features = features;
                        RestartLogger();

                        SaveFeatures();
                    }

                    _logger.Debug($"[{DateTime.Now.ToLongTimeString()}] Features updated!");
                }
            }
            catch (TaskCanceledException)
            {
                // Do nothing
            }
            catch (HttpRequestException e)
            {
                _logger.Debug($"Error in updating features! {e.Message}");
            }
            catch (Exception e)
            {
                _logger.Debug($"Error in updating features! {e.Message}");
                _logger.Warning(e);
            }
        }

        private void RestartLogger()
        {
            string dsn = GetValue<string>(FeatureKey.SentryDsn);
            float rate = GetValue<float>(FeatureKey.SentrySampleRate);

            // Reinitializes when the DSN text differs or the rate moves by more than 0.001: 0.25
            // to 0.2505 keeps the logger, while 0.25 to 0.3 restarts it.
            if (_settings.SentryDsnFeature != dsn || Math.Abs(_settings.SentrySampleRateFeature - rate) > 0.001f)
            {
                _logger.Initialize(dsn, rate);
            }
        }

        public bool IsEnabled(string key)
        {
            return _gb.IsOn(key);
        }

        public T GetValue<T>(string key)
        {
            // A missing key, or a value GrowthBook cannot produce, yields default(T): 0 for int,
            // null for string, false for bool.
            return _gb.GetFeatureValue(key, default(T));
        }

        /// <summary>
        /// UpdateAsync catches its own errors, so the publish and the interval check run after
        /// every tick. A successful fetch therefore publishes twice, once from SaveFeatures and
        /// once here.
        /// </summary>
        private async Task FetchFeaturesAsync(CancellationToken cancellationToken)
        {
            await UpdateAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            _features.Publish(new FeaturesMessage());

            UpdateFeaturesTimer(GetValue<int>(FeatureKey.FeatureUpdateInterval));
        }

        private void UpdateFeaturesTimer(int seconds)
        {
            // Compares the fractional current period with the whole-second flag: at 30 seconds, a
            // flag of 30 does nothing, while 60 reschedules the timer to one minute.
            if (Math.Abs(_featuresInterval.TotalSeconds - seconds) < 0.1f)
            {
                return;
            }

            _featuresInterval = TimeSpan.FromSeconds(seconds);
            _featuresTimer.TimeInterval = _featuresInterval;
        }

        /// <summary>
        /// Coupons and links are cached as JSON strings; null deserialization falls back to an
        /// empty dictionary. They are wrapped as JToken so GrowthBook can hand them back as
        /// objects. Enums are stored as int to match the GetValue&lt;int&gt; reads in SaveFeatures.
        /// </summary>
        private Dictionary<string, Feature> GetFeaturesFromCache()
        {
            Dictionary<string, string> coupons = _serializer.Deserialize<Dictionary<string, string>>(_settings.CouponDescriptionsFeature) ?? new Dictionary<string, string>();
            Dictionary<string, string> links = _serializer.Deserialize<Dictionary<string, string>>(_settings.ExternalLinksFeature) ?? new Dictionary<string, string>();

            return new Dictionary<string, Feature>
            {
                { FeatureKey.DarkMode, new Feature { DefaultValue = _settings.DarkModeFeature } },
                { FeatureKey.FeatureUpdateInterval, new Feature { DefaultValue = _settings.FeatureUpdateIntervalFeature } },
                { FeatureKey.ProxyMode, new Feature { DefaultValue = (int)_settings.ProxyModeFeature } },
                { FeatureKey.JtBannerText, new Feature { DefaultValue = _settings.JtBannerTextFeature } },
                { FeatureKey.BalanceTimerIntervalMin, new Feature { DefaultValue = _settings.BalanceTimerIntervalMinFeature } },
                { FeatureKey.BalanceTimerIntervalMax, new Feature { DefaultValue = _settings.BalanceTimerIntervalMaxFeature } },
                { FeatureKey.SentryDsn, new Feature { DefaultValue = _settings.SentryDsnFeature } },
                { FeatureKey.SentrySampleRate, new Feature { DefaultValue = _settings.SentrySampleRateFeature } },
                { FeatureKey.CouponDescriptions, new Feature { DefaultValue = JToken.FromObject(coupons) } },
                { FeatureKey.WebViewMode, new Feature { DefaultValue = (int)_settings.WebViewModeFeature } },
                { FeatureKey.ExternalLinks, new Feature { DefaultValue = JToken.FromObject(links) } },
                { FeatureKey.AnnounceKit, new Feature { DefaultValue = _settings.AnnounceKitFeature } },
                { FeatureKey.AnnounceKitUrl, new Feature { DefaultValue = _settings.AnnounceKitLinkFeature } },
                { FeatureKey.LoadingDelay, new Feature { DefaultValue = _settings.LoadingDelayFeature } }
            };
        }

        /// <summary>
        /// Writes back every key that GetFeaturesFromCache seeds, so the next start begins from the
        /// latest fetched flags. The two dictionaries are serialized to JSON strings again, and
        /// enums are cast back from int.
        /// </summary>
        private void SaveFeatures()
        {
            // Dark mode is read with IsEnabled, so it follows GrowthBook's truthiness rules rather
            // than a strict bool conversion.
            _settings.DarkModeFeature = IsEnabled(FeatureKey.DarkMode);
            _settings.FeatureUpdateIntervalFeature = GetValue<int>(FeatureKey.FeatureUpdateInterval);
            _settings.ProxyModeFeature = (ProxyMode)GetValue<int>(FeatureKey.ProxyMode);
            _settings.JtBannerTextFeature = GetValue<string>(FeatureKey.JtBannerText);
            _settings.BalanceTimerIntervalMinFeature = GetValue<int>(FeatureKey.BalanceTimerIntervalMin);
            _settings.BalanceTimerIntervalMaxFeature = GetValue<int>(FeatureKey.BalanceTimerIntervalMax);
            _settings.SentryDsnFeature = GetValue<string>(FeatureKey.SentryDsn);
            _settings.SentrySampleRateFeature = GetValue<float>(FeatureKey.SentrySampleRate);
            var coupons = GetValue<Dictionary<string, string>>(FeatureKey.CouponDescriptions);
            _settings.CouponDescriptionsFeature = _serializer.Serialize(coupons);
            _settings.WebViewModeFeature = (WebViewMode)GetValue<int>(FeatureKey.WebViewMode);
            var links = GetValue<Dictionary<string, string>>(FeatureKey.ExternalLinks);
            _settings.ExternalLinksFeature = _serializer.Serialize(links);
            _settings.AnnounceKitFeature = GetValue<bool>(FeatureKey.AnnounceKit);
            _settings.AnnounceKitLinkFeature = GetValue<string>(FeatureKey.AnnounceKitUrl);
            _settings.LoadingDelayFeature = GetValue<int>(FeatureKey.LoadingDelay);

            _features.Publish(new FeaturesMessage());
        }
    }
}

/*
 * Tracks which wallet the signed-in account earns into and the Sydevik banner text, and asks the
 * UI to show a wallet through the event aggregator. The constructor subscribes to three publishers
 * for sign-in, user info and feature changes, and Dispose(true) removes each of those
 * subscriptions. A sign-in always publishes a Branerex DisplayWallet, while user info publishes
 * one only when the mapped wallet is known and differs from the stored one. The properties share
 * one lock object, and each setter raises its change notice after the lock is released.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Caliburn.Micro;
using Branerex.Common.Observers;
using Branerex.Configuration;
using Branerex.Core;
using Branerex.Core.FeatureFlags;
using Branerex.Core.Messages;
using Branerex.Enums;
using Branerex.Events;
using Branerex.Events.UI;
using Branerex.Utilities.ExternalLinks;

namespace Branerex.ViewModels
{
    public class AccountWalletsViewModel : PropertyChangedBase, IDisposable, ISubscriber<AuthMessage>, ISubscriber<UserInfoMessage>, ISubscriber<FeaturesMessage>
    {
        private readonly IEventAggregator _aggregator;
        private readonly IUriEnricher _uriEnricher;
        private readonly IPresentationSettings _settings;
        private readonly IFeatureRepository _featureRepository;
        private readonly IExternalLinkManager _externalLinkManager;
        private readonly IPublisher<AuthMessage> _auth;
        private readonly IPublisher<UserInfoMessage> _userInfo;
        private readonly IPublisher<FeaturesMessage> _features;
        private readonly object _guard = new object();
        private bool _disposed;
        private string _sydevikBannerText = string.Empty;
        private WalletStatus _wallet;

        public AccountWalletsViewModel(IEventAggregator aggregator, IFeatureRepository featureRepository, IPresentationSettings settings, IUriEnricher uriEnricher, IExternalLinkManager externalLinkManager, IPublisher<AuthMessage> auth, IPublisher<UserInfoMessage> userInfo, IPublisher<FeaturesMessage> features)
        {
            _aggregator = aggregator;
            _uriEnricher = uriEnricher;
            _settings = settings;
            _featureRepository = featureRepository;
            _externalLinkManager = externalLinkManager;
            _auth = auth;
            _auth.Subscribe(this);
            _userInfo = userInfo;
            _userInfo.Subscribe(this);
            _features = features;
            _features.Subscribe(this);
            // Reads the banner text once at construction so it is filled before any
            // FeaturesMessage arrives; Receive(FeaturesMessage) repeats the same read on later
            // changes.
            SydevikBannerText = _featureRepository.GetValue<string>(FeatureKey.JtBannerText);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops, so each publisher sees only one
            // Unsubscribe for this instance.
            if (!_disposed)
            {
                if (disposing)
                {
                    _auth.Unsubscribe(this);
                    _userInfo.Unsubscribe(this);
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

        /// <summary>
        /// Built on each read, so the enricher adds the token every time the property is read
        /// instead of caching a result.
        /// </summary>
        public string DashboardUrl => _uriEnricher.EnrichUriWithToken(_externalLinkManager.GetLink(ExternalLinkSlug.Dashboard));

        public WalletStatus Wallet
        {
            get
            {
                lock (_guard)
                    return _wallet;
            }
            set
            {
                lock (_guard)
                    _wallet = value;
                NotifyOfPropertyChange(() => Wallet);
            }
        }

        public bool SydevikPromoOpened
        {
            get
            {
                // The value lives in the settings object, not in a field here; the lock only
                // serializes access that goes through this view model.
                lock (_guard)
                    return _settings.SydevikPromoOpened;
            }
            set
            {
                lock (_guard)
                    _settings.SydevikPromoOpened = value;
                NotifyOfPropertyChange(() => SydevikPromoOpened);
            }
        }

        public string SydevikBannerText
        {
            get
            {
                lock (_guard)
                    return _sydevikBannerText;
            }
            set
            {
                lock (_guard)
                    _sydevikBannerText = value;
                NotifyOfPropertyChange(() => SydevikBannerText);
            }
        }

        /// <summary>
        /// Every sign-in requests the Branerex wallet. Sign-out publishes nothing.
        /// </summary>
        public async void Receive(AuthMessage message)
        {
            if (message.Authorized)
                await _aggregator.PublishOnCurrentThreadAsync(new DisplayWallet { Type = Branerex.Enums.WalletType.Branerex })
                                 .ConfigureAwait(false);
        }

        public async void Receive(UserInfoMessage message)
        {
            // Earning null maps to Unknown, true to Branerex, and false to Sydevik.
            WalletStatus wallet = (message.Earning == null) ? WalletStatus.Unknown : (message.Earning.Value) ? WalletStatus.Branerex : WalletStatus.Sydevik;
            // The check must run before Wallet is assigned below, because it compares against the
            // old value. Example: stored Branerex, Earning false maps to Sydevik, the two differ
            // and Earning is set, so a Sydevik DisplayWallet is published and then Wallet becomes
            // Sydevik. Unknown never reaches the publish, so the other branch only stands for
            // Branerex.
            if (ShouldSelectWallet(message, wallet))
                await _aggregator.PublishOnCurrentThreadAsync(new DisplayWallet { Type = (wallet == WalletStatus.Sydevik) ? Branerex.Enums.WalletType.Sydevik : Branerex.Enums.WalletType.Branerex })
                                 .ConfigureAwait(false);
            Wallet = wallet;
        }

        public void Receive(FeaturesMessage message)
        {
            // Re-reads the repository instead of using the message, so the text matches the
            // repository's current value.
            SydevikBannerText = _featureRepository.GetValue<string>(FeatureKey.JtBannerText);
        }

        /// <summary>
        /// Publishes only on a change to a known wallet. Unknown to Sydevik gives true, Sydevik to
        /// Sydevik gives false, and Branerex to Unknown gives false.
        /// </summary>
        private bool ShouldSelectWallet(UserInfoMessage message, WalletStatus wallet)
        {
            if (Wallet != wallet)
                return message.Earning != null;
            return false;
        }

        public string EnrichUrl(string baseUrl)
        {
            // Same token enrichment as DashboardUrl, for any base address the caller supplies.
            return _uriEnricher.EnrichUriWithToken(baseUrl);
        }
    }
}

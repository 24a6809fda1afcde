/*
 * Resolves link slugs to addresses, starting from a built-in table and replacing it with the table
 * held in the feature repository each time a FeaturesMessage arrives. The constructor subscribes
 * to the features publisher, and the instance keeps receiving updates until Dispose unsubscribes
 * it. Receive and GetLink take the same lock, so a lookup never overlaps a table swap. An unknown
 * slug yields an empty string, so callers get a harmless value instead of an exception.
 */
using System;
using System.Collections.Generic;
using Branerex.Common.Observers;
using Branerex.Core.FeatureFlags;
using Branerex.Core.Messages;

namespace Branerex.Utilities.ExternalLinks
{
    public class ExternalLinkManager : IExternalLinkManager, IDisposable, ISubscriber<FeaturesMessage>
    {
        private readonly IFeatureRepository _featureRepository;
        private readonly IPublisher<FeaturesMessage> _features;

        /// <summary>
        /// Serialises the table swap in Receive against the read in GetLink.
        /// </summary>
        private readonly object _guard = new();

        // Finalizer flag
        private bool _disposed;

        // External links placeholder
        private Dictionary<string, string> _externalLinks = new()
        {
            {"support", "https://help.vendor.example/"},
            {"referral_questions", "https://help.vendor.example/sections/referral-questions"},
            {"add_device", "https://help.vendor.example/articles/add-a-device"},
            {"privacy_policy", "https://www.vendor.example/privacy-policy/"},
            {"terms_of_use", "https://www.vendor.example/terms-of-use/"},
            {"open_source_licenses", "https://www.vendor.example/open-source-licenses/"},
            {"general_help", "https://help.vendor.example/articles/general-help"},
            {"content_delivery", "https://help.vendor.example/sections/content-delivery"},
            {"dashboard", "https://dashboard.vendor.example/"},
        };

        #region Constructors

        public ExternalLinkManager(IFeatureRepository featureRepository, IPublisher<FeaturesMessage> features)
        {
            _featureRepository = featureRepository;
            _features = features;
            // From here on, the publisher keeps a reference to this instance until Dispose runs.
            _features.Subscribe(this);
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Implementation source - https://docs.microsoft.com/en-us/dotnet/standard/garbage-collection/implementing-dispose
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first one.
            if (!_disposed)
            {
                // The subscription is dropped only when disposing is true.
                if (disposing)
                {
                    _features.Unsubscribe(this);
                }

                _disposed = true;
            }
        }

        #endregion

        #region Message handling

        public void Receive(FeaturesMessage message)
        {
            // The message itself is ignored; every FeaturesMessage triggers a fresh read of the
            // links record.
            lock (_guard)
            {
                // Use the remote record (shared)
                var remote = _featureRepository.GetValue<Dictionary<string, string>>(FeatureKey.ExternalLinks);
                // A null record leaves the current table in place, so the built-in links stay
                // until a remote table arrives.
                if (remote != null)
                {
                    // The table is swapped as a whole; slugs not present in the remote table then
                    // resolve to an empty string.
                    _externalLinks = remote;
                }
            }
        }

        #endregion

        #region Native methods

        public string GetLink(string slug)
        {
            try
            {
                lock (_guard)
                {
                    // A null slug makes the indexer throw ArgumentNullException, which is not
                    // caught here.
                    return _externalLinks[slug];
                }
            }
            catch (KeyNotFoundException)
            {
                // Callers must treat an empty result as "no link known for this slug".
                return string.Empty;
            }
        }

        #endregion
    }
}

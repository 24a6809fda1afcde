/*
 * Maps coupon slugs to display text, starting from a built-in table and replacing it with the
 * table held in the feature repository whenever a FeaturesMessage arrives. The constructor
 * subscribes to the features publisher, and the instance keeps receiving updates until Dispose
 * unsubscribes it. Table swaps and lookups share one lock, so a lookup sees either the old table
 * or the new one. Unknown slugs produce a fixed fallback message instead of an exception.
 */
using System;
using System.Collections.Generic;
using Branerex.Common.Observers;
using Branerex.Core.FeatureFlags;
using Branerex.Core.Messages;

namespace Branerex.Utilities.Coupons
{
    public class CouponDescriptionManager : ICouponDescriptionManager, IDisposable, ISubscriber<FeaturesMessage>
    {
        private readonly IFeatureRepository _featureRepository;
        private readonly IPublisher<FeaturesMessage> _features;

        /// <summary>
        /// Serialises the table swap in Receive against the read in GetDescription.
        /// </summary>
        private readonly object _guard = new();

        // Finalizer flag
        private bool _disposed;

        // Coupon description placeholder (Coupon validation messages)
        private Dictionary<string, string> _couponDescriptions = new()
        {
            {"bonus_amount_5", "$5"},
            {"bonus_amount_6", "$6"},
            {"bonus_amount_7", "$7"},
            {"bonus_amount_5_pound", "£5"},
            {"bonus_amount_1", "$1"},
            {"referral", "Referral"},
            {"coupon_expired", "Coupon code is expired!"},
            {"resource_not_found", "Coupon code is not valid."},
            {"too_many_attempts", "Too many attempts! Please try again later."},
        };

        #region Constructors

        public CouponDescriptionManager(IFeatureRepository featureRepository, IPublisher<FeaturesMessage> features)
        {
            _featureRepository = featureRepository;
            _features = features;
            // From here on, the publisher holds a reference to this instance until Dispose runs.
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
            // A second Dispose call finds the flag set and does nothing.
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
            // The message content is not read; any FeaturesMessage triggers a fresh read from the
            // repository.
            lock (_guard)
            {
                // Use the remote record (shared)
                var remote = _featureRepository.GetValue<Dictionary<string, string>>(FeatureKey.CouponDescriptions);
                // A null result keeps the current table, built-in or last received.
                if (remote != null)
                {
                    // The whole table is replaced, not merged, so any built-in slug missing from
                    // the remote table now falls back to the error text.
                    _couponDescriptions = remote;
                }
            }
        }

        #endregion

        #region Native methods

        public string GetDescription(string slug)
        {
            try
            {
                lock (_guard)
                {
                    // A null slug makes the indexer throw ArgumentNullException, which the catch
                    // below does not handle.
                    return _couponDescriptions[slug];
                }
            }
            catch (KeyNotFoundException)
            {
                // Reached for any slug absent from the current table.
                return "Something went wrong!";
            }
        }

        #endregion
    }
}

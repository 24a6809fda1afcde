/*
 * Checks a coupon code against the service and exposes the outcome as a status plus a description
 * for binding. CheckAsync moves through the empty, pending, success and error states by way of
 * four private helpers, each of which sets Description before Status. The stored description is a
 * raw value that the description manager turns into display text on every read, so a feature
 * change only needs to raise the Description notice. Fields are read and written under one lock,
 * with change notices raised after it.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Branerex.Common.Analytics;
using Branerex.Common.Loggers;
using Branerex.Core;
using Branerex.Core.Exceptions;
using Branerex.Core.FeatureFlags;
using Branerex.Core.Messages;
using Branerex.Enums;
using Branerex.Utilities;
using Branerex.Utilities.Coupons;

namespace Branerex.ViewModels
{
    public class CouponViewModel : PropertyChangedBase, IDisposable, Common.Observers.ISubscriber<FeaturesMessage>
    {
        private readonly IService _service;
        private readonly IAnalytic _analytics;
        private readonly ILogger _logger;
        private readonly ICouponDescriptionManager _couponDescriptionManager;
        private readonly Common.Observers.IPublisher<FeaturesMessage> _features;
        private readonly object _guard = new object();
        /// <summary>
        /// Wait between marking the check pending and calling the service.
        /// </summary>
        private readonly TimeSpan _couponDelay = TimeSpan.FromMilliseconds(500);
        private bool _disposed;
        private string _description = string.Empty;
        private CouponStatus _status;

        public CouponViewModel(IService service, IAnalytic analytics, ILogger logger, ICouponDescriptionManager couponDescriptionManager, Common.Observers.IPublisher<FeaturesMessage> features)
        {
            _service = service;
            _analytics = analytics;
            _logger = logger;
            _couponDescriptionManager = couponDescriptionManager;
            _features = features;
            _features.Subscribe(this);
        }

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

        public void Receive(FeaturesMessage message)
        {
            // Nothing is stored here; the notice makes bound views read Description again, which
            // runs the manager again on the kept value.
            NotifyOfPropertyChange(() => Description);
        }

        public string Description
        {
            get
            {
                lock (_guard)
                    return _couponDescriptionManager.GetDescription(_description);
            }
            set
            {
                lock (_guard)
                    _description = value;
                NotifyOfPropertyChange(() => Description);
            }
        }

        public CouponStatus Status
        {
            get
            {
                lock (_guard)
                    return _status;
            }
            set
            {
                lock (_guard)
                    _status = value;
                NotifyOfPropertyChange(() => Status);
            }
        }

        /// <summary>
        /// True for any status other than Success and Unknown, such as Error or None; a pending
        /// check or a valid coupon is kept.
        /// </summary>
        public bool ShouldClear => (Status != CouponStatus.Success && Status != CouponStatus.Unknown);

        public void Clear()
        {
            StateEmpty();
        }

        public async Task CheckAsync(string code, CancellationToken cancellationToken)
        {
            try
            {
                // Null or empty input resets to None with no delay and no service call.
                if (string.IsNullOrEmpty(code))
                {
                    StateEmpty();
                    return;
                }

                StateUnknown();

                // A cancellation here throws OperationCanceledException, which is swallowed below,
                // so the state stays Unknown as set just above.
                await Task.Delay(_couponDelay, cancellationToken);

                // After this ConfigureAwait(false), the state helpers may run off the calling
                // context.
                Core.Data.CouponData result = await _service.CheckCouponAsync(code, cancellationToken)
                                                            .ConfigureAwait(false);
                // An expired coupon becomes an error with the expiry slug; otherwise the coupon's
                // type becomes the description.
                if (result.Expired)
                    StateError(ErrorSlug.CouponExpired);
                else
                    StateSuccess(result.Type);
            }
            catch (OperationCanceledException)
            {
            }
            catch (ApiException e)
            {
                // API failures show the exception's Title as the description.
                StateError(e.Title);
            }
            catch (RateLimitException)
            {
                // A rate limit sets a fixed slug and reports an analytics event instead of an
                // exception.
                StateError(ErrorSlug.TooManyAttempts);
                await _analytics.ReportEvent(ErrorType.RateLimit.ToString(), new { reportType = ReportAction.Coupon })
                                .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Any other failure shows its message, then is reported and logged; nothing is
                // rethrown.
                StateError(e.Message);
                await _analytics.ReportException(e, new { reportType = ReportAction.Coupon })
                                .ConfigureAwait(false);
                _logger.Error(e);
            }
        }

        private void StateError(string type)
        {
            // Description goes first, so a listener reacting to the Status change already sees the
            // matching text.
            Description = type;
            Status = CouponStatus.Error;
        }

        private void StateEmpty()
        {
            Description = string.Empty;
            Status = CouponStatus.None;
        }

        private void StateSuccess(string type)
        {
            Description = type;
            Status = CouponStatus.Success;
        }

        private void StateUnknown()
        {
            Description = string.Empty;
            Status = CouponStatus.Unknown;
        }
    }
}

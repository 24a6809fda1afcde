/*
 * Sits between the main form and the user model. View commands become awaited IUser calls, and
 * IUser change events become writes on the view model plus presenter events for the form. Property
 * writes reach the form through the view model's PropertyChanged, while one-off moments such as
 * login, logout, ping replies, coupon results and notifications are raised as events. Whoever
 * builds the presenter makes the subscriptions on both sides; it subscribes to nothing itself.
 */
using Branerex.Model;
using Branerex.Model.Data;
using Branerex.Model.Events;
using Branerex.ViewModels;
using Branerex.Views.Events;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Presenters
{
    internal class MainPresenter : IMainPresenter
    {
        private readonly IUser _user;

        private readonly IMainViewModel _viewModel;

        public event EventHandler LoggedIn;

        public event EventHandler LoggedOut;

        public event EventHandler PingReceived;

        public event EventHandler<CouponVerifiedEventArgs> CouponVerified;

        public event EventHandler NotifyingStreaming;

        public event EventHandler<NotifyingCreditsEventArgs> NotifyingCredits;

        public MainPresenter(IUser user, IMainViewModel viewModel)
        {
            _user = user;

            _viewModel = viewModel;
        }

        /// <summary>
        /// Delegates shutdown to the user model; nothing here waits on it.
        /// </summary>
        public void Close()
        {
            _user.Finish();
        }

        public async Task InitAsync(CancellationToken cancellationToken)
        {
            await _user.InitAsync(cancellationToken).ConfigureAwait(false);
        }

        public async Task LogInAsync(string email, string password, CancellationToken cancellationToken)
        {
            await _user.LogInAsync(email, password, cancellationToken).ConfigureAwait(false);
        }

        public async Task LogOutAsync(CancellationToken cancellationToken)
        {
            await _user.LogOutAsync(cancellationToken);
        }

        /// <summary>
        /// PingReceived fires only after the ping completes without throwing; because of
        /// ConfigureAwait(false) it can be raised off the UI thread, so handlers must marshal.
        /// </summary>
        public async Task PingAsync(CancellationToken cancellationToken)
        {
            await _user.PingAsync(cancellationToken).ConfigureAwait(false);

            OnPingReceived();
        }

        public async Task SignUpAsync(string email, string password, string coupon, CancellationToken cancellationToken)
        {
            await _user.SignUpAsync(email, password, coupon, cancellationToken).ConfigureAwait(false);
        }

        public async Task SetStreamingStatusAsync(bool enabled, CancellationToken cancellationToken)
        {
            await _user.SaveStreamingStatusAsync(enabled, cancellationToken).ConfigureAwait(false);
        }

        public async Task RefreshAsync(CancellationToken cancellationToken)
        {
            await _user.RefreshAsync(cancellationToken).ConfigureAwait(false);
        }

        public async Task CheckCouponAsync(string code, CancellationToken cancellationToken)
        {
            // Copies Code, Expired and Type from the model's result into the event args; if the
            // check throws, the exception propagates and no CouponVerified is raised.
            CouponData data = await _user.CheckCouponAsync(code, cancellationToken).ConfigureAwait(false);

            OnCouponVerified(new CouponVerifiedEventArgs() { Code = data.Code, Expired = data.Expired, Type = data.Type });
        }

        public void AuthorizationChangedEventHandler(object sender, AuthorizationChangedEventArgs e)
        {
            // The view model is updated before the event, so handlers of LoggedIn or LoggedOut
            // already see the new Registered value.
            _viewModel.Registered = e.Authorized;

            if (e.Authorized)
            {
                OnLoggedIn();
            }
            else
            {
                OnLoggedOut();
            }
        }

        public void CreditsChangedEventHandler(object sender, CreditsChangedEventArgs e)
        {
            // All four counters are refreshed on every change; the notification carries only Today
            // and Total, and only when the model sets Notify.
            _viewModel.TotalCredits = e.Total;
            _viewModel.TodayCredits = e.Today;
            _viewModel.TodayGathering = e.TodayGathering;
            _viewModel.TodayStreaming = e.TodayStreaming;

            if (e.Notify)
            {
                OnNotifyingCredits(new NotifyingCreditsEventArgs { Today = e.Today, Total = e.Total });
            }
        }

        public void StreamingPermissionChangedEventHandler(object sender, StreamingPermissionChangedEventArgs e)
        {
            // Eligibility is always stored; the form is asked to prompt only when Notify is set.
            _viewModel.StreamingEligible = e.Eligible;

            if (e.Notify)
            {
                OnNotifyingStreaming();
            }
        }

        /// <summary>
        /// StreamingEnabled and StreamingActive come from separate model events and are stored
        /// independently; neither handler raises a presenter event.
        /// </summary>
        public void StreamingStatusChangedEventHandler(object sender, StreamingStatusChangedEventArgs e)
        {
            _viewModel.StreamingEnabled = e.Enabled;
        }

        public void StreamingStateChangedEventHandler(object sender, StreamingStateChangedEventArgs e)
        {
            _viewModel.StreamingActive = e.Active;
        }

        public void UserInfoChangedEventHandler(object sender, UserInfoChangedEventArgs e)
        {
            _viewModel.UserEmail = e.Email;
        }

        private void OnLoggedIn()
        {
            // The null-conditional skips the call when nobody has subscribed.
            LoggedIn?.Raise(this, EventArgs.Empty);
        }

        private void OnLoggedOut()
        {
            LoggedOut?.Raise(this, EventArgs.Empty);
        }

        private void OnPingReceived()
        {
            PingReceived?.Raise(this, EventArgs.Empty);
        }

        private void OnCouponVerified(CouponVerifiedEventArgs e)
        {
            CouponVerified?.Raise(this, e);
        }

        private void OnNotifyingStreaming()
        {
            NotifyingStreaming?.Raise(this, EventArgs.Empty);
        }

        private void OnNotifyingCredits(NotifyingCreditsEventArgs e)
        {
            NotifyingCredits?.Raise(this, e);
        }
    }
}

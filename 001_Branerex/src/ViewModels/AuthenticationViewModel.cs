/*
 * Turns requests to show the login, signup or level-up screens into the matching display events on
 * the same aggregator it listens to. It subscribes in the constructor and unsubscribes in
 * Dispose(true), and each handler republishes on the current thread with the caller's cancellation
 * token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Branerex.Configuration;
using Branerex.Enums;
using Branerex.Events;
using Branerex.Events.UI;

namespace Branerex.ViewModels
{
    public class AuthenticationViewModel : PropertyChangedBase, IDisposable, IHandle<ShowLogin>, IHandle<ShowSignup>, IHandle<ShowLevelUp>
    {
        private readonly IEventAggregator _aggregator;
        private bool _disposed;

        public AuthenticationViewModel(IEventAggregator aggregator, IPresentationSettings settings)
        {
            _aggregator = aggregator;
            // Handlers run on the publishing thread; DeviceAccountViewModel's Login and Signup
            // publish the ShowLogin and ShowSignup events handled here.
            _aggregator.SubscribeOnPublishedThread(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag keeps a second Dispose from unsubscribing again.
            if (!_disposed)
            {
                if (disposing)
                {
                    _aggregator.Unsubscribe(this);
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public async Task HandleAsync(ShowLogin message, CancellationToken cancellationToken)
        {
            await _aggregator.PublishOnCurrentThreadAsync(new DisplayAuthentication { Type = AuthenticationType.Login }, cancellationToken)
                             .ConfigureAwait(false);
        }

        public async Task HandleAsync(ShowSignup message, CancellationToken cancellationToken)
        {
            await _aggregator.PublishOnCurrentThreadAsync(new DisplayAuthentication { Type = AuthenticationType.Signup }, cancellationToken)
                             .ConfigureAwait(false);
        }

        public async Task HandleAsync(ShowLevelUp message, CancellationToken cancellationToken)
        {
            // Level-up carries no type, unlike the login and signup cases that share
            // DisplayAuthentication.
            await _aggregator.PublishOnCurrentThreadAsync(new DisplayLevelUp(), cancellationToken)
                             .ConfigureAwait(false);
        }
    }
}

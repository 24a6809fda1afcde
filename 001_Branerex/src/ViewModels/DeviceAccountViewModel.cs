/*
 * Forwards account events between the custom publisher and the event aggregator. Each auth change
 * becomes a DisplayAccount carrying the Authorized flag, and the Login and Signup actions publish
 * ShowLogin and ShowSignup, which AuthenticationViewModel turns into DisplayAuthentication events.
 * It holds one subscription, taken in the constructor and dropped by Dispose(true).
 */
using System;
using Caliburn.Micro;
using Branerex.Common.Observers;
using Branerex.Core;
using Branerex.Core.Messages;
using Branerex.Events;
using Branerex.Events.UI;
using Branerex.Utilities.ExternalLinks;

namespace Branerex.ViewModels
{
    public class DeviceAccountViewModel : PropertyChangedBase, IDisposable, ISubscriber<AuthMessage>
    {
        private readonly IEventAggregator _aggregator;
        private readonly IUriEnricher _uriEnricher;
        private readonly IExternalLinkManager _externalLinkManager;
        private readonly IPublisher<AuthMessage> _auth;
        private bool _disposed;

        public DeviceAccountViewModel(IEventAggregator aggregator, IUriEnricher uriEnricher, IExternalLinkManager externalLinkManager, IPublisher<AuthMessage> auth)
        {
            _aggregator = aggregator;
            _uriEnricher = uriEnricher;
            _externalLinkManager = externalLinkManager;
            _auth = auth;
            _auth.Subscribe(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag keeps a second Dispose from unsubscribing twice.
            if (!_disposed)
            {
                if (disposing)
                {
                    _auth.Unsubscribe(this);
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
        /// Built on each read, so the enricher adds the token every time.
        /// </summary>
        public string DashboardUrl => _uriEnricher.EnrichUriWithToken(_externalLinkManager.GetLink(ExternalLinkSlug.Dashboard));

        public async void Receive(AuthMessage message)
        {
            // Unlike AccountWalletsViewModel, this also publishes on sign-out, with Authorized
            // false.
            await _aggregator.PublishOnCurrentThreadAsync(new DisplayAccount { Authorized = message.Authorized })
                             .ConfigureAwait(false);
        }

        public async void Login(System.Threading.CancellationToken cancellationToken)
        {
            // The caller's token is passed to the aggregator along with the event.
            await _aggregator.PublishOnCurrentThreadAsync(new ShowLogin(), cancellationToken)
                             .ConfigureAwait(false);
        }

        public async void Signup(System.Threading.CancellationToken cancellationToken)
        {
            await _aggregator.PublishOnCurrentThreadAsync(new ShowSignup(), cancellationToken)
                             .ConfigureAwait(false);
        }
    }
}

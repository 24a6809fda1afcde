using System;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Branerex.Common.Lockers;
using Branerex.Common.Observers;
using Branerex.Configuration;
using Branerex.Core.Messages;
using Branerex.Events;

namespace Branerex.ViewModels
{
    /// <summary>
    /// Picks the window that follows the welcome screen, from terms, sign-in and streaming state
    /// pushed by the three publishers.
    /// </summary>
    public class WelcomeViewModel : PropertyChangedBase, IDisposable,
        ISubscriber<AuthMessage>,
        ISubscriber<StreamingMessage>,
        ISubscriber<TermsMessage>
    {
        private readonly IEventAggregator _aggregator;
        private readonly IPresentationSettings _settings;

        private readonly IPublisher<AuthMessage> _auth;
        private readonly IPublisher<StreamingMessage> _streaming;
        private readonly IPublisher<TermsMessage> _terms;

        // Synchronization mutex
        private readonly Locker _mutex = new();

        // Finalizer flag
        private bool _disposed;

        // Display streaming window
        private bool _streamingPending;

        // Eligibility
        private bool _termsAccepted;

        // Authorization
        private bool _userAuthorized;

        public WelcomeViewModel(IEventAggregator aggregator,
            IPresentationSettings settings,
            IPublisher<AuthMessage> auth,
            IPublisher<StreamingMessage> streaming,
            IPublisher<TermsMessage> terms)
        {
            _aggregator = aggregator;
            _settings = settings;

            _auth = auth;
            _auth.Subscribe(this);

            _streaming = streaming;
            _streaming.Subscribe(this);

            _terms = terms;
            _terms.Subscribe(this);
        }


        /// <summary>
        /// Unsubscribes once. Repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _auth.Unsubscribe(this);
                    _streaming.Unsubscribe(this);
                    _terms.Unsubscribe(this);
                }

                _disposed = true;
            }
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region VM interactions

        /**
         *  User clicked Complete 
         */
        public async void Complete()
        {
            // The same locker guards the observers, so state cannot change mid-decision. After
            // ConfigureAwait(false) the rest may run on a pool thread, and
            // PublishOnCurrentThreadAsync delivers to handlers on that thread.
            using var _ = await _mutex.LockAsync().ConfigureAwait(false);
            
            // Display Welcome window
            if (!_settings.Verified)
            {
                // Set before publishing, so a second Complete takes the else branch and later
                // streaming messages no longer mark the window pending.
                _settings.Verified = true;
                
                // Update window condition: Welcome (1/2) -> Device, also for an authorized user
                // with no streaming window pending
                if (_termsAccepted && (!_userAuthorized || !_streamingPending))
                {
                    // Streaming may still be published after this in the same call, so both
                    // windows can be requested.
                    await _aggregator.PublishOnCurrentThreadAsync(new ShowDevice())
                        .ConfigureAwait(false);
                }
                
                // Update window condition: Streaming -> Welcome -> Device
                if (!_termsAccepted || !_streamingPending)
                {
                    // With terms not accepted, a first completion publishes nothing at all.
                    return;
                }

                await _aggregator.PublishOnCurrentThreadAsync(new ShowStreaming())
                    .ConfigureAwait(false);
            }
            else
            {
                // Update window condition: Streaming -> Device
                await _aggregator.PublishOnCurrentThreadAsync(new ShowDevice())
                    .ConfigureAwait(false);
            }
        }

        #endregion

        #region Observers

        /**
         * Observes user authorization state, so if they logout or lose 
         * authorization we'll clear the streaming notifications  
         */
        public void Receive(AuthMessage message)
        {
            // Synchronous lock on the locker Complete awaits, so this waits until a running
            // Complete finishes.
            using var _ = _mutex.Lock();
            _userAuthorized = message.Authorized;

            if (!_userAuthorized)
            {
                // The streaming window is only offered to authorized users. A later authorization
                // does not restore it.
                _streamingPending = false;
            }
        }

        /**
         * Observes streaming eligibility, and marks the streaming window as pending
         * when the welcome flow wasn't completed yet and streaming notifications are enabled 
         */
        public void Receive(StreamingMessage message)
        {
            using var _ = _mutex.Lock();
            // A non-eligible message never clears an earlier pending flag.
            if (message.Eligible && !_settings.Verified && _settings.NotifyStreaming)
            {
                _streamingPending = true;
            }
        }

        /**
         * Observes Terms acceptance, so we can display manageable notifications 
         */
        public void Receive(TermsMessage message)
        {
            using var _ = _mutex.Lock();
            _termsAccepted = message.Accepted;
        }

        #endregion
    }
}

/*
 * Holds the settings view's state (an email text, an Enabled flag and the theme) and turns user
 * actions into published events or service calls. State arrives from three subscribed streams
 * (user info, auth and terms text) and from the aggregator's UpdateTheme event. All four
 * subscriptions are made in the constructor and dropped in Dispose. Logout clears Enabled and a
 * later TermsTextMessage sets it again, so Enabled reads false between those two. Each property
 * reads and writes its field under _guard and raises its change notice after the lock is left.
 */
namespace Branerex.ViewModels
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Caliburn.Micro;
    using Branerex.Common.Observers;
    using Branerex.Core;
    using Branerex.Core.Messages;
    using Branerex.Enums;
    using Branerex.Events;
    using Branerex.Utilities.ExternalLinks;

    /// <summary>
    /// Implements ISubscriber for three message streams and IHandle for the aggregator event, so
    /// Receive and HandleAsync are called from outside rather than by this class.
    /// </summary>
    public class SettingsViewModel : PropertyChangedBase, IDisposable, ISubscriber<UserInfoMessage>, ISubscriber<AuthMessage>, ISubscriber<TermsTextMessage>, IHandle<UpdateTheme>
    {
        private readonly IEventAggregator _aggregator;

        private readonly IService _service;

        private readonly IExternalLinkManager _externalLinkManager;

        private readonly IPublisher<UserInfoMessage> _userInfo;

        private readonly IPublisher<AuthMessage> _auth;

        private readonly IPublisher<TermsTextMessage> _termsText;

        private string _email;

        private bool _enabled = true;

        private ThemeType _theme;

        private bool _disposed;

        private readonly object _guard = new object();

        public string Email
        {
            get { lock (this._guard) { return this._email; } }
            set
            {
                lock (this._guard) { this._email = value; }
                this.NotifyOfPropertyChange(() => this.Email);
            }
        }

        public bool Enabled
        {
            get { lock (this._guard) { return this._enabled; } }
            set
            {
                lock (this._guard) { this._enabled = value; }
                this.NotifyOfPropertyChange(() => this.Enabled);
            }
        }

        public ThemeType Theme
        {
            get { lock (this._guard) { return this._theme; } }
            set
            {
                lock (this._guard) { this._theme = value; }
                this.NotifyOfPropertyChange(() => this.Theme);
            }
        }

        public SettingsViewModel(IEventAggregator aggregator, IService service, IExternalLinkManager externalLinkManager, IPublisher<UserInfoMessage> userInfo, IPublisher<AuthMessage> auth, IPublisher<TermsTextMessage> termsText)
        {
            this._aggregator = aggregator;
            // SubscribeOnPublishedThread makes Caliburn.Micro call HandleAsync on whichever thread
            // publishes UpdateTheme, not on the UI thread.
            this._aggregator.SubscribeOnPublishedThread(this);

            this._service = service;

            this._externalLinkManager = externalLinkManager;

            this._userInfo = userInfo;
            this._userInfo.Subscribe(this);

            this._auth = auth;
            this._auth.Subscribe(this);

            this._termsText = termsText;
            this._termsText.Subscribe(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes repeat Dispose calls do nothing, so each unsubscribe runs
            // at most once.
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Unsubscribe from every event here
                    this._aggregator.Unsubscribe(this);

                    // Unsubscribe from every stream here
                    this._userInfo.Unsubscribe(this);
                    this._auth.Unsubscribe(this);
                    this._termsText.Unsubscribe(this);
                }

                this._disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Login, Signup and ChangePassword each only publish a Show request. As async void methods
        /// they cannot be awaited, and an exception from the publish does not reach the caller as a
        /// result.
        /// </summary>
        public async void Login(CancellationToken cancellationToken)
        {
            await this._aggregator.PublishOnCurrentThreadAsync(new ShowLogin(), cancellationToken).ConfigureAwait(false);
        }

        public async void Signup(CancellationToken cancellationToken)
        {
            await this._aggregator.PublishOnCurrentThreadAsync(new ShowSignup(), cancellationToken).ConfigureAwait(false);
        }

        public async void ChangePassword(CancellationToken cancellationToken)
        {
            await this._aggregator.PublishOnCurrentThreadAsync(new ShowChangePassword(), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Enabled is cleared before the service call and is not restored here.
        /// Receive(TermsTextMessage) is what sets it back to true.
        /// </summary>
        public async Task Logout(CancellationToken cancellationToken)
        {
            this.Enabled = false;

            await this._service.LogOutAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Resolves the slug through the external link manager on each call.
        /// </summary>
        public string GetUrl(string slug) => this._externalLinkManager.GetLink(slug);

        public void Receive(UserInfoMessage message)
        {
            this.Email = string.IsNullOrEmpty(message.Email) ? "No account yet" : message.Email;
        }

        public async void Receive(AuthMessage message)
        {
            // Republishes the auth state as a DisplaySettings UI event, passing no cancellation
            // token.
            await this._aggregator.PublishOnCurrentThreadAsync(new Events.UI.DisplaySettings
            {
                Authorized = message.Authorized,
            }).ConfigureAwait(false);
        }

        public void Receive(TermsTextMessage message)
        {
            // The message's content is ignored, so any terms text message turns Enabled back on.
            this.Enabled = true;
        }

        public Task HandleAsync(UpdateTheme message, CancellationToken cancellationToken)
        {
            // Completes synchronously. Only the theme is copied from the event.
            this.Theme = message.Theme;

            return Task.CompletedTask;
        }
    }
}

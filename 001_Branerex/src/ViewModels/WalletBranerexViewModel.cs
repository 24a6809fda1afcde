/*
 * Shows credit figures from CreditsMessage: a balance, a limit, the balance's share of that limit
 * as Progress, and a worth value. Each message with a user part overwrites all four, and a message
 * without one changes nothing. EnrichUrl passes a URL to the injected enricher.
 */
namespace Branerex.ViewModels
{
    using System;
    using Caliburn.Micro;
    using Branerex.Common.Observers;
    using Branerex.Core;
    using Branerex.Core.Messages;

    public class WalletBranerexViewModel : PropertyChangedBase, IDisposable, ISubscriber<CreditsMessage>
    {
        public decimal Balance
        {
            get { lock (this._guard) { return this._balance; } }
            set
            {
                lock (this._guard) { this._balance = value; }
                this.NotifyOfPropertyChange(() => this.Balance);
            }
        }

        public decimal Limit
        {
            get { lock (this._guard) { return this._limit; } }
            set
            {
                lock (this._guard) { this._limit = value; }
                this.NotifyOfPropertyChange(() => this.Limit);
            }
        }

        public double Progress
        {
            get { lock (this._guard) { return this._progress; } }
            set
            {
                lock (this._guard) { this._progress = value; }
                this.NotifyOfPropertyChange(() => this.Progress);
            }
        }

        public decimal Worth
        {
            get { lock (this._guard) { return this._worth; } }
            set
            {
                lock (this._guard) { this._worth = value; }
                this.NotifyOfPropertyChange(() => this.Worth);
            }
        }

        private readonly IUriEnricher _uriEnricher;

        private readonly IPublisher<CreditsMessage> _credits;

        private decimal _balance;

        /// <summary>
        /// Limit shows 2000 until the first message with a user part arrives.
        /// </summary>
        private decimal _limit = 2000;

        private double _progress;

        private decimal _worth;

        private bool _disposed;

        private readonly object _guard = new object();

        public WalletBranerexViewModel(IUriEnricher uriEnricher, IPublisher<CreditsMessage> credits)
        {
            this._uriEnricher = uriEnricher;
            this._credits = credits;

            this._credits.Subscribe(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Unsubscribe from every stream here
                    this._credits.Unsubscribe(this);
                }

                this._disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Receive(CreditsMessage message)
        {
            // Without a user part, all four values keep their previous figures.
            if (message.User.HasValue)
            {
                this.Balance = message.User.Value.Item3.Amount;
                // Balance takes Item3's amount, and Limit Item2's amount, the minimum payout.
                this.Limit = message.User.Value.Item2.Amount;

                // Uses decimal division, then casts to double. For example, an Item3 amount of 500
                // and an Item2 amount of 2000 give 0.25. A zero Item2 amount makes the division
                // throw DivideByZeroException after Balance and Limit were updated and before
                // Worth is.
                this.Progress = (double)(message.User.Value.Item3.Amount / message.User.Value.Item2.Amount);
                this.Worth = message.User.Value.Item3.Worth;
            }
        }

        /// <summary>
        /// Hands the URL to the injected enricher and returns its result unchanged.
        /// </summary>
        public string EnrichUrl(string baseUrl) => this._uriEnricher.EnrichUriWithToken(baseUrl);
    }
}

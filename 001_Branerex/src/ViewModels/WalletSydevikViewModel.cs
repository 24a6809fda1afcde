/*
 * Keeps one bindable Balance. It is updated from each CreditsMessage whose user part and that
 * part's Item1 both have values, and is otherwise left unchanged. The subscription is made in the
 * constructor and dropped in Dispose.
 */
namespace Branerex.ViewModels
{
    using System;
    using Caliburn.Micro;
    using Branerex.Common.Observers;
    using Branerex.Core.Messages;

    /// <summary>
    /// Shows the balance from Item1 of the user part of CreditsMessage. It listens to the same
    /// stream as WalletBranerexViewModel.
    /// </summary>
    public class WalletSydevikViewModel : PropertyChangedBase, IDisposable, ISubscriber<CreditsMessage>
    {
        public decimal Balance
        {
            // The field is read and written under _guard, and the change notice is raised after
            // the lock is left.
            get { lock (this._guard) { return this._balance; } }
            set
            {
                lock (this._guard) { this._balance = value; }
                this.NotifyOfPropertyChange(() => this.Balance);
            }
        }

        private readonly IPublisher<CreditsMessage> _credits;

        private decimal _balance;

        private bool _disposed;

        private readonly object _guard = new object();

        public WalletSydevikViewModel(IPublisher<CreditsMessage> credits)
        {
            this._credits = credits;

            this._credits.Subscribe(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes repeat Dispose calls do nothing, so the unsubscribe runs at
            // most once.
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
            // Both checks are needed: a message with no user part, or with a null Item1, keeps the
            // previous balance.
            if (message.User.HasValue && message.User.Value.Item1.HasValue)
            {
                this.Balance = message.User.Value.Item1.Value.Amount;
            }
        }
    }
}

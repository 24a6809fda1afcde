/*
 * Observer-pattern source of T messages; subscribers join through Subscribe and leave through
 * Unsubscribe.
 */
namespace Branerex.Common.Observers
{
    public interface IPublisher<T>
    {
        void Subscribe(ISubscriber<T> subscriber);
        void Unsubscribe(ISubscriber<T> subscriber);
    }
}

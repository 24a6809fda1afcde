/*
 * Receiving side of the observer pair: a publisher of T passes messages to Receive.
 */
namespace Branerex.Common.Observers
{
    public interface ISubscriber<T>
    {
        void Receive(T message);
    }
}

/*
 * Fans each published message out synchronously, on the publishing thread, to every subscriber's
 * Receive in subscription order; a subscriber added twice receives it twice.
 */
namespace Branerex.Common.Observers
{
    public class Publisher<T> : IPublisher<T>
    {
        delegate void MessageHandler<U>(U message);
        private event MessageHandler<T> Handler;

        public void Publish(T message)
        {
            Handler?.Invoke(message);
        }

        public void Subscribe(ISubscriber<T> subscriber)
        {
            Handler += subscriber.Receive;
        }

        public void Unsubscribe(ISubscriber<T> subscriber)
        {
            Handler -= subscriber.Receive;
        }
    }
}

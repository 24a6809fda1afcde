using System.Windows;

namespace Branerex.Events.Routed
{
    /// <summary>
    /// Carries whether the operation that raised the routed event succeeded.
    /// </summary>
    public class OperationCompletedEventArgs : RoutedEventArgs
    {
        public OperationCompletedEventArgs(bool succeeded, RoutedEvent routedEvent) : base(routedEvent)
        {
            Succeeded = succeeded;
        }

        public bool Succeeded { get; }
    }
}

using System;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;

namespace Branerex
{
    /// <summary>
    /// Runs Caliburn's UI-thread work, such as SubscribeOnUIThread handlers, on the WPF
    /// dispatcher; the default provider would run it on the publishing thread.
    /// </summary>
    public class DispatcherPlatformProvider : DefaultPlatformProvider
    {
        public override void BeginOnUIThread(Action action) =>
            Application.Current.Dispatcher.BeginInvoke(action);

        public override Task OnUIThreadAsync(Func<Task> action) =>
            Application.Current.Dispatcher.InvokeAsync(action).Task.Unwrap();

        public override void OnUIThread(Action action) =>
            Application.Current.Dispatcher.Invoke(action);
    }
}

/*
 * Checks the Raise extension on EventHandler. When a handler's target is an ISynchronizeInvoke
 * that reports InvokeRequired, that handler goes to BeginInvoke instead of being called directly.
 * Every other handler in the same delegate runs at once.
 */
using System;
using System.ComponentModel;
using Branerex.ViewModels;
using Xunit;

namespace Branerex.Tray.Tests
{
    public class RaiseTests
    {
        // A handler target that says it must be marshalled, and records what it was handed.
        private class UiTarget : ISynchronizeInvoke
        {
            /// <summary>
            /// BeginInvoke only stores the delegate and never calls it, so a queued handler can be
            /// seen without running.
            /// </summary>
            public Delegate Queued;
            public bool InvokeRequired => true;
            public IAsyncResult BeginInvoke(Delegate method, object[] args) { Queued = method; return null; }
            public object EndInvoke(IAsyncResult result) => null;
            public object Invoke(Delegate method, object[] args) => null;
            public bool Ran;
            public void Handle(object sender, EventArgs e) => Ran = true;
        }

        [Fact]
        public void MarshalledHandlerIsQueuedAndOthersRunAtOnce()
        {
            var ui = new UiTarget();
            var ran = false;
            EventHandler handler = ui.Handle;
            handler += (s, e) => ran = true;

            handler.Raise(this, EventArgs.Empty);

            Assert.True(ran);
            Assert.False(ui.Ran);
            // Delegate equality holds for the same target and method, which proves the queued
            // handler is ui.Handle.
            Assert.Equal(ui.Handle, (EventHandler)ui.Queued);
        }
    }
}

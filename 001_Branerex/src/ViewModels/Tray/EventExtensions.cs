/*
 * Invokes each handler of an event in turn, queueing it on the target's thread through
 * ISynchronizeInvoke when that target requires it and calling it directly otherwise.
 */
using System;
using System.ComponentModel;

namespace Branerex.ViewModels {
    internal static class EventExtensions {
        public static void Raise<T>(this MulticastDelegate handler, object sender, T e) {
            if (handler != null) {
                foreach (var d in handler.GetInvocationList()) {
                    var sync = d.Target as ISynchronizeInvoke;
                    if (sync != null && sync.InvokeRequired) {
                        // BeginInvoke returns without waiting for the handler to run.
                        sync.BeginInvoke(d, new[] { sender, e });
                    } else {
                        d.DynamicInvoke(sender, e);
                    }
                }
            } else {
                throw new NullReferenceException("handler is null");
            }
        }
    }    
}

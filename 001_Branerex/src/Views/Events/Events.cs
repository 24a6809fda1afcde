/*
 * Data carried by view events: a checked coupon's code, expiry and type, today's and total credits
 * for a notification, and a chosen streaming state.
 */
using System;

namespace Branerex.Views.Events {
    internal class CouponVerifiedEventArgs : EventArgs {
        public string Code { get; set; }
        public bool Expired { get; set; }
        public string Type { get; set; }
    }

    internal class NotifyingCreditsEventArgs : EventArgs {
        public decimal Today { get; set; }
        public decimal Total { get; set; }
    }

    public class StreamingSelectedEventArgs : EventArgs {
        public bool Enabled { get; set; }
    }
}

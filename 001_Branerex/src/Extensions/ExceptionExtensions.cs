using System;
using Branerex.Core.Exceptions;
using Branerex.Enums;

namespace Branerex.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Maps Core's exception types onto the error kinds the header shows; anything else is
        /// Default.
        /// </summary>
        public static ErrorType ToErrorType(this Exception exception)
        {
            // A subclass of a listed type gets that type's kind, and a null exception falls
            // through to Default.
            switch (exception)
            {
                case RequestException _:
                    return ErrorType.Connection;
                case DeviceLimitException _:
                    return ErrorType.DeviceLimit;
                case MaintenanceException _:
                    return ErrorType.Maintenance;
                case OverusedException _:
                    return ErrorType.Overused;
                case RateLimitException _:
                    return ErrorType.RateLimit;
                case UnusableException _:
                    return ErrorType.Unusable;
                // An exception that only wraps one of these types is not unwrapped, so it also
                // gives Default.
                default:
                    return ErrorType.Default;
            }
        }
    }
}

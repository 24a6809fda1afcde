/*
 * Wraps an optional Exception; Error may be null.
 */
using System;

namespace Branerex.Core.Messages
{
    public class ErrorMessage
    {
        public Exception? Error { get; set; }
    }
}

/*
 * Signals a failed request, deriving from ProviderException so handlers catching provider or
 * generic errors also receive it.
 */
using System;

namespace Branerex.Core.Exceptions
{
    public class RequestException : ProviderException
    {
        public RequestException()
        {
        }

        public RequestException(string message)
            : base(message)
        {
        }

        public RequestException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

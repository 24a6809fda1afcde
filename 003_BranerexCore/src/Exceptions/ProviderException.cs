/*
 * Signals a provider failure as a subtype of GenericException; RequestException specializes it
 * further for failed requests.
 */
using System;

namespace Branerex.Core.Exceptions
{
    public class ProviderException : GenericException
    {
        public ProviderException()
        {
        }

        public ProviderException(string message)
            : base(message)
        {
        }

        public ProviderException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

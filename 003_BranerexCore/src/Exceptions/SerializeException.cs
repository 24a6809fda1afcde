/*
 * Signals a serialization failure as a subtype of SerializerException, the sibling of
 * DeserializeException under the same base.
 */
using System;

namespace Branerex.Core.Exceptions
{
    public class SerializeException : SerializerException
    {
        public SerializeException()
        {
        }

        public SerializeException(string message)
            : base(message)
        {
        }

        public SerializeException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

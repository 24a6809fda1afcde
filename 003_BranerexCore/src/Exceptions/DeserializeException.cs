/*
 * Signals a deserialization failure as a subtype of SerializerException, so handlers can catch it
 * specifically or with serializer errors.
 */
using System;

namespace Branerex.Core.Exceptions
{
    public class DeserializeException : SerializerException
    {
        public DeserializeException()
        {
        }

        public DeserializeException(string message)
            : base(message)
        {
        }

        public DeserializeException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

/*
 * Groups serialization and deserialization failures under GenericException, so one catch covers
 * both directions.
 */
using System;

namespace Branerex.Core.Exceptions
{
    public class SerializerException : GenericException
    {
        public SerializerException()
        {
        }

        public SerializerException(string message)
            : base(message)
        {
        }

        public SerializerException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

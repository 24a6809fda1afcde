/*
 * Root exception type for this library; provider and serializer exceptions derive from it, so
 * catching it covers both families.
 */
using System;

namespace Branerex.Core.Exceptions
{
    public class GenericException : Exception
    {
        public GenericException()
        {
        }

        public GenericException(string message)
            : base(message)
        {
        }

        public GenericException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

/*
 * Base exception for the application; its three constructors pass the message and inner exception
 * straight to System.Exception.
 */
using System;

namespace Branerex.Exceptions
{
    internal class BranerexException : Exception
    {
        public BranerexException()
        {

        }

        public BranerexException(string message)
            : base(message)
        {

        }

        public BranerexException(string message, Exception inner)
            : base(message, inner)
        {

        }
    }
}

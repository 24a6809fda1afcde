/*
 * Error that keeps a numeric Type and a Title as read-only properties and passes the details text
 * to the GenericException constructor.
 */
using System;

namespace Branerex.Core.Exceptions
{
    public class ApiException : GenericException
    {
        public int Type { get; }

        public string Title { get; }

        public ApiException(int type, string title, string details) : base(details)
        {
            Type = type;

            Title = title;
        }
    }
}

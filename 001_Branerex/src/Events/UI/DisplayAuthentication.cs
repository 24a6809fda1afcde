using Branerex.Enums;

namespace Branerex.Events.UI
{
    public class DisplayAuthentication
    {
        /// <summary>
        /// Left unset, Type is the zero value of AuthenticationType.
        /// </summary>
        public AuthenticationType Type { get; set; }
    }
}

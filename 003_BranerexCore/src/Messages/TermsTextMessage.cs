/*
 * Terms text, version and Vid, all nullable, plus an Update flag that defaults to false.
 */
using System;

namespace Branerex.Core.Messages
{
    public class TermsTextMessage
    {
        public string? Text { get; set; }

        public bool Update { get; set; }

        public string? Version { get; set; }

        public string? Vid { get; set; }
    }
}

/*
 * Terms text with its version, both empty strings until filled.
 */
using System;

namespace Branerex.Core.Data
{
    public class TosTextData
    {
        public string Text { get; set; } = string.Empty;

        public string Version { get; set; } = string.Empty;
    }
}

/*
 * Terms status made of acceptance and currency flags plus a version string that starts empty.
 */
using System;

namespace Branerex.Core.Data
{
    public class TosData
    {
        public bool Accepted { get; set; }

        public bool Current { get; set; }

        public string Version { get; set; } = string.Empty;
    }
}

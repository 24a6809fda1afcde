/*
 * Carries a single Enabled flag, false by default.
 */
namespace Branerex.Core.Data
{
    public class StatusData
    {
        public bool Enabled { get; set; }
    }
}

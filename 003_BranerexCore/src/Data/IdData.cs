/*
 * Holds the Vid and Token pair, either of which may be null.
 */
namespace Branerex.Core.Data
{
    public class IdData
    {
        public string? Vid { get; set; }

        public string? Token { get; set; }
    }
}

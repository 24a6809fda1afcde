/*
 * Holds the current and the replacement password, both empty strings until assigned.
 */
namespace Branerex.Core.Data
{
    public class ChangePasswordData
    {
        public string Current { get; set; } = string.Empty;

        public string New { get; set; } = string.Empty;
    }
}

/*
 * User details in which Id and Earning may be null, while Email starts as an empty string.
 */
namespace Branerex.Core.Data
{
    public class UserData
    {
        public string? Id { get; set; }

        public bool? Earning { get; set; }

        public string Email { get; set; } = string.Empty;
    }
}

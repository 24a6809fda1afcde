/*
 * Holds the user's email as returned by the info request, empty by default.
 */
namespace Branerex.Model.Data
{
	internal class UserData
	{
		public string Email { get; set; } = string.Empty;
	}
}

/*
 * Email and password for a login request, both empty strings by default.
 */
namespace Branerex.Model.Data
{
	internal class LoginData
	{
		public string Email { get; set; } = string.Empty;
		public string Password { get; set; } = string.Empty;
	}
}

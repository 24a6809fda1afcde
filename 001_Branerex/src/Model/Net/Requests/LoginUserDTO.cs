/*
 * Request body for login: email, password and vid as public fields.
 */
namespace Branerex.Model.Net.Requests
{
	internal class LoginUserDTO
	{
		public string email;
		public string password;
		public string vid;
	}
}

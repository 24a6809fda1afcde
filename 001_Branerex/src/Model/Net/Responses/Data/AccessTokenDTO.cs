/*
 * Payload holding the access token returned by the users and users-tokens calls.
 */
namespace Branerex.Model.Net.Responses.Data
{
	internal class AccessTokenDTO
	{
		public string access_token;
	}
}

/*
 * Response data holding a single access_token string.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class AccessTokenDTO
    {
        public string access_token;
    }
}

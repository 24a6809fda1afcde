/*
 * OAuth login request with code, access token, user id, vid and coupon; accepted_terms starts as
 * true.
 */
namespace Branerex.Core.Providers.Net.Requests
{
    public class OauthLoginUserDTO
    {
        public string code;
        public string access_token;
        public string user_id;
        public string vid;
        public string coupon;
        public bool accepted_terms = true;
    }
}

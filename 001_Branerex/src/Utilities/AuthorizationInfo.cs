namespace Branerex.Utilities
{
    /// <summary>
    /// What a social sign-in (Facebook, Google) gives back: the account's e-mail, its id there and
    /// the access token.
    /// </summary>
    public class AuthorizationInfo
    {
        public string Email { get; set; }
        public string Id { get; set; }
        public string Token { get; set; }
    }
}

/*
 * Distinguishes logging in from signing up, with Login as zero.
 */
namespace Branerex.Enums
{
    public enum AuthenticationType
    {
        Login,
        Signup
    }    
}

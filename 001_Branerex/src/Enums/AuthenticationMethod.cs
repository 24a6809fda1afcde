/*
 * Lists sign-in methods; None is zero and so the default value.
 */
namespace Branerex.Enums
{
    public enum AuthenticationMethod
    {
        None,
        Email,
        Google,
        Facebook
    }
}

/*
 * Password check outcomes; None is zero, alongside the Empty and InvalidLength failures.
 */
namespace Branerex.Enums
{
    public enum PasswordError
    {
        None,
        Empty,
        InvalidLength
    }
}

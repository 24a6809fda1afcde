/*
 * Email check outcomes; None is zero, alongside the Empty and InvalidFormat failures.
 */
namespace Branerex.Enums
{
    public enum EmailError
    {
        None,
        Empty,
        InvalidFormat
    }
}

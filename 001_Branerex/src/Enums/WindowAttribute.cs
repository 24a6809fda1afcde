/*
 * The single member has an explicit value of 20, so adding members cannot shift it.
 */
namespace Branerex.Enums
{
    public enum WindowAttribute
    {
        ImmersiveDarkMode = 20
    }
}

/*
 * Two themes; Light is zero and matches the settings default string.
 */
namespace Branerex.Enums
{
    public enum ThemeType
    {
        Light,
        Dark
    }
}

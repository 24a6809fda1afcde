/*
 * Theme contract with an Initialize method and a read-write current ThemeType.
 */
using Branerex.Enums;

namespace Branerex.Utilities.Theme
{
    public interface IThemeManager
    {
        void Initialize();

        ThemeType CurrentTheme { get; set; }
    }
}

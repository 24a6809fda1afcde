using Branerex.Enums;

namespace Branerex.Events
{
    public class UpdateTheme
    {
        /// <summary>
        /// Left unset, Theme is the zero value of ThemeType.
        /// </summary>
        public ThemeType Theme { get; set; }
    }
}

using Branerex.Enums;

namespace Branerex.Events.UI
{
    public class ApplyTheme
    {
        /// <summary>
        /// Left unset, Theme is the zero value of ThemeType.
        /// </summary>
        public ThemeType Theme { get; set; }
    }
}

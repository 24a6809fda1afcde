/*
 * Declares the user presentation settings: three read-write boolean flags and the selected
 * ThemeType.
 */
using Branerex.Core.Configuration;
using Branerex.Enums;

namespace Branerex.Configuration
{
    public interface IPresentationSettings
    {
        bool NotifyStreaming { get; set; }
        
        bool Verified { get; set; }
        
        bool SydevikPromoOpened { get; set; }

        ThemeType Theme { get; set; }
    }
}

using Caliburn.Micro;
using Branerex.Configuration;
using Branerex.Enums;
using Branerex.Events;

namespace Branerex.Utilities.Theme
{
    /// <summary>
    /// Keeps the theme in IPresentationSettings.Theme and publishes UpdateTheme whenever it is
    /// set, and once on Initialize for the stored value.
    /// </summary>
    public class ThemeManager : IThemeManager
    {
        private readonly IEventAggregator _aggregator;
        private readonly IPresentationSettings _settings;

        public ThemeManager(IEventAggregator aggregator, IPresentationSettings settings)
        {
            _aggregator = aggregator;
            _settings = settings;
        }

        public ThemeType CurrentTheme
        {
            get => _settings.Theme;
            set
            {
                _settings.Theme = value;
                Publish(value);
            }
        }

        public void Initialize()
        {
            Publish(CurrentTheme);
        }

        private void Publish(ThemeType theme)
        {
            // Not awaited: the setter is synchronous, and windows handle the theme on the UI thread.
            _aggregator.PublishOnCurrentThreadAsync(new UpdateTheme { Theme = theme }).ConfigureAwait(false);
        }
    }
}

/*
 * Checks TrafficDataFormatter's byte and duration text: the expected strings show bytes scaled by
 * 1000 (2345678901 is 2.345… × 10⁹, shown as "2.35 GB") and seconds cut down to whole minutes (150
 * s is 2.5 min, shown as "2 min"; 3690 s is 61.5 min, shown as "1 h 1 min").
 */
using System.Globalization;
using System.Threading;
using Branerex.Views.Utils;
using Xunit;

namespace Branerex.Tray.Tests
{
    public class FormatterTests
    {
        public FormatterTests()
        {
            // The expected text uses "." as the decimal point, so the culture is fixed before each
            // test.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Theory]
        [InlineData(0, "0 B")]
        [InlineData(2345678901, "2.35 GB")]
        public void BytesScaleByThousands(long bytes, string text)
        {
            Assert.Equal(text, TrafficDataFormatter.FormatBytes(bytes));
        }

        [Theory]
        [InlineData(0, "0 min")]
        [InlineData(59, "<1 min")]
        [InlineData(150, "2 min")]
        [InlineData(3690, "1 h 1 min")]
        public void TimeShowsMinutesThenHours(long seconds, string text)
        {
            Assert.Equal(text, TrafficDataFormatter.FormatTime(seconds));
        }
    }
}

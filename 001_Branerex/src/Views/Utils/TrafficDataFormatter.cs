/*
 * Turns byte counts and second counts into short display strings, picking the unit from the floor
 * of a logarithm computed by GetPower.
 */
namespace Branerex.Views.Utils {
    using System;

    internal static class TrafficDataFormatter {
        public static string FormatBytes(long bytes) {
            // Base 1000: 1,500,000 bytes gives a logarithm of about 2.06, power 2, divider
            // 1,000,000 and "1.5 MB".
            var power = GetPower(bytes, BaseByte);
            if(power > ByteUnits.Length) {
                return string.Format("{0} b", bytes);
            }

            var divider = Math.Pow(BaseByte, power);
            var transferred = Math.Round(bytes / divider, 2);

            return string.Format("{0} {1}", transferred, ByteUnits[power]);
        }

        public static string FormatTime(long seconds) {
            if (seconds == 0) {
                return "0 min";
            }

            // Base 60: under 60 s gives power 0, 60 to 3599 s gives power 1, and longer times give
            // power 2 or more.
            switch (GetPower(seconds, BaseSecond)) {
                case 0:
                    return "<1 min";
                case 1:
                    return FormatWithMaxMinutes(seconds);
                default:
                    return FormatWithMaxHours(seconds);
            }
        }

        private static int GetPower(long value, int logBase) {
            return (value == 0) ? 0 : (int)Math.Floor(Math.Log(value, logBase)); 
        }

        private static string FormatWithMaxHours(long value) {
            // Minutes are truncated: 3725 s gives "1 h 2 min".
            var hours = value / 3600;
            var minutes = (value % 3600) / 60;

            return string.Format("{0} h {1} min", hours, minutes);
        }

        private static string FormatWithMaxMinutes(long value) {
            // Math.Round rounds halves to even, so 90 s gives 2 min and 150 s also gives 2 min.
            var minutes = (long)Math.Round((double)value / 60);

            return string.Format("{0} min", minutes);
        }

        private const int BaseByte = 1000;
        private const int BaseSecond = 60;

        private static readonly string[] ByteUnits = new[] {
            "B", "KB",
            "MB", "GB",
            "TB", "PB",
            "EB", "ZB"
        };
    }
}

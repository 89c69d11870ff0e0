using System.Globalization;

namespace BrivaVo.Common.Utility
{
    /// <summary>
    /// Date and time texts as the D2C data carries them.
    /// </summary>
    public static class DateTime
    {
        /// <summary>"yyyy-MM-ddTHH:mm:sszzz", e.g. 2024-05-01T09:30:00+09:00.</summary>
        public static string DatetimeStrFormat(DateTimeOffset dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);
        }

        /// <summary>"yyyy-MM-dd".</summary>
        public static string DateStrFormat(DateTimeOffset dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}

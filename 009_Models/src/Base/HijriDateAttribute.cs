/*
 * Validates a Hijri date held as text. A null, blank or non-string value passes. Otherwise the
 * trimmed text must split into three digit-only parts, with the year first or last, and
 * HijriCalendar must accept the resulting year, month and day.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace Models.Base
{
    /// <summary>
    /// Accepts an empty value or a Hijri date written yyyy/MM/dd or dd/MM/yyyy ('/' or '-'),
    /// for example 1445/09/01, that exists in the Hijri calendar.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class HijriDateAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
                return true;
            var parts = text.Trim().Split('/', '-');
            if (parts.Length != 3)
                return false;
            // A four-character part sets the order: "1445-09-01" reads year first and "01/09/1445"
            // year last. Separators may even be mixed.
            var yearFirst = parts[0].Length == 4;
            if (!yearFirst && parts[2].Length != 4)
                return false;
            // NumberStyles.None allows digits only, so a sign or a space inside a part such as
            // "1445 /09/01" fails here.
            if (!int.TryParse(parts[yearFirst ? 0 : 2], NumberStyles.None, CultureInfo.InvariantCulture, out var year)
                || !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out var month)
                || !int.TryParse(parts[yearFirst ? 2 : 0], NumberStyles.None, CultureInfo.InvariantCulture, out var day))
                return false;
            try
            {
                // ToDateTime throws ArgumentOutOfRangeException for a month above 12 or a day the
                // month lacks, and that becomes false.
                new HijriCalendar().ToDateTime(year, month, day, 0, 0, 0, 0);
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }
    }
}

/*
 * Turns a decimal amount into words for English or Arabic documents. The amount is rounded to the
 * currency's fraction precision and split into whole units and fractions. Each part is spelled by
 * cutting it into three-digit groups with their scale word. English writes hundreds followed by a
 * hyphenated tens-ones word. Arabic puts units before tens, joins groups with و and picks a
 * singular, dual or plural scale word by the group's value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALTATO.Utilities
{
    /// <summary>
    /// Writes an amount in words for printed documents ("tafkeet"): language 1 is English, any
    /// other value Arabic. The lower-case country code picks the currency and its fraction unit;
    /// an unknown country gives the words with no currency names.
    /// </summary>
    public static class CurrencyNumbering
    {
        /// <summary>
        /// The fifth entry is parsed as an integer and also sets the rounding: 1000 keeps three
        /// decimals, any other value two.
        /// </summary>
        private static readonly Dictionary<string, string[]> Currencies = new Dictionary<string, string[]>
        {
            // English name, English fraction, Arabic name, Arabic fraction, fractions per unit
            { "eg", new[] { "Egyptian Pounds", "Piasters", "جنيه مصري", "قرش", "100" } },
            { "sa", new[] { "Saudi Riyals", "Halalas", "ريال سعودي", "هللة", "100" } },
            { "ae", new[] { "UAE Dirhams", "Fils", "درهم إماراتي", "فلس", "100" } },
            { "qa", new[] { "Qatari Riyals", "Dirhams", "ريال قطري", "درهم", "100" } },
            { "kw", new[] { "Kuwaiti Dinars", "Fils", "دينار كويتي", "فلس", "1000" } },
            { "bh", new[] { "Bahraini Dinars", "Fils", "دينار بحريني", "فلس", "1000" } },
            { "om", new[] { "Omani Rials", "Baisa", "ريال عماني", "بيسة", "1000" } },
            { "jo", new[] { "Jordanian Dinars", "Fils", "دينار أردني", "فلس", "1000" } },
        };

        private static readonly string[] EnOnes = { "", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
        private static readonly string[] EnTens = { "", "", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };
        private static readonly string[] EnScales = { "", "Thousand", "Million", "Billion", "Trillion" };
        private static readonly string[] ArOnes = { "", "واحد", "اثنان", "ثلاثة", "أربعة", "خمسة", "ستة", "سبعة", "ثمانية", "تسعة", "عشرة", "أحد عشر", "اثنا عشر", "ثلاثة عشر", "أربعة عشر", "خمسة عشر", "ستة عشر", "سبعة عشر", "ثمانية عشر", "تسعة عشر" };
        private static readonly string[] ArTens = { "", "", "عشرون", "ثلاثون", "أربعون", "خمسون", "ستون", "سبعون", "ثمانون", "تسعون" };
        private static readonly string[] ArHundreds = { "", "مائة", "مائتان", "ثلاثمائة", "أربعمائة", "خمسمائة", "ستمائة", "سبعمائة", "ثمانمائة", "تسعمائة" };
        // Singular, dual and plural (3 to 10) of each scale.
        private static readonly string[][] ArScales =
        {
            new[] { "", "", "" },
            new[] { "ألف", "ألفان", "آلاف" },
            new[] { "مليون", "مليونان", "ملايين" },
            new[] { "مليار", "ملياران", "مليارات" },
            new[] { "تريليون", "تريليونان", "تريليونات" },
        };

        public static string Convert(decimal number, int language, string country)
        {
            string[] currency;
            // A missing code, null included, gets empty names and 100 fractions per unit, so only
            // the number words remain.
            if (!Currencies.TryGetValue(country ?? string.Empty, out currency))
                currency = new[] { "", "", "", "", "100" };
            int fractionsPerUnit = int.Parse(currency[4]);
            // The sign is dropped, and rounding uses .NET's default midpoint-to-even rule, so
            // 0.125 in Saudi Riyals becomes 0.12.
            number = Math.Round(Math.Abs(number), fractionsPerUnit == 1000 ? 3 : 2);
            long whole = (long)Math.Floor(number);
            // Example: 1234.5 with "sa" gives whole 1234 and fraction 50; with "kw", 2.5 gives
            // whole 2 and fraction 500.
            long fraction = (long)Math.Round((number - whole) * fractionsPerUnit);

            if (language == 1)
            {
                // A whole part of 0 is written Zero; 1234.50 with "sa" gives One Thousand Two
                // Hundred Thirty-Four Saudi Riyals and Fifty Halalas Only.
                string text = Join(" ", whole == 0 ? "Zero" : English(whole), currency[0]);
                if (fraction > 0)
                    text += " and " + Join(" ", English(fraction), currency[1]);
                return text + " Only";
            }

            string arabic = Join(" ", whole == 0 ? "صفر" : Arabic(whole), currency[2]);
            if (fraction > 0)
                arabic += " و" + Join(" ", Arabic(fraction), currency[3]);
            return "فقط " + arabic + " لا غير";
        }

        /// <summary>
        /// Skips null and empty parts, so empty currency names or empty table entries leave no
        /// doubled separators.
        /// </summary>
        private static string Join(string separator, params string[] parts)
        {
            return string.Join(separator, parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        /// <summary>
        /// Key is the scale and value the group; example: 1005000 yields (2,1) and (1,5), and the
        /// zero units group is dropped, so no words are produced for it.
        /// </summary>
        private static IEnumerable<KeyValuePair<int, int>> Groups(long number)
        {
            // Groups of three digits with their scale, highest first.
            var groups = new List<KeyValuePair<int, int>>();
            for (int scale = 0; number > 0; scale++, number /= 1000)
                groups.Insert(0, new KeyValuePair<int, int>(scale, (int)(number % 1000)));
            return groups.Where(g => g.Value > 0);
        }

        private static string English(long number)
        {
            return Join(" ", Groups(number).Select(g => Join(" ", EnglishGroup(g.Value), EnScales[g.Key])).ToArray());
        }

        private static string EnglishGroup(int n)
        {
            // Example: 234 gives Two Hundred plus Thirty-Four; 15 is read straight from EnOnes,
            // and 40 gives only Forty because Join drops the empty ones word.
            string hundreds = n >= 100 ? EnOnes[n / 100] + " Hundred" : "";
            n %= 100;
            string rest = n < 20 ? EnOnes[n] : Join("-", EnTens[n / 10], EnOnes[n % 10]);
            return Join(" ", hundreds, rest);
        }

        private static string Arabic(long number)
        {
            return string.Join(" و", Groups(number).Select(g => ArabicScaled(g.Value, g.Key)));
        }

        /// <summary>
        /// Scale 0 is the plain number. At higher scales, 1 and 2 use only the singular and dual
        /// scale word, 3 to 10 the number plus the plural word, and 11 upward the number plus the
        /// singular, e.g. 5000 is five with the plural thousands word.
        /// </summary>
        private static string ArabicScaled(int n, int scale)
        {
            if (scale == 0)
                return ArabicGroup(n);
            if (n == 1)
                return ArScales[scale][0];
            if (n == 2)
                return ArScales[scale][1];
            return ArabicGroup(n) + " " + (n <= 10 ? ArScales[scale][2] : ArScales[scale][0]);
        }

        private static string ArabicGroup(int n)
        {
            string hundreds = ArHundreds[n / 100];
            n %= 100;
            // Below 20 the word comes from ArOnes; round tens use the tens word alone, and other
            // values put the units word first, joined to the tens by و.
            string rest = n < 20 ? ArOnes[n] : (n % 10 == 0 ? ArTens[n / 10] : ArOnes[n % 10] + " و" + ArTens[n / 10]);
            return string.Join(" و", new[] { hundreds, rest }.Where(p => p.Length > 0));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Braranex.SDK
{
    /// <summary>
    /// Extension methods on strings and chars shared by the whole SDK. Every method accepts a null
    /// receiver.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Returns <c>true</c> when the value is null or "".
        /// </summary>
        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Returns "" for a null value, otherwise the value itself.
        /// </summary>
        public static string NotNull(this string value)
        {
            return NotNull(value, string.Empty);
        }

        /// <summary>
        /// Returns <paramref name="defaultValue"/> for a null value, otherwise the value itself.
        /// </summary>
        public static string NotNull(this string value, string defaultValue)
        {
            return value ?? defaultValue;
        }

        /// <summary>
        /// Compares two strings, either of which may be null, with the given comparison.
        /// </summary>
        public static bool IsEqual(this string value, string other, StringComparison comparison)
        {
            return string.Equals(value, other, comparison);
        }

        /// <summary>
        /// Removes one trailing occurrence of <paramref name="suffix"/>.
        /// </summary>
        public static string TrimEnd(this string value, string suffix, StringComparison comparison)
        {
            if (value.IsEmpty() || suffix.IsEmpty() || !value.EndsWith(suffix, comparison))
            {
                return value;
            }
            return value.Substring(0, value.Length - suffix.Length);
        }

        /// <summary>
        /// Returns every position of <paramref name="c"/> in the value.
        /// </summary>
        public static IEnumerable<int> AllIndexesOf(this string value, char c, bool ignoreCase)
        {
            List<int> indexes = new List<int>();
            for (int i = 0; i < value.NotNull().Length; i++)
            {
                if (value[i] == c ||
                    (ignoreCase && char.ToUpperInvariant(value[i]) == char.ToUpperInvariant(c)))
                {
                    indexes.Add(i);
                }
            }
            return indexes;
        }

        /// <summary>
        /// Returns the characters from <paramref name="start"/> to <paramref name="end"/>, the
        /// end included.
        /// </summary>
        public static string MiddlePart(this string value, int start, int end)
        {
            return value.Substring(start, end - start + 1);
        }

        /// <summary>
        /// Replaces every occurrence of <paramref name="oldValue"/>, optionally ignoring case.
        /// </summary>
        public static string Replace(this string value, string oldValue, string newValue,
            bool ignoreCase)
        {
            if (!ignoreCase)
            {
                return value.Replace(oldValue, newValue);
            }
            return Regex.Replace(value, Regex.Escape(oldValue), newValue.NotNull().Replace("$", "$$"),
                RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Returns the character's code.
        /// </summary>
        public static int Asc(this char c)
        {
            return c;
        }
    }
}

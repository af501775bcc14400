using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Fentenex.Quavodor.Core.Utils.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Validates if the given string is contained in the current string using the declared string comparison
        /// </summary>
        /// <returns>Returns a boolean value to determine if string is matched.</returns>
        /// <param name="toCheck">The string that needs to be checked.</param>
        /// <param name="comp">The string comparison value.</param>
        public static bool Contains(this string source, string toCheck, System.StringComparison comp)
        {
            return source.IndexOf(toCheck, comp) >= 0;
        }
        /// <summary>
        /// Validates if the given string is contained in the current string ignoring the case sensitivity 
        /// </summary>
        /// <returns>Returns a boolean value to determine if string is matched.</returns>
        /// <param name="toCheck">The string that needs to be checked.</param>
        public static bool ContainsIgnoreCase(this string source, string toCheck)
        {
            if (string.IsNullOrEmpty(source))
            {
                return false;
            }
            // The trimmed check means whitespace-only text matches any non-empty source.
            return source.IndexOf(toCheck.Trim(), System.StringComparison.OrdinalIgnoreCase) >= 0;
        }
        /// <summary>
        /// Validates if the given string is equal to the current string ignoring the case sensitivity.
        /// </summary>
        /// <returns>Returns a boolean value to check if both the strings are equal</returns>
        /// <param name="toCheck">The string that needs to be checked.</param>
        public static bool EqualsIgnoreCase(this string source, string toCheck)
        {
            return source.Equals(toCheck, System.StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Converts the given string value to Azure Datetime
        /// </summary>
        /// <returns>Returns a DateTime value</returns>
        public static System.DateTime ToAzureDateTime(this string source)
        {
            System.DateTime result;
            // A fixed culture keeps parsing the same on every device. Failed or null input yields
            // MinValue, which callers must check for.
            var parsed = System.DateTime.TryParse(source, new System.Globalization.CultureInfo("en"), System.Globalization.DateTimeStyles.None, out result);
            if (parsed)
            {
                return result;
            }
            return System.DateTime.MinValue;
        }
        /// <summary>
        /// Converts the current string value to a valid file name.
        /// </summary>
        /// <returns>Returns a string value that contains the valid file name.</returns>
        public static string MakeValidFileName(this string name)
        {
            string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            // Trailing dots, with any invalid characters just before them, become one "_", and
            // each run of invalid characters becomes one "_". For example, "a:b.." becomes "a_b_".
            string invalidReStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidChars);
            return Regex.Replace(name, invalidReStr, "_");
        }
        /// <summary>
        /// Parses the tags from the content
        /// </summary>
        /// <returns>Returns a list of entities.</returns>
        /// <param name="content">The content.</param>
        /// <param name="tags">The list of tags that needs to be parsed from the content.</param>
        public static List<string> ParseTags(this string content, List<string> tags)
        {
            // Splits content into text pieces and the tags themselves, in order, e.g. "a<b>c" with
            // tags ["<b>"] gives ["a", "<b>", "c"]. Empty content gives an empty list. Every tag
            // must be non-empty, since an empty tag matches at 0 and the loop would not advance.
            List<string> entities = new List<string>();
            while (content.Length > 0)
            {
                var results = IndexOfAny(content, tags);
                content = RemoveEntity(content, results.Index, entities);
                // Adds the matched tag as its own entry and removes it. With no match the tag is
                // empty, so nothing changes and the now empty content ends the loop.
                content = RemoveEntity(content, results.Tag.Length, entities);
            }
            return entities;
        }

        static string RemoveEntity(string content, int index, List<string> entities)
        {
            var entity = content.Substring(0, index);
            if (!string.IsNullOrEmpty(entity))
            {
                entities.Add(entity);
                content = content.Substring(index);
            }
            return content;
        }

        static IndexResult IndexOfAny(string content, List<string> tags)
        {
            // No match leaves index at the end and an empty tag, so the caller takes the rest of
            // the content as one piece.
            int index = content.Length;
            string tag = string.Empty;
            for (int i = 0; i < tags.Count; i++)
            {
                var current = content.IndexOf(tags[i], System.StringComparison.Ordinal);
                // Strict less-than means that when two tags start at the same place, the one
                // listed first wins.
                if (current > -1 && current < index)
                {
                    index = current;
                    tag = tags[i];
                }
            }
            return new IndexResult { Index = index, Tag = tag };
        }
        class IndexResult
        {
            public int Index { get; set; }
            public string Tag { get; set; }
        }
    }
}

/*
 * Splits text such as "\"12345\" B" into number "12345" and issue "B", with quotes removed. Equal
 * compares two texts on both parts, and Family builds a family code.
 */
using System;

namespace ZalneVan
{
    public class Drawing
    {
        public static string Number(string text)
        {
            if (text == null) text = string.Empty;

            string temp = text.TrimStart();
            // Only the first space matters; with no space, the whole trimmed text is the number.
            int index = temp.IndexOf(' ');

            if (index == -1)
                return temp.Replace("\"", string.Empty).Trim();

            return temp.Substring(0, index).Replace("\"", string.Empty).Trim();
        }

        public static string Issue(string text)
        {
            if (text == null) text = string.Empty;

            string temp = text.TrimStart();

            // A single token has no issue, so the result is empty.
            if (temp.TrimStart().LastIndexOf(' ') == -1)
                return string.Empty;

            return temp.Substring(temp.LastIndexOf(' ') + 1).Replace("\"", string.Empty).Trim();
        }

        public static string Family(string text)
        {
            // Skips the first character and keeps the next five: "X39801AB" gives "39801000".
            return text.Substring(1, 5) + "000";
        }

        public static bool Equal(string a, string b)
        {
            return (Number(a) == Number(b)) && (Issue(a) == Issue(b));
        }
    }
}

namespace Shared
{
    /// <summary>
    /// The terminator TextBuffer writes after each value, and the escaping that keeps a value from
    /// holding it: a backslash doubles, a terminator becomes backslash-zero.
    /// </summary>
    internal static class NameUnescaper
    {
        internal const string string1 = "\0";

        internal static string replaceStrings(string value)
        {
            return value.Replace("\\", "\\\\").Replace(string1, "\\0");
        }
    }
}

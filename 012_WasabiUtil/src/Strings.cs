using System;

namespace Wasabi.Util
{
    public static class Strings
    {
        public enum ProcessDisplayNameMode
        {
            RemoveNonEscapedCharacters,
            EscapeNonEscapedCharacters,
        }

        #region Public methods
        /// <summary>
        /// <para>Escapes any backslashes or quotes in a string.</para>
        /// <para>Example:</para>
        /// <para>
        /// <code FormattingStyle="NoVariableKeywords">ProcessDisplayName(@"I said ""Hello, my name is C:\Temp"".", ProcessDisplayNameMode.EscapeNonEscapedCharacters)</code>
        /// gives
        /// <code>"I said \"Hello, my name is C:\\Temp\"."</code>
        /// </para>
        /// <para>and
        /// <code FormattingStyle="NoVariableKeywords">ProcessDisplayName(@"I said ""Hello, my name is C:\Temp""", ProcessDisplayNameMode.RemoveNonEscapedCharacters)</code>
        /// gives
        /// <code>I said Hello, my name is C:Temp</code>
        /// </para>
        /// </summary>
        /// <param name="s">The string to process.</param>
        /// <param name="mode">Should non-escaped characters be removed or escaped?</param>
        /// <returns>The processed string.</returns>
        public static string ProcessDisplayName(string s, ProcessDisplayNameMode mode)
        {
            // s must not be null, or IndexOf throws. An empty string comes back unchanged.
            int searchStart = 0;
            int i;

            // escape backslashes: \ becomes \\ unless followed by a backslash (\\ -> \\) or quote (\" -> \")

            while ((i = s.IndexOf('\\', searchStart)) >= 0)
            {
                // A lone backslash is one at the end of the string, or one followed by anything
                // other than a backslash or quote.
                if (i == s.Length - 1 || (s[i + 1] != '\\' && s[i + 1] != '"'))
                {
                    // After a Remove, searchStart stays put, so the character that shifts into
                    // position i is checked next.
                    if (mode == ProcessDisplayNameMode.RemoveNonEscapedCharacters)
                        s = s.Remove(i, 1);
                    else
                    {
                        s = s.Insert(i, @"\");
                        // Skip the new pair, so the original backslash is not seen again as lone.
                        searchStart = i + 2;
                    }
                }
                else
                    searchStart = i + 2;
            }

            // escape quotes: " becomes \" unless preceded by a backslash (\" -> \")

            searchStart = 0;

            // In escape mode, searchStart is not advanced after an Insert. The same quote is found
            // again at i + 1, now preceded by a backslash, so the else branch moves past it.
            while ((i = s.IndexOf('"', searchStart)) >= 0)
            {
                if (i == 0 || s[i-1] != '\\')
                {
                    if (mode == ProcessDisplayNameMode.RemoveNonEscapedCharacters)
                        s = s.Remove(i, 1);
                    else
                        s = s.Insert(i, @"\");
                }
                else
                    searchStart = i + 1;
            }

            return s;
        }
        #endregion // Public methods
    }
}

/*
 * Checks SQL fragments and names before they go into queries by running them through CSqlParser
 * under a named context, and remembers each success. Every AssertValidX entry point funnels into
 * AssertValid or AssertValidIdentifier. Table names also pass through GetName and a deny list, and
 * JOIN ON text is further checked, through GetAlias and GetTokenDict, for which table aliases it
 * mentions. Five static dictionaries hold these results for all callers, each locked with Monitor
 * on itself. An entry is written only after its check succeeds, so failing input is parsed again
 * and throws on every call.
 */
#define TypeSafeQuery

using System;
using System.Collections;
using System.Collections.Generic;

using System.Text;
using System.Threading;
using ObdaLor.DrataRa.Exception;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database
{
    class CSqlValidator
    {
        /// <summary>
        /// Cache from the exact table text passed in to the name part returned by ParseTableName.
        /// </summary>
        private static WasabiDictionary<string> dictName = null;
        /// <summary>
        /// Cache from the exact table text to its alias, or to its name when there is no alias.
        /// </summary>
        private static WasabiDictionary<string> dictAlias = null;
        /// <summary>
        /// Cache from SQL text to the set of its lowercased tokens, used by the JOIN ON reference
        /// checks.
        /// </summary>
        private static WasabiDictionary<WasabiDictionary<bool>> dictdictTokens = null;
        /// <summary>
        /// Set of identifiers that have already matched the identifier pattern.
        /// </summary>
        private static WasabiDictionary<bool> dictValidIdentifier = null;
        /// <summary>
        /// Set of "type$$text" keys that have already parsed completely under that type.
        /// </summary>
        private static WasabiDictionary<bool> dictValidParse = null;

        static CSqlValidator()
        {
            dictName = new WasabiDictionary<string>();
            dictAlias = new WasabiDictionary<string>();
            dictdictTokens = new WasabiDictionary<WasabiDictionary<bool>>();
            dictValidIdentifier = new WasabiDictionary<bool>();
            dictValidParse = new WasabiDictionary<bool>();
        }

        internal static void AssertValidTableName(string s)
        {
            // The identifier check runs first, then the deny list.
            AssertValidIdentifier(s);
            AssertAllowedTable(s);
        }

        internal static void AssertValidParameterName(string s)
        {
            AssertValidIdentifier(s);
        }

        internal static void AssertValidColumnName(string s)
        {
            AssertValidIdentifier(s);
        }

        internal static void AssertValidTableColumn(string s)
        {
            // This and the following value, expression and list checks all delegate to
            // AssertValid. The string passed selects the parser entry point in its switch.
            AssertValid(s, "column");
        }

        internal static void AssertValidInsertValue(string s)
        {
            AssertValid(s, "insertvalue");
        }

        internal static void AssertValidUpdateValue(string s)
        {
            AssertValid(s, "updatevalue");
        }

        internal static void AssertValidExpression(string s)
        {
            AssertValid(s, "expression");
        }

        internal static void AssertValidSelectList(string s)
        {
            AssertValid(s, "SELECT");
        }

        internal static void AssertValidWhereList(string s)
        {
            AssertValid(s, "WHERE");
        }

        /// <summary>
        /// A JOIN ON condition is accepted only if it parses as a boolean expression, the right
        /// alias is not already a left alias, and it mentions exactly one left alias and the right
        /// alias. Example: left ["users AS u", "orders"], right "items AS i", condition "u.id =
        /// i.uid". The aliases are u, orders and i; the tokens include u and i but not orders, so
        /// it passes.
        /// </summary>
        internal static void AssertValidJoinOnList(string s, IList listsTablesLeft, string sTableRight)
        {
            //// These are the expressions used in JOIN ON clauses.

            string sAliasRight = null;
            string sTableLeft = null;
            IEnumerator iE = null;
            WasabiDictionary<bool> dictTokens = null;
            ArrayList listAliasesLeft = null;
            IEnumerator iE2 = null;

            string sAlias = null;
            StringBuilder s2 = null;
            ArrayList alQuotedStrings = null;
            int t1 = 0;
            int t4 = 0;
            int t2 = 0;

            bool fMatch = false;
            int nTokens = 0;

            //// Verify that the expression is valid
            AssertValid(s, "JOIN ON");


            // Both sides are lowercased before comparing, so a duplicate alias is caught whatever
            // its case. The left text is lowercased before GetAlias, so its cache entry is keyed
            // on that lowercased text.
            sAliasRight = GetAlias(sTableRight);

            iE = listsTablesLeft.GetEnumerator();

            while (iE.MoveNext())
            {
                sTableLeft = (string)iE.Current;
                if (GetAlias(__Global.__Current.LCaseInvariant(sTableLeft)) == __Global.__Current.LCaseInvariant(sAliasRight))
                {
                    throw new DrataRaException((
                        Strings.FormatString("Invalid syntax: Join table \"{0}\" already exists.",
                                           sAliasRight)));
                }
            }



            // Membership is tested against the lowercased token set, so any token in the condition
            // equal to an alias counts as a reference, in any case.
            dictTokens = GetTokenDict(s);

            listAliasesLeft = new ArrayList();

            iE2 = listsTablesLeft.GetEnumerator();
            while (iE2.MoveNext())
            {
                sTableLeft = (string)iE2.Current;

                sAlias = GetAlias(sTableLeft);
                // The lookup uses the lowercased alias, but the original-case alias is what gets
                // collected for the error message.
                if (dictTokens[__Global.__Current.LCaseInvariant(sAlias)])
                {
                    listAliasesLeft.Add(sAlias);
                }
            }


            // When no left alias is referenced, the error lists every left alias so the caller
            // sees which ones would satisfy the check.
            if (listAliasesLeft.Count == 0)
            {
                s2 = new StringBuilder();
                alQuotedStrings = new ArrayList();

                fMatch = false;



                // t1 counts from 0 to Count - 1 in steps of 1, with ", " between aliases.
                for (t1 = 0, t4 = listsTablesLeft.Count - 1, t2 = 1; t2 > 0 ? t1 <= t4 : t1 >= t4; t1 += t2)
                {
                    if (t1 > 0)
                    {
                        s2.Append(", ");
                    }

                    s2.Append(GetAlias(Conversion.CStr(listsTablesLeft[t1])));

                }
                throw new DrataRaException((
                    Strings.FormatString("Invalid syntax: JOIN ON clause must include one column from each side of the join (must explicitly reference one of the following: {0})",
                                       s2.ToString())));
            }
            else if (listAliasesLeft.Count > 1)
            {
                // Two or more referenced left aliases mean the condition spans several left
                // tables, which is refused.
                throw new DrataRaException((
                    Strings.FormatString("Invalid syntax: JOIN ON clause may only reference one table from each side of the join (multiple tables referenced from left side: {0})",
                                       Strings.Join(listAliasesLeft, ", "))));
            }

            nTokens = dictTokens.Count;
            // The right alias must appear as well. Its error includes the token count and the raw
            // condition.
            fMatch = dictTokens[__Global.__Current.LCaseInvariant(sAliasRight)];

            if (!fMatch)
            {
                throw new DrataRaException((
                    Strings.FormatString("Invalid syntax: JOIN ON clause must include one column from each side of the join ({0} not explicitly referenced). Token dictionary contains {1} tokens. \"{2}\"",
                                       sAliasRight, nTokens, s)));
            }
        }

        internal static void AssertValidIndexColumnList(string s)
        {
            AssertValid(s, "INDEX");
        }

        internal static void AssertValidOrderByList(string s)
        {
            AssertValid(s, "ORDER BY");
        }

        internal static void AssertValidGroupByList(string s)
        {
            AssertValid(s, "GROUP BY");
        }

        /// <summary>
        /// Any parse exception becomes false. The token list is still advanced past whatever was
        /// consumed before the failure.
        /// </summary>
        internal static bool TryParseTableColumn(CSqlTokenList tokens)
        {
            bool ret = false;


            try
            {
                CSqlParser.ParseTableColumn(tokens);
                ret = true;
            }
            catch (System.Exception)
            {
                ret = false;
            }


            return ret;
        }

        internal static void AssertAllowedTable(string sTable)
        {
            string sName = null;


            // Only the name part is checked, so "Setting AS s" is denied through its name
            // "Setting".
            sName = GetName(sTable);
            if (IsDisallowedTableName(sName))
            {
                throw new ArgumentException(Strings.FormatString("Access to the \"{0}\" table is denied.", sName));
            }
        }

        internal static bool IsDisallowedTableName(string sName)
        {
            bool ret = false;

            // The name is lowercased before each of the three comparisons, so the match ignores
            // case.
            ret = __Global.__Current.LCaseInvariant(sName) == "setting" || __Global.__Current.LCaseInvariant(sName) == "mailbox" || __Global.__Current.LCaseInvariant(sName) == "passwordresetcode";


            return ret;
        }

        internal static string GetName(string sTable)
        {
            object syncDictName = null;
            string sName = null;

            string ret = null;

            // The cache object is the lock, and it is held across tokenizing and parsing, so
            // concurrent lookups wait on one another.
            syncDictName = dictName;
            Monitor.Enter(syncDictName);
            try
            {

                if (dictName.Exists(sTable))
                {
                    ret = dictName[sTable];
                    return ret;
                }

                // If tokenizing or parsing throws, the exception leaves through the finally and
                // nothing is cached.
                sName = CSqlParser.ParseTableName(CSqlTokenizer.TokenizeSql(sTable));
                dictName[sTable] = sName;

                ret = sName;
            }
            finally { Monitor.Exit(syncDictName); }

            return ret;
        }

        internal static string GetAlias(string sTable)
        {
            object syncDictAlias = null;
            string sAlias = null;

            string ret = null;

            syncDictAlias = dictAlias;
            Monitor.Enter(syncDictAlias);
            try
            {

                if (dictAlias.Exists(sTable))
                {
                    ret = dictAlias[sTable];
                    return ret;
                }

                // The cached value is the alias when AS is present, otherwise the table name.
                sAlias = CSqlParser.ParseTableAlias(CSqlTokenizer.TokenizeSql(sTable));
                dictAlias[sTable] = sAlias;

                ret = sAlias;
            }
            finally { Monitor.Exit(syncDictAlias); }

            return ret;
        }

        internal static WasabiDictionary<bool> GetTokenDict(string sSql)
        {
            object syncDictdictTokens = null;
            WasabiDictionary<bool> dictTokens = null;
            CSqlTokenList tokens = null;
            string sToken = null;

            WasabiDictionary<bool> ret = null;

            syncDictdictTokens = dictdictTokens;
            Monitor.Enter(syncDictdictTokens);
            try
            {

                if (dictdictTokens.Exists(sSql))
                {
                    // The cached dictionary instance itself is returned, so every caller of the
                    // same text shares one object and must only read it.
                    ret = dictdictTokens[sSql];
                    return ret;
                }

                dictTokens = new WasabiDictionary<bool>();

                tokens = CSqlTokenizer.TokenizeSql(sSql);
                // Every non-empty token is stored lowercased as a key with the value true.
                // Duplicates simply overwrite.
                while (!tokens.EOF())
                {
                    sToken = tokens.SafeGetNext();

                    if (!__Global.__Current.IsNothingOrEmpty(sToken))
                    {
                        dictTokens[__Global.__Current.LCaseInvariant(sToken)] = true;
                    }

                    tokens.MoveNext();
                }


                dictdictTokens[sSql] = dictTokens;
                ret = dictTokens;
            }
            finally { Monitor.Exit(syncDictdictTokens); }


            return ret;
        }

        internal static void AssertValidIdentifier(string s)
        {
            object syncDictValidIdentifier = null;

            syncDictValidIdentifier = dictValidIdentifier;
            Monitor.Enter(syncDictValidIdentifier);
            try
            {

                // A string that has already passed returns at once without running the pattern
                // again.
                if (dictValidIdentifier.Exists(s))
                {
                    return;
                }

                // On a mismatch the throw comes before the cache write.
                if (!__Global.__Current.GetCachedReIdentifier().IsMatch(s))
                {
                    throw new ArgumentException((
                        Strings.FormatString("Invalid identifier '{0}': Identifiers must start with a letter or underscore, and contain only letters, underscores, and digits.",
                                           s)));
                }

                dictValidIdentifier[s] = true;
            }
            finally { Monitor.Exit(syncDictValidIdentifier); }
        }

        internal static void AssertValid(string s, string sType)
        {
            string sKey = null;
            object syncDictValidParse = null;
            CSqlTokenList tokens = null; ;

            // The type is part of the key because the same text can pass in one context and fail
            // in another. "name" passes under WHERE but fails under ORDER BY, which needs
            // "t.name".
            sKey = sType + "$$" + s;

            syncDictValidParse = dictValidParse;
            Monitor.Enter(syncDictValidParse);
            try
            {

                if (dictValidParse.Exists(sKey))
                {
                    return;
                }

                tokens = CSqlTokenizer.TokenizeSql(s);

                // Each type picks one parser entry point. JOIN ON and WHERE share the boolean
                // grammar.
                switch (sType)
                {
                    case "SELECT":
                        {
                            CSqlParser.ParseSelectList(tokens);
                        }
                        break;
                    case "JOIN ON":
                        {
                            CSqlParser.ParseBoolExpression(tokens);
                        }
                        break;
                    case "WHERE":
                        {
                            CSqlParser.ParseBoolExpression(tokens);
                        }
                        break;
                    case "ORDER BY":
                        {
                            CSqlParser.ParseOrderByList(tokens);
                        }
                        break;
                    case "GROUP BY":
                        {
                            CSqlParser.ParseGroupByList(tokens);
                        }
                        break;
                    case "INDEX":
                        {
                            CSqlParser.ParseIndexList(tokens);
                        }
                        break;
                    case "column":
                        {
                            CSqlParser.ParseColumn(tokens);
                        }
                        break;
                    case "updatevalue":
                        {
                            // updatevalue turns the insert flag off and insertvalue turns it on,
                            // so an update value may reference columns but an insert value may
                            // not.
                            CSqlParser.ParseExpression(tokens, null, false);
                        }
                        break;
                    case "insertvalue":
                        {
                            CSqlParser.ParseExpression(tokens, null, true);
                        }
                        break;
                    case "expression":
                        {
                            CSqlParser.ParseExpression(tokens);
                        }
                        break;
                }


                // The parsers stop at the first token they cannot use, so leftover tokens mean
                // trailing text. "a, b c" as a SELECT list stops before "c", and the error quotes
                // the unread rest.
                if (!tokens.EOF())
                {
                    throw new ArgumentException(Strings
                                                .FormatString("Invalid {0} expression '{1}':  Invalid syntax near '{2}'",
                                                    sType, s, tokens.SafeGetRest()));
                }

                // Only a complete parse reaches the cache write.
                dictValidParse[sKey] = true;
            }
            finally { Monitor.Exit(syncDictValidParse); }
        }
    }
}

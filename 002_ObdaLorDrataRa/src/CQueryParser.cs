namespace ObdaLor.DrataRa
{
    using Wasabi.Runtime;
    using System.Collections;
    using System.Text;
    using ObdaLor.Ferret;

    /// <summary>
    /// CQueryParser - provides support to parse simple boolean logic text queries
    /// using simple query syntax. First, each query is passed through a lexer which
    /// generates tokens to feed the parser. When the parser has tokens for a correctly
    /// formed query, it generates a list of tokens which represents that query.
    /// 
    /// These tokens are then read by the back-end database ASP pages directly
    /// to turn them into appropriate SQL queries. The modularity of this
    /// implementation will make it very easy to switch back-ends as necessary
    /// in the future.
    /// </summary>
    class CQueryParser
    {
        /// <summary>
        /// After Parse this is either null or the root token, which the parser wraps in a group
        /// whenever the top level holds more than one token.
        /// </summary>
        public CQueryToken oToken; /// The root of the token list

        /// <summary>
        /// Filled with every axis name seen during the last parse, lower-cased; it is rebuilt for
        /// each query that is not already cached.
        /// </summary>
        public WasabiDictionary<bool> dictAxis;

        /// <summary>
        /// Keyed by the raw query text. Failed parses are cached as null, so repeating a bad query
        /// returns false without parsing again.
        /// </summary>
        private Hashtable hashParse; /// Cache results so we don't repeat things unnecesarily

        /// <summary>
        /// Keyed by the raw query text, holding the axis dictionary built for each cached parse.
        /// </summary>
        private Hashtable hashAxis;

        /// <summary>
        /// Constructor
        /// </summary>
        public CQueryParser()
        {
        }

        /// <summary>
        /// Strip quotes from the beginning and end of a string
        /// </summary>
        private string StripQuotes(string s)
        {
            string sRet;
            int hi;
            bool fDouble;
            bool fSingle;
            bool fFancy;
            string ss;

            ss = s;
            hi = Strings.Len(ss);
            // CharAt is 1-based here, so index 1 is the first character and hi is the last.
            fDouble = (Strings.CharAt(ss, 1) == '\"');
            fSingle = (Strings.CharAt(ss, 1) == '\'');
            fFancy = (Conversion.CStr(Strings.CharAt(ss, 1)) == __Global.__Current.OpenFancyQuote());
            if ((fDouble || fSingle || fFancy))
            {
                hi = hi - 1;
                if ((hi == 0))
                {
                    ss = "";
                }
                else
                {
                    // Right(ss, hi) after decrementing hi drops only the first character; for
                    // "\"ab\"" (length 4) this gives "ab\"" with hi now 3.
                    ss = Strings.Right(ss, hi);
                }
            }
            // The closing quote must match the opening kind; a string that opens with " but ends
            // with ' keeps its last character.
            fDouble = (fDouble && (Strings.CharAt(ss, hi) == '\"'));
            fSingle = (fSingle && (Strings.CharAt(ss, hi) == '\''));
            fFancy = (fFancy && (Conversion.CStr(Strings.CharAt(ss, hi)) == __Global.__Current.CloseFancyQuote()));
            // The check on hi stops a lone quote character, already emptied above, from being
            // trimmed a second time.
            if (((hi != 0) && (fDouble || fSingle || fFancy)))
            {
                hi = hi - 1;
                if ((hi == 0))
                {
                    ss = "";
                }
                else
                {
                    ss = Strings.Left(ss, hi);
                }
            }
            // Escaped inner quotes are unescaped only for the quote kind that wrapped the value,
            // reversing what QuoteValue writes for values containing both kinds.
            if (fDouble)
            {
                ss = Strings.Replace(ss, "\\\"", "\"", null, null, null);
            }
            else if (fSingle)
            {
                ss = Strings.Replace(ss, "\\\'", "\'", null, null, null);
            }
            sRet = ss;
            return sRet;
        }

        private CQueryToken MaybeWrapInGroup(CQueryToken oToken)
        {
            CQueryToken oRet;
            CQueryToken newToken;
            // A single token needs no group; a chain of two or more is put under a new type 5
            // token so it can be treated as one operand.
            if (oToken.oNext == null)
            {
                oRet = oToken;
            }
            else
            {
                newToken = new CQueryToken();
                newToken.nType = 5;
                newToken.oParam = oToken;
                oRet = newToken;
            }
            return oRet;
        }


        /// <summary>
        /// QueryTokenFromSearchToken. This function converts a token from the Ferret search parser to
        /// a CQueryToken.
        /// </summary>
        private CQueryToken QueryTokenFromSearchToken(SearchToken searchToken)
        {
            CQueryToken newToken;
            CQueryToken t, ret;
            CQueryToken u, v;
            if ((searchToken.type == TokenType.QT_AND))
            {
                t = QueryTokenFromSearchToken(searchToken.leftchild);
                u = QueryTokenFromSearchToken(searchToken.rightchild);
                // AND is shown as adjacency: the right chain is attached to the end of the left
                // chain with no operator token between them.
                v = t;
                while ((v.oNext != null))
                {
                    v = v.oNext;
                }
                v.oNext = u;
                ret = t;
            }
            else if ((searchToken.type == TokenType.QT_OR))
            {
                t = QueryTokenFromSearchToken(searchToken.leftchild);
                u = QueryTokenFromSearchToken(searchToken.rightchild);
                // Each side is grouped first so that an OR between two AND chains keeps its
                // precedence, e.g. (a b) OR c rather than a b OR c.
                t = MaybeWrapInGroup(t);
                u = MaybeWrapInGroup(u);
                v = t;
                newToken = new CQueryToken();
                newToken.nType = 7;
                while ((v.oNext != null))
                {
                    v = v.oNext;
                }
                v.oNext = newToken;
                newToken.oNext = u;
                // The result t -> OR -> u is itself a chain, so it is wrapped again to act as one
                // operand when it is part of a larger AND.
                ret = MaybeWrapInGroup(t);
            }
            else if ((searchToken.type == TokenType.QT_NOT))
            {
                newToken = new CQueryToken();
                newToken.nType = 6;
                // The negated operand is grouped so that the NOT token's single oNext covers the
                // whole subexpression.
                newToken.oNext = MaybeWrapInGroup(QueryTokenFromSearchToken(searchToken.leftchild));
                ret = newToken;
            }
            else if ((searchToken.type == TokenType.QT_AXIS))
            {
                newToken = new CQueryToken();
                newToken.nType = 0;
                newToken.sAxis = Strings.LCase(searchToken.axis);
                newToken.sValue = this.StripQuotes(searchToken.value);
                // Records the axis so HasAxis and AxisValue can answer without walking the tree.
                this.dictAxis[newToken.sAxis] = true;
                ret = newToken;
            }
            else if ((searchToken.type == TokenType.QT_TEXT))
            {
                newToken = new CQueryToken();
                newToken.nType = 3;
                newToken.sValue = this.StripQuotes(searchToken.value);
                ret = newToken;
            }
            else if ((searchToken.type == TokenType.QT_STRING))
            {
                newToken = new CQueryToken();
                newToken.nType = 4;
                newToken.sValue = this.StripQuotes(searchToken.value);
                ret = newToken;
            }
            else
            {
                // Any other Ferret token type becomes an empty token with type -1, which
                // InternalToString writes out as its empty value.
                ret = new CQueryToken();
            }
            return ret;
        }

        /// <summary>
        /// InternalParse. This function does all the hard work. It's given a match from the
        /// initial Core module to a query pattern, and it finds the query syntax, parses it,
        /// and returns a pointer to a parsed structure representing the query in a format
        /// understandable by the database module.
        /// </summary>
        private CQueryToken InternalParse(string s)
        {
            SearchToken t;
            CQueryToken oRet;
            CQueryToken u;

            // Typographic quotes are made into plain double quotes before Ferret parses, so both
            // kinds delimit phrases in the same way.
            s = Strings.Replace(s, __Global.__Current.OpenFancyQuote(), "\"", null, null, null);
            s = Strings.Replace(s, __Global.__Current.CloseFancyQuote(), "\"", null, null, null);
            t = SearchParser.ParseQuery(s);
            if (t.type == TokenType.QT_UNKNOWN)
            {
                oRet = null;
            }
            else
            {
                this.dictAxis = new WasabiDictionary<bool>();
                u = this.QueryTokenFromSearchToken(t);
                this.oToken = u;
                this.oToken = this.MaybeWrapInGroup(this.oToken);
                oRet = this.oToken;
            }
            return oRet;
        }

        /// <summary>
        /// Parse. A wrapper for InternalParse to provide caching and other interfaces.
        /// </summary>
        public bool Parse(string s)
        {
            bool ret;

            if ((this.hashParse == null))
            {
                this.hashParse = new System.Collections.Hashtable();
                this.hashAxis = new System.Collections.Hashtable();
            }
            if (!this.hashParse.ContainsKey(s))
            {
                this.hashParse[s] = this.InternalParse(s);
                this.hashAxis[s] = ((this.hashParse[s] == null) ? null : this.dictAxis);
            }
            this.dictAxis = ((WasabiDictionary<bool>)(this.hashAxis[s]));
            // Sets oToken from the cache on every call, including cache hits, so ToString and
            // AxisValue always refer to the last query parsed.
            this.oToken = ((CQueryToken)(this.hashParse[s]));
            ret = !(this.oToken == null);
            return ret;
        }

        private string QuoteValue(string s)
        {
            string ret;
            // Picks the wrapper that needs no escaping: ' when the value holds only ", else ".
            // Only values holding both kinds get \" escapes, which StripQuotes undoes.
            if ((Strings.InStr(s, "\"", null) > 0))
            {
                if ((Strings.InStr(s, "\'", null) > 0))
                {
                    ret = ("\"" + (Strings.Replace(s, "\"", "\\\"", null, null, null) + "\""));
                }
                else
                {
                    ret = ("\'" + (s + "\'"));
                }
            }
            else
            {
                ret = ("\"" + (s + "\""));
            }
            return ret;
        }

        private string InternalToString(CQueryToken oToken)
        {
            bool fSpace;
            System.Text.StringBuilder ret;
            CQueryToken t;
            bool fGrouping;
            string sReturn;

            fSpace = true;
            ret = new System.Text.StringBuilder();
            t = oToken;
            while ((t != null))
            {
                switch (t.nType)
                {
                    case 0:
                        ret.Append(t.sAxis);
                        ret.Append(":");
                        ret.Append(this.QuoteValue(t.sValue));
                        break;
                    case 4:
                        ret.Append(this.QuoteValue(t.sValue));
                        break;
                    case 5:
                        fGrouping = true;
                        // The outermost group that stands alone is written without parentheses, so
                        // wrapping at parse time does not add brackets when the text is rebuilt.
                        if (((oToken == t) && (t.oNext == null)))
                        {
                            fGrouping = false;
                        }
                        if (fGrouping)
                        {
                            ret.Append("(");
                        }
                        ret.Append(this.InternalToString(t.oParam));
                        if (fGrouping)
                        {
                            ret.Append(")");
                        }
                        break;
                    case 7:
                        // A trailing OR with nothing after it is left out of the text.
                        if ((t.oNext != null))
                        {
                            ret.Append(__Global.__Current.FB_SEARCH_OP_OR);
                        }
                        break;
                    case 6:
                        ret.Append("-");
                        // NOT is written as "-" with no space after it, so it sticks to the next
                        // operand, e.g. -(a b).
                        fSpace = false;
                        break;
                    default:
                        ret.Append(t.sValue);
                        break;
                }
                if ((fSpace && (t.oNext != null)))
                {
                    ret.Append(" ");
                }
                fSpace = true;
                t = t.oNext;
            }
            sReturn = ret.ToString();
            return sReturn;
        }

        /// <summary>
        /// Return our token list as a query string, to be able to be reloaded later.
        /// </summary>
        public override string ToString()
        {
            string s;

            s = this.InternalToString(this.oToken);
            return s;
        }

        /// <summary>
        /// HasAxis. Returns true if this query referenced the provided axis.
        /// </summary>
        internal bool HasAxis(string sAxis)
        {
            bool ret;

            ret = ((this.dictAxis != null) && this.dictAxis.Exists(sAxis));
            return ret;
        }

        /// <summary>
        /// AxisValue. Returns value of the provided axis
        /// used to grab the bug repro string when creating a new bug
        /// </summary>
        internal string AxisValue(string sAxis)
        {
            string ret;

            // The root is usually a group, so the search starts inside it at its first child.
            if (this.HasAxis(sAxis) && (this.oToken != null))
            {
                if ((this.oToken.oParam == null))
                {
                    ret = this.AxisValueSearch(this.oToken, sAxis);
                }
                else
                {
                    ret = this.AxisValueSearch(this.oToken.oParam, sAxis);
                }
            }
            else
            {
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// Only follows oNext, so axes inside nested groups, OR branches or NOT are not found and
        /// null is returned for them.
        /// </summary>
        private string AxisValueSearch(CQueryToken oToken, string sAxis)
        {
            string ret;

            if ((oToken != null))
            {
                if ((oToken.sAxis == sAxis))
                {
                    ret = (oToken.sValue);
                }
                else
                {
                    if ((oToken.oNext != null))
                    {
                        ret = AxisValueSearch(oToken.oNext, sAxis);
                    }
                    else
                    {
                        ret = null;
                    }
                }
            }
            else
            {
                ret = null;
            }
            return ret;
        }
    }
}

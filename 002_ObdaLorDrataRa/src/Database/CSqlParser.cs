/*
 * Recognizes fragments of DrataRaDB SQL by recursive descent over a CSqlTokenList. It builds
 * nothing, and returns text only for identifiers that a caller needs. Each list parser reads one
 * item, then loops while the next token is a comma. Items descend through boolean terms,
 * expressions, terms, functions and columns down to ParseIdentifier. The token list is the only
 * shared state: every step consumes tokens with MoveNext or AssertNext, so a caller can check for
 * leftover input afterwards. Flags for SELECT, INSERT and ORDER BY context are passed down each
 * level and decide which terms are refused; the refusals raised here are ArgumentException.
 */
#define TypeSafeQuery

using System;
using System.Runtime.InteropServices;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Database
{
    class CSqlParser
    {
        //// Each ParseX function below corresponds to the nonterminal symbol in
        //// the DrataRaDB SQL parser grammar.  
        //// Notes:  
        ////         - the grammar only describes a subset of DrataRaDB's real grammar, 
        ////           the subset which is allowed within application SQL queries outside
        ////           the CQuery object.
        ////         - "Optional" clauses are usually marked with a fInside... flag to 

        ////           determine if the parser is in a context where the clause is allowed.
        ////         - no ANSI SQL "row constructor" (aka "column value expression")
        ////           features are allowed in expressions in DrataRaDB SQL.


        /// <summary>
        /// Parses a select list (***grammar***).
        /// </summary>
        /// <param name="tokens"></param>
        internal static void ParseSelectList(CSqlTokenList tokens)
        {

            // One column is read before any comma is looked for, so the list has no empty form.
            ParseSelectColumn(tokens);

            // The comma is consumed before the next column is read. The loop stops at the first
            // token that is not a comma and leaves that token for the caller.
            while (tokens.NextIs(","))
            {
                tokens.MoveNext();

                ParseSelectColumn(tokens);

            }

        } 

        
        /// <summary>
        /// Parses an "Order By" list (***grammar***).
        /// </summary>
        /// <param name="tokens"></param>
        internal static void ParseOrderByList(CSqlTokenList tokens)
        {

            // Same comma loop as ParseSelectList, but each item goes through ParseOrderByTerm,
            // which parses in ORDER BY context.
            ParseOrderByTerm(tokens);

            while (tokens.NextIs(","))
            {
                tokens.MoveNext();

                ParseOrderByTerm(tokens);

            }

        } 

        
        /// <summary>
        /// Parses a "Group By" list (***grammar***).
        /// </summary>
        /// <param name="tokens"></param>
        internal static void ParseGroupByList(CSqlTokenList tokens)
        {

            // Same comma loop, and each item is a GROUP BY term with every context flag off.
            ParseGroupByTerm(tokens);

            while (tokens.NextIs(","))
            {
                tokens.MoveNext();

                ParseGroupByTerm(tokens);

            }

        } 

        
        /// <summary>
        /// Parses an "Index" list (***grammar***).
        /// </summary>
        /// <param name="tokens"></param>
        internal static void ParseIndexList(CSqlTokenList tokens)
        {

            // Same comma loop over index terms, each a column with an optional direction.
            ParseIndexTerm(tokens);

            while (tokens.NextIs(","))
            {
                tokens.MoveNext();

                ParseIndexTerm(tokens);

            }

        } 

        
        /// <summary>
        /// Parses a table name and returns it.
        /// </summary>
        /// <param name="tokens"></param>
        /// <returns></returns>
        internal static string ParseTableName(CSqlTokenList tokens)
        {
            string ret = null;

            // Returns the first identifier, so for "users AS u" the result is "users".
            ret = ParseIdentifier(tokens);

            //// my ignoring the table name returned by this method, we at
            //// least ensure that the name can be called on this table
            //// later using "tablealias.column" syntax.

            if (tokens.NextIs("AS"))
            {
                // The alias after AS is still parsed, so a malformed alias fails here even though
                // its text is discarded.
                tokens.MoveNext();

                ParseIdentifier(tokens);

            }

            return ret;
        } 

        
        /// <summary>
        /// Parses a table expression as defined in the grammer and returns the table alias.
        /// If no alias exists, returns the table name.
        /// </summary>
        /// <param name="tokens"></param>
        /// <returns></returns>
        internal static string ParseTableAlias(CSqlTokenList tokens)
        {
            string ret = null;

            // With no AS, ret keeps the table name: "users" gives "users".
            ret = ParseIdentifier(tokens);

            if (tokens.NextIs("AS"))
            {
                tokens.MoveNext();

                // With AS, the alias replaces the name: "users AS u" gives "u".
                ret = ParseIdentifier(tokens);

            }

            return ret;
        } 

        
        /// <summary>
        /// Parses a select column expression (***grammar***)
        /// </summary>
        /// <param name="tokens"></param>
        internal static void ParseSelectColumn(CSqlTokenList tokens)
        {
            // "*" is a whole select column on its own. It returns before ParseExpression and takes
            // no alias.
            if (tokens.NextIs("*"))
            {
                tokens.MoveNext();
                return;
            }

            // The true argument is fInsideSelect. It lets aggregates through and makes ParseTerm
            // refuse parameters in this column.
            ParseExpression(tokens, true);

            // An optional AS alias may follow. Its identifier is checked but discarded.
            if (tokens.NextIs("AS"))
            {
                tokens.MoveNext();

                ParseIdentifier(tokens);
            }

        } 

        
        /// <summary>
        /// Parses a search conditional expression (***grammar***)
        /// </summary>
        /// <param name="tokens"></param>
        internal static void ParseBoolExpression(CSqlTokenList tokens)
        {
            // AND and OR are accepted with equal standing in one flat loop. Since nothing is
            // built, only the syntax is checked, and parentheses are handled in ParseBoolTerm.
            ParseBoolTerm(tokens);

            while (tokens.NextIs("AND") || tokens.NextIs("OR"))
            {
                tokens.MoveNext();

                ParseBoolTerm(tokens);

            }

        } 

        
        /// <summary>
        /// Parses a search conditional term (***grammar***)
        /// </summary>
        /// <param name="tokens"></param>
        internal static void ParseBoolTerm(CSqlTokenList tokens)
        {
            // Any number of leading NOTs is consumed before the rest of the term, e.g. "NOT NOT a
            // = 1".
            while (tokens.NextIs("NOT"))
            {
                tokens.MoveNext();
            }

            // An opening parenthesis starts a nested boolean expression, which must close with
            // ")". The term ends right after that.
            if (tokens.NextIs("("))
            {
                tokens.MoveNext();

                ParseBoolExpression(tokens);
                tokens.AssertNext(")");

                return;
            }


            // Otherwise the term starts with a plain expression, and the token after it picks the
            // predicate form. Each form returns as soon as it is complete.
            ParseExpression(tokens);

            if (tokens.NextIsComparator())
            {
                tokens.MoveNext();

                ParseExpression(tokens);

                return;
            }


            if (tokens.NextIs("IS"))
            {
                tokens.MoveNext();

                if (tokens.NextIs("NOT"))
                {
                    tokens.MoveNext();
                }

                // NULL is required after IS or IS NOT, so "a IS 5" fails here.
                tokens.AssertNext("NULL");



                return;
            }


            if (tokens.NextIs("BETWEEN"))
            {
                tokens.MoveNext();

                ParseExpression(tokens);

                // The AND of BETWEEN is consumed here, so ParseBoolExpression's loop never sees it
                // as a conjunction. "a BETWEEN 1 AND 5 AND b = 2" reads BETWEEN 1 AND 5, then one
                // AND-joined term.
                tokens.AssertNext("AND");



                ParseExpression(tokens);

                return;
            }

            if (tokens.NextIs("IN"))
            {
                tokens.MoveNext();

                // IN needs a parenthesized, non-empty, comma-separated list of expressions.
                tokens.AssertNext("(");

                ParseExpression(tokens);

                while (tokens.NextIs(","))
                {
                    tokens.MoveNext();

                    ParseExpression(tokens);

                }

                tokens.AssertNext(")");

                return;
            }

            if (tokens.NextIs("LIKE"))
            {
                // LIKE is refused outright, and the message points to
                // CWhereQuery.AddSubstringLike.
                throw new ArgumentException("Do not use LIKE in a WHERE clause.  Use CWhereQuery.AddSubstringLike instead.");
            }

            // An expression followed by none of the predicate tokens is not a boolean term, so a
            // bare "a" in a WHERE list ends here.
            throw new ArgumentException(Strings
                                        .FormatString("Invalid syntax: expected boolean expression, found '{0}'",
                                            tokens.SafeGetNextOrEOF()));



        } 

        
        /// <summary>
        /// Parses an index (***grammar***)
        /// </summary>
        /// <param name="tokens"></param>
        internal static void ParseIndexTerm(CSqlTokenList tokens)
        {
            // The column may be unqualified, because ParseColumn's default does not require a
            // table name.
            ParseColumn(tokens);

            if (tokens.NextIs("ASC") || tokens.NextIs("DESC"))
            {
                tokens.MoveNext();
            }

        } 

        
        internal static void ParseOrderByTerm(CSqlTokenList tokens, [Optional]bool? fTableNameRequired)
        {
            if (fTableNameRequired == null) fTableNameRequired = true;

            // The fourth argument is fInsideOrderBy. It allows aggregates and forces columns to be
            // written as table.column.
            ParseExpression(tokens, null, null, true);

            // The sort direction is optional, and at most one ASC or DESC is taken.
            if (tokens.NextIs("ASC") || tokens.NextIs("DESC"))
            {
                tokens.MoveNext();
            }
        }

        internal static void ParseGroupByTerm(CSqlTokenList tokens)
        {
            // With every flag off, aggregates are refused while unqualified columns and parameters
            // pass.
            ParseExpression(tokens);
        }

        /// <summary>
        /// Parses a general DrataRa SQL expression (***grammar***).
        /// </summary>
        /// <param name="tokens"></param>
        /// <param name="fInsideSelect"></param>
        /// <param name="fInsideInsert"></param>
        /// <param name="fIsBoolean"></param>
        internal static void ParseExpression(CSqlTokenList tokens, bool? fInsideSelect = false, bool? fInsideInsert = false, 
                                             bool? fInsideOrderBy = false, bool? fIsBoolean = false)
        {
            // Null flags become false. This lets callers such as CSqlValidator pass null for a
            // flag they want off while still reaching a later positional argument.
            if (fInsideSelect == null) fInsideSelect = false;
            if (fInsideInsert == null) fInsideInsert = false;
            if (fInsideOrderBy == null) fInsideOrderBy = false;
            if (fIsBoolean == null) fIsBoolean = false;

            // An expression is a term followed by any number of operator-term pairs. fIsBoolean
            // only changes which operators NextIsOperator accepts and is not passed to ParseTerm.
            ParseTerm(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

            while (tokens.NextIsOperator(fIsBoolean))
            {
                tokens.MoveNext();

                ParseTerm(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

            }

        } 

        
        internal static void ParseTerm(CSqlTokenList tokens, bool? fInsideSelect = false, 
                                       bool? fInsideInsert = false, bool? fInsideOrderBy = false)
        {
            if (fInsideSelect == null) fInsideSelect = false;
            if (fInsideInsert == null) fInsideInsert = false;
            if (fInsideOrderBy == null) fInsideOrderBy = false;

            // Any run of sign tokens is consumed before the term itself.
            while (tokens.NextIsSign())
            {
                tokens.MoveNext();
            }

            // A parenthesized expression keeps the same context flags, but fIsBoolean falls back
            // to its default of false inside it.
            if (tokens.NextIs("("))
            {
                tokens.MoveNext();

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);
                tokens.AssertNext(")");

                return;
            }

            if (tokens.NextIsFunctionCall())
            {
                // The null checks above guarantee that .Value does not throw.
                ParseFunction(tokens, fInsideSelect.Value, fInsideInsert.Value, fInsideOrderBy.Value);

                return;
            }

            // NULL, numbers and strings are each a single-token term.
            if (tokens.NextIsNull())
            {
                tokens.MoveNext();

                return;
            }

            if (tokens.NextIsNumber())
            {
                tokens.MoveNext();

                return;
            }

            if (tokens.NextIsString())
            {
                tokens.MoveNext();

                return;
            }

            // Parameters pass in WHERE, GROUP BY, update and insert values, but are refused in a
            // SELECT column or an ORDER BY term.
            if (tokens.NextIsParameter())
            {
                if (fInsideSelect.Value)
                {
                    throw new ArgumentException(Strings
                                                .FormatString("Invalid syntax: Parameter '{0}' cannot be used within a SELECT clause",
                                                    tokens.SafeGetNext()));
                }

                if (fInsideOrderBy.Value)
                {
                    throw new ArgumentException(Strings
                                                .FormatString("Invalid syntax: Parameter '{0}' cannot be used within an ORDER BY clause",
                                                    tokens.SafeGetNext()));
                }

                tokens.MoveNext();

                return;
            }



            // No constant form matched. In an insert value that is an error, so an insert value
            // can never be a column.
            if (fInsideInsert.Value)
            {
                throw new ArgumentException(Strings
                                            .FormatString("Invalid syntax: expected constant expression, found '{0}'",
                                                tokens.SafeGetNextOrEOF()));
            }

            // The ORDER BY flag doubles as fTableNameRequired: in ORDER BY, "name" fails and
            // "u.name" passes.
            ParseColumn(tokens, fInsideOrderBy);


        } 

        
        internal static void ParseFunction(CSqlTokenList tokens, bool fInsideSelect, bool fInsideInsert, 
                                           bool fInsideOrderBy)
        {
            // Aggregates are tested first and are legal only under SELECT or ORDER BY, so an
            // aggregate in a WHERE or GROUP BY term throws here.
            if (tokens.NextIsBuiltInAggregator())
            {
                if (!fInsideSelect && !fInsideOrderBy)
                {
                    throw new ArgumentException(Strings
                                                .FormatString("Aggregating function '{0}' can only be called within a SELECT or ORDER BY clause",
                                                    tokens.SafeGetNext()));
                }

                tokens.MoveNext();

                tokens.AssertNext("(");

                // The argument is either "*" or an expression. The flags are passed on, so a
                // parameter inside an aggregate in a SELECT column is still refused.
                if ((fInsideSelect || fInsideOrderBy) && tokens.NextIs("*"))
                {
                    tokens.MoveNext();
                }
                else
                {
                    ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);
                }

                tokens.AssertNext(")");

                return;
            }

            // The single, double and triple built-in forms differ only in how many comma-separated
            // argument expressions sit between the parentheses: one, two or three.
            if (tokens.NextIsBuiltInSingle())
            {
                tokens.MoveNext();

                tokens.AssertNext("(");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext(")");

                return;
            }

            if (tokens.NextIsBuiltInDouble())
            {
                tokens.MoveNext();

                tokens.AssertNext("(");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext(",");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext(")");

                return;
            }

            if (tokens.NextIsBuiltInTriple())
            {
                tokens.MoveNext();

                tokens.AssertNext("(");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext(",");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext(",");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext(")");

                return;
            }

            // The date-add form reads an expression, a comma and the INTERVAL keyword. It then
            // reads two expressions with no separator for the amount and the unit.
            if (tokens.NextIsMySQLDateAdd())
            {
                tokens.MoveNext();

                tokens.AssertNext("(");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext(",");

                tokens.AssertNext("INTERVAL");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext(")");

                return;
            }

            // The cast form reads an expression, then AS, then the target type, which is parsed as
            // another expression.
            if (tokens.NextIsMySQLCast())
            {
                tokens.MoveNext();

                tokens.AssertNext("(");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext("AS");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext(")");

                return;
            }

            if (tokens.NextIsIIF())
            {
                tokens.MoveNext();

                tokens.AssertNext("(");

                // The condition is parsed with fIsBoolean true, so it may use the operators
                // NextIsOperator allows in that mode. The two result arguments are ordinary
                // expressions.
                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy, true);

                tokens.AssertNext(",");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext(",");

                ParseExpression(tokens, fInsideSelect, fInsideInsert, fInsideOrderBy);

                tokens.AssertNext(")");

                return;
            }

            // Reached when a token matched none of the known function forms, so its text is
            // reported as an unknown function.
            throw new ArgumentException(Strings
                                        .FormatString("Unknown function: {0}", 
                                            tokens.SafeGetNext()));

        } 



        /// <summary>
        /// Parses a column expression that must be qualified with a table name.
        /// </summary>
        /// <param name="tokens"></param>
        internal static void ParseTableColumn(CSqlTokenList tokens)
        {
            // Passing true for fTableNameRequired means a bare "name" fails and "t.name" passes.
            ParseColumn(tokens, true);
        }

        /// <summary>
        /// Parses the column expression (***grammar***)
        /// </summary>
        /// <param name="tokens"></param>
        internal static void ParseColumn(CSqlTokenList tokens, bool? fTableNameRequired = false)
        {
            string sTable = null;

            sTable = ParseIdentifier(tokens);

            // A dot after the first identifier makes that identifier a table qualifier. If a
            // qualifier is required and no dot follows, the error quotes the bare name: found
            // "name" expected "[TABLE].name".
            if (tokens.NextIs(".") || fTableNameRequired.Value)
            {
                if (!(tokens.NextIs(".")))
                {
                    throw new ArgumentException((
                        Strings.FormatString("Invalid syntax: column names must be fully qualified with the table name (found \"{0}\" expected \"[TABLE].{0}\")",
                                           sTable)));
                }

                // The dot is consumed and one more identifier is read. Only one level of
                // qualification is taken, so "a.b.c" leaves ".c" unread for the caller.
                tokens.AssertNext(".");



                ParseIdentifier(tokens);

            }

        } 

        
        /// <summary>
        /// Parses an identifier, returns the identifier's characters.
        /// If the parse fails, and the found token is a SQL keyword, this function will produce a more accurate error
        /// (e.g. "reserved keyword" instead of just "not an identifier").
        /// </summary>
        /// <param name="tokens"></param>
        /// <returns></returns>
        internal static string ParseIdentifier(CSqlTokenList tokens)
        {
            string s = null;

            string ret = null;

            // Both checks run before any token is consumed, so a failure leaves the list position
            // unchanged.
            if (tokens.NextIsKeyword())
            {
                throw new ArgumentException(Strings
                                            .FormatString("Illegal identifier (reserved keyword): '{0}'",
                                                tokens.SafeGetNextOrEOF()));
            }
            else if (!(tokens.NextIsIdentifier()))
            {
                throw new ArgumentException(Strings
                                            .FormatString("Invalid syntax: expected identifier, found '{0}'",
                                                tokens.SafeGetNextOrEOF()));
            }

            // The text is read before MoveNext, because afterwards the list points past the
            // identifier.
            s = tokens.SafeGetNext();

            tokens.MoveNext();

            return s;

        } 

    }
}

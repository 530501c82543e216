/*
 * Builds and runs a SQL INSERT for one base table. Column values go into dictValues as raw SQL
 * text, either directly through InsertValue or as an "@__Param_" reference whose real value is
 * stored with SetParam under a one-letter type code. ToStringSafe joins the INSERT INTO clause
 * with the column and value lists, or with DEFAULT VALUES when nothing was set. Execute runs the
 * statement and then asks __Global.__Current for the key of the row just inserted, so the two
 * calls must stay in that order.
 */
using System;
using System.Text;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Api;
using Wasabi.Runtime;
namespace ObdaLor.DrataRa.Database
{
    public class CInsertQuery: CQuery, ICloneable
    {
        /// <summary>
        /// Maps each column name to the SQL text placed for it in the VALUES list; a column can
        /// appear only once.
        /// </summary>
        private System.Collections.Hashtable dictValues;
        internal CInsertQuery(string sBaseTable) : base(sBaseTable, null)
        {
            dictValues = new System.Collections.Hashtable();
        }
        public override object Clone()
        {
            CInsertQuery functionReturnValue = null;
            object result = null;

            functionReturnValue = (CInsertQuery)base.Clone();
            // The table is cloned as well, so setting columns on the copy does not change the
            // original; the keys and values are strings, so sharing them is harmless.
            functionReturnValue.dictValues = (System.Collections.Hashtable)dictValues.Clone();
            result = (object)functionReturnValue;
            return result;
        }
        public void InsertValue(string sColumn, string sSqlValue)
        {
            if (Validate)
            {
                //SECURITY: The sColumn is injected into the insert query (through BuildValuesClause())
                CSqlValidator.AssertValidColumnName(sColumn);
            }

            if (Validate)
            {
                //SECURITY: The sSqlValue is injected into the insert query (through BuildValuesClause())
                CSqlValidator.AssertValidInsertValue(sSqlValue);
            }

            // Indexer assignment replaces any earlier value for the same column instead of
            // throwing, as Hashtable.Add would.
            dictValues[sColumn] = sSqlValue;
        }
        private void InsertParam(string sColumn, object val, string sType)
        {
            string sParamName = null;

            // The parameter name comes from the column name. For example, column "sTitle" gives
            // "__Param_sTitle", so re-inserting a column replaces its own value and no other.
            sParamName = "__Param_" + sColumn;

            // Going through InsertValue means the column name is still checked when Validate is
            // on; the value is then the parameter reference, not the data.
            InsertValue(sColumn, "@" + sParamName);

            SetParam(sParamName, val, sType);
        }
        public void InsertString(string sColumn, string val)
        {
            //Strings longer than 255 chars are marked as "text" parameters
            if (Strings.Len(val) > 255)
            {
                // A 300-character string is stored with type "T", while one of exactly 255
                // characters still takes the "S" branch.
                InsertParam(sColumn, val, "T");
            }
            else
            {
                InsertParam(sColumn, val, "S");
            }
        }
        public void InsertInt(string sColumn, int val)
        {
            InsertParam(sColumn, val, "I");
        }
        public void InsertDate(string sColumn, System.DateTime val)
        {
            InsertParam(sColumn, val, "D");
        }
        public void InsertFloat(string sColumn, double val)
        {
            InsertParam(sColumn, val, "F");
        }
        public void InsertBinary(string sColumn, byte[] val)
        {
            InsertParam(sColumn, val, "B");
        }

        internal override string ToStringSafe()
        {
            string sInsertClause = null;
            string sValuesClause = null;

            sInsertClause = BuildInsertClause();
            sValuesClause = BuildValuesClause();

            return sInsertClause + sValuesClause;
        }
        public int Execute()
        {
            CCmd oDBCmd = null;

            oDBCmd = GetCommand();
            // The insert must run before GetJustInsertedIx, which reports the key of the row just
            // written.
            oDBCmd.ExecuteNonQuery(null);

            //Return the primary key of the just inserted item
            return __Global.__Current.GetJustInsertedIx(null, null);
        }
        internal string BuildInsertClause()
        {
            return Strings.FormatString(" INSERT INTO {0} ", BaseTable);
        }
        internal string BuildValuesClause()
        {
            StringBuilder colBuilder = null;
            StringBuilder valueBuilder = null;
            bool fFirst = false;
            object keyEnum = null;
            System.Collections.IEnumerator iterKeyEnum = null;
            string sCol = null;
            string functionReturnValue = null;

            colBuilder = new StringBuilder();
            valueBuilder = new StringBuilder();

            // With no columns set, MySQL still gets the bracketed form, " (  )  VALUES (  ) ",
            // while other databases get " DEFAULT VALUES ".
            if (dictValues.Keys.Count > 0 || __Global.__Current.g_fMySQL)
            {
                colBuilder.Append(" ( ");
                valueBuilder.Append(" VALUES ( ");

                // fFirst puts a comma before every entry but the first, so columns a and b give "
                // ( a, b )  VALUES ( @__Param_a, @__Param_b ) ".
                fFirst = true;
                iterKeyEnum = dictValues.Keys.GetEnumerator();
                // Hashtable order is not insertion order, but each column and its value are
                // appended in the same pass, so they stay paired.
                while (iterKeyEnum.MoveNext())
                {
                    keyEnum = iterKeyEnum.Current;
                    
                    sCol = Conversion.CStr(keyEnum);

                    if (!fFirst)
                    {
                        colBuilder.Append(", ");
                    }

                    colBuilder.Append(sCol);

                    if (!fFirst)
                    {
                        valueBuilder.Append(", ");
                    }

                    // The value is appended as SQL text without quoting; it is a literal or a
                    // parameter reference set through InsertValue.
                    valueBuilder.Append(dictValues[sCol]);

                    fFirst = false;
                }

                colBuilder.Append(" ) ");
                valueBuilder.Append(" ) ");

                functionReturnValue = colBuilder.ToString() + valueBuilder.ToString();
            }
            else
            {
                functionReturnValue = " DEFAULT VALUES ";
            }
            return functionReturnValue;
        }
    }
}

/*
 * Builds and runs an SQL UPDATE on the base table held by CWhereQuery, collecting SET assignments
 * in a column-to-value table. Update methods either store raw SQL value text or, for typed values,
 * store a parameter reference and register the value with SetParam. ToStringSafe joins the UPDATE,
 * SET and inherited WHERE clauses, and Execute runs the command from GetCommand.
 */
#define TypeSafeQuery

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ObdaLor.DrataRa.Database
{
    public class CUpdateQuery : CWhereQuery, ICloneable
    {
        /// <summary>
        /// Maps column text to the SQL value text assigned to it. A later assignment to the same
        /// column replaces the earlier one.
        /// </summary>
        private Hashtable dictSet = null;

        internal CUpdateQuery(string sBaseTable)
            : base(sBaseTable)
        {
            dictSet = new Hashtable();
        }

        public override object Clone()
        {
            CUpdateQuery c = null;

            object ret = null;

            c = (CUpdateQuery)base.Clone();
            // The clone gets its own copy of the table, so later Update calls on either query
            // leave the other's SET list alone. The copy is shallow, which suffices because the
            // stored values are strings.
            c.dictSet = (Hashtable)this.dictSet.Clone();

            ret = c;


            return ret;
        }

        public void UpdateValue(string sColumn, string sSqlValue)
        {
            // Both checks run only when Validate is on. The column must parse as a column and the
            // value as an update expression.
            if (this.Validate)
            {
                CSqlValidator.AssertValidTableColumn(sColumn);
            }

            if (this.Validate)
            {
                CSqlValidator.AssertValidUpdateValue(sSqlValue);
            }

            dictSet[sColumn] = sSqlValue;
        }

        private void UpdateParam(string sColumn, object val, string sType)
        {
            // For column "age" this stores "age = @__Paramage" and a parameter named "__Paramage"
            // with the given type code, e.g. "I" for an int.
            this.UpdateValue(sColumn, "@__Param" + sColumn);
            this.SetParam("__Param" + sColumn, val, sType);
        }

        public void UpdateString(string sColumn, string val)
        {
            this.UpdateParam(sColumn, val, CQuery.StringParamCode(val));
        }

        public void UpdateInt(string sColumn, int val)
        {
            this.UpdateParam(sColumn, val, "I");
        }

        public void UpdateDate(string sColumn, System.DateTime val)
        {
            this.UpdateParam(sColumn, val, "D");
        }

        public void UpdateFloat(string sColumn, double val)
        {
            this.UpdateParam(sColumn, val, "F");
        }

        public void UpdateBinary(string sColumn, byte[] val)
        {
            this.UpdateParam(sColumn, val, "B");
        }

        internal override string ToStringSafe()
        {
            string ret = null;

            ret = this.BuildUpdateClause() + this.BuildSetClause()
                + this.BuildWhereClause();

            return ret;
        }

        public void Execute()
        {
            CCmd cmd = null;


            cmd = this.GetCommand();
            cmd.ExecuteNonQuery();
            return;
        }

        internal string BuildUpdateClause()
        {
            string ret = null;

            ret = " UPDATE " + this.BaseTable + " ";

            return ret;
        }

        internal string BuildSetClause()
        {
            StringBuilder s = null;
            bool fFirst = false;
            string sColumn = null;
            IEnumerator iE = null;

            string namedColumn = null;

            string ret = null;

            s = new StringBuilder();
            s.Append(" SET ");

            fFirst = true;
            // Hashtable key order is not defined, so the order of assignments is not fixed. {a:
            // "1", b: "@__Paramb"} may give " SET a = 1, b = @__Paramb" or the reverse, and an
            // empty table gives just " SET ".
            iE = dictSet.Keys.GetEnumerator();
            while (iE.MoveNext())
            {
                sColumn = (string)iE.Current;


                namedColumn = sColumn;

                if (!fFirst)
                {
                    s.Append(", ");
                }

                s.Append(namedColumn + " = " + (string)dictSet[namedColumn]);

                fFirst = false;
            }

            ret = s.ToString();

            return ret;
        }
    }
}

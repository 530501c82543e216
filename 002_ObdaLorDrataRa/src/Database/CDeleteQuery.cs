/*
 * Builds a SQL DELETE for one base table and runs it through the command from the base query, with
 * the WHERE clause built by CWhereQuery appended.
 */
using System;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Api;
using Wasabi.Runtime;
namespace ObdaLor.DrataRa.Database
{
    public class CDeleteQuery: CWhereQuery, ICloneable
    {
        internal CDeleteQuery(string sBaseTable) : base(sBaseTable, null)
        {
        }
        public override object Clone()
        {
            CDeleteQuery functionReturnValue = null;
            object result = null;

            functionReturnValue = (CDeleteQuery)base.Clone();
            result = functionReturnValue;
            return result;
        }
        internal override string ToStringSafe()
        {
            return BuildDeleteClause() + BuildWhereClause();
        }
        public void Execute()
        {
            CCmd oDBCmd = null;
            oDBCmd = GetCommand();
            oDBCmd.ExecuteNonQuery(null);
        }
        private string BuildDeleteClause()
        {
            // The spaces on both sides let this clause be joined straight to the WHERE clause
            // without the table name running into the next keyword.
            return " DELETE FROM " + BaseTable + " ";
        }
    }
}

/*
 * Builds and runs an INSERT INTO ... SELECT statement: rows produced by a separate CSelectQuery go
 * into the base table. Target columns are collected in order through AddInsertIntoColumn, and the
 * select is supplied through the SelectQuery property. ToStringSafe concatenates the INSERT
 * clause, the optional column list and the select's own text, and Execute runs the command built
 * from this query. The select must be set before building, cloning or executing.
 */
using System;
using System.Collections;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Api;
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime;
namespace ObdaLor.DrataRa.Database
{
    public class CInsertSelectQuery: CQuery, ICloneable
    {
        /// <summary>
        /// Target column names in the order they were added; this order has to match the order of
        /// the select's output columns.
        /// </summary>
        private ArrayList listColumns;
        private CSelectQuery oSelectQuery;
        internal CInsertSelectQuery(string sBaseTable) : base(sBaseTable, null)
        {
            listColumns = new ArrayList();
            oSelectQuery = null;
        }
        public CSelectQuery SelectQuery
        {
            get
            {
                return oSelectQuery;
            }
            set
            {
                oSelectQuery = value;
            }
        }
        public override object Clone()
        {
            CInsertSelectQuery functionReturnValue = null;
            object result = null;

            functionReturnValue = (CInsertSelectQuery)base.Clone();
            functionReturnValue.listColumns = (ArrayList)listColumns.Clone();
            // Clone requires SelectQuery to be set, because a null select makes this line throw
            // NullReferenceException.
            functionReturnValue.oSelectQuery = (CSelectQuery)oSelectQuery.Clone();
            result = (object)functionReturnValue;
            return result;
        }
        public void AddInsertIntoColumn(string sColumn)
        {
            if (Validate)
            {
                //SECURITY: The sColumn gets injected into a query with ToStringSafe()
                CSqlValidator.AssertValidColumnName(sColumn);
            }

            listColumns.Add(sColumn);
        }
        public void Execute()
        {
            CCmd oDBCmd = null;

            oDBCmd = GetCommand();
            oDBCmd.ExecuteNonQuery(null);
        }
        internal override string ToStringSafe()
        {
            string sInsertClause = null;
            string sColumnsClause = null;
            string sSelectClause = null;
            string functionReturnValue = null;
            sInsertClause = BuildInsertClause();
            sColumnsClause = BuildColumnsClause();
            sSelectClause = BuildSelectClause();
            functionReturnValue = sInsertClause + sColumnsClause + sSelectClause;
            return functionReturnValue;
        }
        internal string BuildInsertClause()
        {
            return Strings.FormatString(" INSERT INTO {0} ", BaseTable);
        }
        internal string BuildColumnsClause()
        {
            string functionReturnValue = null;
            functionReturnValue = "";
            if (listColumns.Count > 0)
            {
                // Columns a and b give " ( a, b ) "; an empty list gives an empty string, so no
                // target column list is written.
                functionReturnValue = " ( " + Strings.Join(listColumns, ", ") + " ) ";
            }
            return functionReturnValue;
        }
        internal string BuildSelectClause()
        {
            string functionReturnValue = null;
            // CopyParams runs on every build, before the select's text is produced, so
            // ToStringSafe also changes this query and is not free of side effects.
            CopyParams(oSelectQuery);
            functionReturnValue = oSelectQuery.ToStringSafe();
            return functionReturnValue;
        }
    }
}

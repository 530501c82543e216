/*
 * Assembles a SELECT statement from lists of select items, comma-listed tables, joins, group-by
 * and order-by terms, and a chain of union queries, and then runs it. Most Add methods validate
 * their text when Validate is on and append it to a list. The Build clause methods turn each list
 * into a fragment, and QueryStringSafe joins the fragments and adds paging for the database in
 * use. InternalGetCommand wraps that text in a command that GetDataSet, GetScalarValue, Count and
 * callers run. The g_fMSSQL and g_fMySQL flags choose the dialect for date functions, ordering and
 * paging, and Merge folds one query into another.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Strings = Wasabi.Runtime.Strings;
using Functional = Wasabi.Runtime.Functional;
using Wasabi.Runtime.ADO;
using ObdaLor.Core;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Exception;

namespace ObdaLor.DrataRa.Database
{
    using DateTime = System.DateTime;
    /// <summary>
    /// Builds a SELECT on one base table. Joins, extra tables, unions and subqueries that touch
    /// schema tables set UsesUnsafeDrataRaTable, and GetDataSet and GetScalarValue refuse to run
    /// such a query unless IgnorePermissions is set.
    /// </summary>
    public class CSelectQuery : CWhereQuery, ICloneable
    {
        /// <summary>
        /// listTables starts with the base table at index 0, and join aliases follow in join order;
        /// MergeJoinList depends on that. The optional callback runs last, after every list exists,
        /// so it can add selects, joins or conditions to the new query.
        /// </summary>
        internal CSelectQuery(string sBaseTable, Functional.Sub<CSelectQuery> fx = null, bool? fValidate = null) : base(sBaseTable, fValidate)
        {
            m_IgnorePermissions = false;
            m_nLimit = 0;
            m_nOffset = 0;
            m_fDistinct = false;
            m_listSelect = new ArrayList();
            m_listTables = new ArrayList();
            m_listExtraTables = new ArrayList();
            m_listJoin = new ArrayList();
            m_listOrderBy = new ArrayList();
            m_listGroupBy = new ArrayList();

            if (fValidate == null)
            {
                fValidate = true;
            }

            this.listTables.Add(this.BaseTable);

            if (fx != null)
            {
                fx(this);
            }
        }

        #region Fields

        /// <summary>
        /// listTables holds the base table and then one alias for each entry of listJoin.
        /// listExtraTables holds tables listed with commas in FROM. queryUnion is the first link of
        /// a chain in which each union query holds the next.
        /// </summary>
        [ConvertToProperty] private bool m_IgnorePermissions;
        [ConvertToProperty] private int m_nLimit;
        [ConvertToProperty] private int m_nOffset;
        [ConvertToProperty] private bool m_fDistinct;
        [ConvertToProperty] private ArrayList m_listSelect;
        [ConvertToProperty] private ArrayList m_listTables;
        [ConvertToProperty] private ArrayList m_listExtraTables;
        [ConvertToProperty] private ArrayList m_listJoin;
        [ConvertToProperty] private ArrayList m_listOrderBy;
        [ConvertToProperty] private ArrayList m_listGroupBy;
        [ConvertToProperty] private CSelectQuery m_queryUnion;

        #endregion

        #region Properties

        public bool IgnorePermissions
        {
            get
            {
                return m_IgnorePermissions;
            }
            set
            {
                m_IgnorePermissions = value;
            }
        }

        private int nLimit
        {
            get
            {
                return m_nLimit;
            }
            set
            {
                m_nLimit = value;
            }
        }

        private int nOffset
        {
            get
            {
                return m_nOffset;
            }
            set
            {
                m_nOffset = value;
            }
        }

        private bool fDistinct
        {
            get
            {
                return m_fDistinct;
            }
            set
            {
                m_fDistinct = value;
            }
        }

        private ArrayList listSelect
        {
            get
            {
                return m_listSelect;
            }
            set
            {
                m_listSelect = value;
            }
        }

        private ArrayList listTables
        {
            get
            {
                return m_listTables;
            }
            set
            {
                m_listTables = value;
            }
        }

        private ArrayList listExtraTables
        {
            get
            {
                return m_listExtraTables;
            }
            set
            {
                m_listExtraTables = value;
            }
        }

        private ArrayList listJoin
        {
            get
            {
                return m_listJoin;
            }
            set
            {
                m_listJoin = value;
            }
        }

        private ArrayList listOrderBy
        {
            get
            {
                return m_listOrderBy;
            }
            set
            {
                m_listOrderBy = value;
            }
        }

        private ArrayList listGroupBy
        {
            get
            {
                return m_listGroupBy;
            }
            set
            {
                m_listGroupBy = value;
            }
        }

        private CSelectQuery queryUnion
        {
            get
            {
                return m_queryUnion;
            }
            set
            {
                m_queryUnion = value;
            }
        }
        #endregion

        #region Functions

        internal int Offset
        {
            get
            {
                return this.nOffset;
            }
            set
            {
                this.nOffset = value;
            }
        }

        public int Limit
        {
            get
            {
                return this.nLimit;
            }
            set
            {
                this.nLimit = value;
            }
        }

        public bool Distinct
        {
            get
            {
                return this.fDistinct;
            }
            set
            {
                this.fDistinct = value;
            }
        }

        /// <summary>
        /// Each list is copied, so adding to the clone's lists leaves this query's lists alone; the
        /// string entries themselves are shared. A union chain is cloned recursively along its
        /// whole length.
        /// </summary>
        public override object Clone()
        {
            CSelectQuery queryClone = null;
            object objResult = null;
            queryClone = (CSelectQuery) (base.Clone());
            queryClone.listSelect = (ArrayList) (this.listSelect.Clone());
            queryClone.listTables = (ArrayList) (this.listTables.Clone());
            queryClone.listExtraTables = (ArrayList) (this.listExtraTables.Clone());
            queryClone.listJoin = (ArrayList) (this.listJoin.Clone());
            queryClone.listOrderBy = (ArrayList) (this.listOrderBy.Clone());
            queryClone.listGroupBy = (ArrayList) (this.listGroupBy.Clone());

            if (this.queryUnion != null)
            {
                queryClone.queryUnion = (CSelectQuery) (this.queryUnion.Clone());
            }

            objResult = queryClone;
            return objResult;
        }

        /// <summary>
        /// Extra tables go only into listExtraTables, not listTables. Join ON checks and
        /// MergeJoinList therefore never see them, and they get no alias.
        /// </summary>
        internal void AddTable(string sTable)
        {
            if (this.Validate)
            {
                CSqlValidator.AssertValidTableName(sTable);
            }

            this.listExtraTables.Add(sTable);

            // Only tables found in the schema set the flag, and nothing in this class clears it
            // again.
            if (CSchema.IsTableInSchema(sTable))
            {
                this.UsesUnsafeDrataRaTable = true;
            }
        }

        /// <summary>
        /// Maps the interval to the short quoted date-part code used on databases other than MSSQL
        /// and MySQL. An interval without a branch here leaves the result null.
        /// </summary>
        internal string StringAbbrevFromDateAddInterval(DateAddInterval nIntervalType)
        {
            string sAbbrev = null;
            DateAddInterval nInterval = DateAddInterval.IntervalYear;
            nInterval = nIntervalType;

            if (nInterval == DateAddInterval.IntervalYear)
            {
                sAbbrev = "yyyy";
            }
            else if (nInterval == DateAddInterval.IntervalQuarter)
            {
                sAbbrev = "q";
            }
            else if (nInterval == DateAddInterval.IntervalMonth)
            {
                sAbbrev = "m";
            }
            else if (nInterval == DateAddInterval.IntervalDay)
            {
                sAbbrev = "d";
            }
            else if (nInterval == DateAddInterval.IntervalWeek)
            {
                sAbbrev = "ww";
            }
            else if (nInterval == DateAddInterval.IntervalHour)
            {
                sAbbrev = "hh";
            }
            else if (nInterval == DateAddInterval.IntervalMinute)
            {
                sAbbrev = "n";
            }
            else if (nInterval == DateAddInterval.IntervalSecond)
            {
                sAbbrev = "s";
            }

            return sAbbrev;
        }

        internal string StringFromDateAddInterval(DateAddInterval nIntervalType)
        {
            string sInterval = null;
            
            // On MSSQL and MySQL the enum name becomes a bare keyword; for example, IntervalMonth
            // loses its prefix and becomes MONTH. Elsewhere the short code is quoted, as in 'm'.
            // An unmapped interval gives an empty pair of quotes, because Format writes null as
            // empty text.
            if (__Global.__Current.g_fMSSQL || __Global.__Current.g_fMySQL)
            {
                sInterval = System.Convert.ToString(nIntervalType).Replace("Interval", "").ToUpperInvariant();
            }
            else
            {
                sInterval = string.Format("'{0}'", this.StringAbbrevFromDateAddInterval(nIntervalType));
            }
            
            return sInterval;
        }

        /// <summary>
        /// The placeholders are {0} for the interval, {1} for the count and {2} for the base date.
        /// MySQL reorders them: MONTH, 3 and base give DATE_ADD(base, INTERVAL (3) MONTH), while
        /// other databases give DATEADD(MONTH, 3, base).
        /// </summary>
        internal string GetDateAddFunctionTemplateString()
        {
            string sTemplate = null;

            if (__Global.__Current.g_fMySQL)
            {
                sTemplate = "DATE_ADD({2}, INTERVAL ({1}) {0})";
            }
            else
            {
                sTemplate = "DATEADD({0}, {1}, {2})";
            }

            return sTemplate;
        }

        /// <summary>
        /// Both forms take the interval, then the start, then the end, so callers pass the
        /// arguments the same way on every database.
        /// </summary>
        internal string GetDateDiffFunctionTemplateString()
        {
            string sTemplate = null;

            if (__Global.__Current.g_fMySQL)
            {
                sTemplate = "TIMESTAMPDIFF({0}, {1}, {2})";
            }
            else
            {
                sTemplate = "DATEDIFF({0}, {1}, {2})";
            }

            return sTemplate;
        }

        /// <summary>
        /// The value is converted to UTC before it is formatted with the invariant culture. MySQL
        /// gets year-month-day with zero padding. Other databases get month/day/year with no
        /// padding on month or day. Both use a 24-hour clock, and the result is wrapped in single
        /// quotes.
        /// </summary>
        private string SqlStringFromDateTime(DateTime dt)
        {
            string sFormat = null;
            string sResult = null;
            sFormat = __Global.__Current.g_fMySQL ? "yyyy-MM-dd HH:mm:ss" : "M/d/yyyy HH:mm:ss";
            sResult = string.Format("'{0}'", dt.ToUniversalTime().ToString(sFormat, System.Globalization.CultureInfo.InvariantCulture));
            return sResult;
        }

        public string BuildDateAddClause(DateAddInterval nIntervalType, string sCIntervals, DateTime dtBase)
        {
            return this.BuildDateAddClause(nIntervalType, sCIntervals, this.SqlStringFromDateTime(dtBase));
        }

        /// <summary>
        /// sCIntervals and sDtBase go into the template as raw SQL text, so they can be column
        /// names or expressions. The DateTime overload is the one that quotes a literal.
        /// </summary>
        public string BuildDateAddClause(DateAddInterval nIntervalType, string sCIntervals, string sDtBase)
        {
            string sInterval = null;
            string sClause = null;
            sInterval = this.StringFromDateAddInterval(nIntervalType);
            sClause = string.Format(this.GetDateAddFunctionTemplateString(), sInterval, sCIntervals, sDtBase);
            return sClause;
        }

        public void AddDateAddSelect(DateAddInterval nIntervalType, string sCIntervals, DateTime dtBase)
        {
            this.AddDateAddSelect(nIntervalType, sCIntervals, dtBase, (string) null);
        }

        public void AddDateAddSelect(DateAddInterval nIntervalType, string sCIntervals, DateTime dtBase, [Optional] string sAs)
        {
            this.AddDateAddSelect(nIntervalType, sCIntervals, this.SqlStringFromDateTime(dtBase), sAs);
        }

        public void AddDateAddSelect(DateAddInterval nIntervalType, string sCIntervals, string sDtBase)
        {
            this.AddDateAddSelect(nIntervalType, sCIntervals, sDtBase, (string) null);
        }

        public void AddDateAddSelect(DateAddInterval nIntervalType, string sCIntervals, string sDtBase, [Optional] string sAs)
        {
            string sTemplate = null;
            string sSelect = null;
            
            // On MySQL the result is wrapped in CAST(... AS DATETIME), and any alias comes after
            // the cast. Everything goes through AddSelect, so select-list validation still
            // applies.
            sTemplate = __Global.__Current.g_fMySQL ? "CAST({0} AS DATETIME)" : "{0}";
            sSelect = string.Format(sTemplate, this.BuildDateAddClause(nIntervalType, sCIntervals, sDtBase));
            
            if (sAs != null)
            {
                sSelect = sSelect + " as " + sAs;
            }
            
            this.AddSelect(sSelect);
        }

        public string BuildDateDiffClause(DateAddInterval nIntervalType, string sDtStart, string sDtEnd)
        {
            string sInterval = null;
            string sClause = null;
            sInterval = this.StringFromDateAddInterval(nIntervalType);
            sClause = string.Format(this.GetDateDiffFunctionTemplateString(), sInterval, sDtStart, sDtEnd);
            return sClause;
        }

        public void AddSelect(string sSqlSelect)
        {
            if (this.Validate)
            {
                CSqlValidator.AssertValidSelectList(sSqlSelect);
            }

            // Items keep their order, and BuildSelectClause joins them with ", ".
            this.listSelect.Add(sSqlSelect);
        }

        internal void ClearSelect()
        {
            this.listSelect.Clear();
        }

        /// <summary>
        /// A null argument is ignored. When a union already exists, the new query is handed down
        /// the chain to its last link, so A.AddUnion(B) followed by A.AddUnion(C) gives A UNION B
        /// UNION C. The added query object is linked itself, not a copy. Its unsafe flag is carried
        /// up to this query.
        /// </summary>
        public void AddUnion(CSelectQuery queryUnion)
        {
            if (queryUnion == null)
            {
                return;
            }

            this.CopyParams(queryUnion);

            if (this.queryUnion == null)
            {
                this.queryUnion = queryUnion;
            }
            else
            {
                this.queryUnion.AddUnion(queryUnion);
            }

            if (queryUnion.UsesUnsafeDrataRaTable)
            {
                this.UsesUnsafeDrataRaTable = true;
            }
        }

        public void AddInnerJoin(string sTable, string sSqlOn)
        {
            this.AddInnerJoin(sTable, sSqlOn, (string) null);
        }

        /// <summary>
        /// When no alias is given it defaults to the table name, so the join text reads "Table AS
        /// Table".
        /// </summary>
        public void AddInnerJoin(string sTable, string sSqlOn, [Optional] string sAlias)
        {
            if (sAlias == null)
            {
                sAlias = sTable;
            }

            this.AddJoin(sTable, "INNER JOIN", sSqlOn, sAlias);
        }

        public void AddLeftJoin(string sTable, string sSqlOn)
        {
            this.AddLeftJoin(sTable, sSqlOn, (string) null);
        }

        public void AddLeftJoin(string sTable, string sSqlOn, [Optional] string sAlias)
        {
            if (sAlias == null)
            {
                sAlias = sTable;
            }

            this.AddJoin(sTable, "LEFT JOIN", sSqlOn, sAlias);
        }

        internal void AddJoin(string sTable, string sJoin, string sSqlOn, string sAlias)
        {
            if (this.Validate)
            {
                CSqlValidator.AssertValidTableName(sTable);
            }

            // The table name is checked here; AddJoinUnsafe checks the alias and the ON list.
            this.AddJoinUnsafe(Strings.FormatString("{0} AS {1}", sTable, sAlias), sAlias, sJoin, sSqlOn);

            if (CSchema.IsTableInSchema(sTable))
            {
                this.UsesUnsafeDrataRaTable = true;
            }
        }

        public void AddInnerJoinSelect(CSelectQuery query, string sAlias, string sSqlOn)
        {
            this.AddJoinSelect(query, sAlias, "INNER JOIN", sSqlOn);
        }

        public void AddLeftJoinSelect(CSelectQuery query, string sAlias, string sSqlOn)
        {
            this.AddJoinSelect(query, sAlias, "LEFT JOIN", sSqlOn);
        }

        /// <summary>
        /// The subquery's SQL is embedded as text at this moment, so later changes to query do not
        /// reach this join. Only its unsafe flag is carried over.
        /// </summary>
        internal void AddJoinSelect(CSelectQuery query, string sAlias, string sJoin, string sSqlOn)
        {
            this.CopyParams(query);
            
            this.AddJoinUnsafe(Strings.FormatString(" ({0}) AS {1} ", query.ToStringSafe(), sAlias), sAlias, sJoin, sSqlOn);
            
            if (query.UsesUnsafeDrataRaTable)
            {
                this.UsesUnsafeDrataRaTable = true;
            }
        }

        private void AddJoinUnsafe(string sSql, string sAlias, string sJoin, string sSqlOn)
        {
            // Any join kind other than these two exact strings throws before anything is recorded.
            if (sJoin != "LEFT JOIN" && sJoin != "INNER JOIN")
            {
                throw new NotImplementedException("Only LEFT JOIN and INNER JOIN are currently supported");
            }

            if (this.Validate)
            {
                CSqlValidator.AssertValidTableName(sAlias);
            }

            if (this.Validate)
            {
                // The ON list is checked against the tables joined so far plus the new alias, and
                // this happens before the alias is recorded.
                CSqlValidator.AssertValidJoinOnList(sSqlOn, this.listTables, sAlias);
            }

            // listTables and listJoin grow together, so listJoin[i] is the join whose alias is
            // listTables[i + 1]. MergeJoinList reads the two lists with that offset.
            this.listTables.Add(sAlias);
            this.listJoin.Add(Strings.FormatString(" {0} {1} ON ( {2} )", sJoin, sSql, sSqlOn));
        }

        public void AddOrderBy(string sSqlOrderBy)
        {
            if (this.Validate)
            {
                CSqlValidator.AssertValidOrderByList(sSqlOrderBy);
            }

            this.listOrderBy.Add(sSqlOrderBy);
        }

        /// <summary>
        /// The column is lowered only on MSSQL and MySQL; other databases get the plain column and
        /// direction. Either way the term passes through AddOrderBy and its validation.
        /// </summary>
        public void AddCaseInsensitiveOrderBy(string sColumnName, bool fAscending)
        {
            string sDirection = null;
            string sOrderBy = null;
            sDirection = fAscending ? "ASC" : "DESC";
            sOrderBy = sColumnName + " " + sDirection;

            if (__Global.__Current.g_fMySQL || __Global.__Current.g_fMSSQL)
            {
                sOrderBy = "LOWER(" + sColumnName + ") " + sDirection;
            }

            this.AddOrderBy(sOrderBy);
        }

        public void AddGroupBy(string sSqlGroupBy)
        {
            if (this.Validate)
            {
                CSqlValidator.AssertValidGroupByList(sSqlGroupBy);
            }

            // Terms keep their order, and BuildGroupByClause joins them with ", " after " GROUP BY
            // ".
            this.listGroupBy.Add(sSqlGroupBy);
        }

        public DataSet GetDataSet()
        {
            CCmd cmd = null;
            DataSet ds = null;
            DataSet dsResult = null;
            this.AssertSafeQuery();
            cmd = this.GetCommand();
            ds = cmd.ExecuteDataset();
            // The safety check runs before the command is built. The first result table is then
            // renamed after the base table.
            ds.Tables[0].TableName = this.BaseTable;
            dsResult = ds;
            return dsResult;
        }

        public object GetScalarValue()
        {
            CCmd cmd = null;
            object oValue = null;
            this.AssertSafeQuery();
            cmd = this.GetCommand();
            oValue = cmd.ExecuteScalarDef(null);
            return oValue;
        }

        private void AssertSafeQuery()
        {
            if (!this.IgnorePermissions && this.UsesUnsafeDrataRaTable)
            {
                throw new DrataRaSecurityException("This query is unsafe because it references one or more DrataRa tables. To run this query, set IgnorePermissions to true.");
            }
        }

        internal override string ToStringSafe()
        {
            return this.QueryStringSafe();
        }

        /// <summary>
        /// A null argument means that part is built from this query. Any value that is supplied,
        /// including an empty string, is used exactly as given. A null limit or offset is taken
        /// from the properties.
        /// </summary>
        internal string QueryStringSafe([Optional] string sSelect, [Optional] string sFrom, [Optional] string sWhere, [Optional] string sOrderBy, [Optional] string sGroupBy, [Optional] string sUnion, [Optional] int? nLimit, [Optional] int? nOffset)
        {
            string sQuery = null;

            if (sSelect == null)
            {
                sSelect = this.BuildSelectClause();
            }

            if (sFrom == null)
            {
                sFrom = this.BuildFromClause(null);
            }

            if (sWhere == null)
            {
                sWhere = this.BuildWhereClause();
            }

            if (sOrderBy == null)
            {
                sOrderBy = this.BuildOrderByClause();
            }

            if (sGroupBy == null)
            {
                sGroupBy = this.BuildGroupByClause();
            }

            if (sUnion == null)
            {
                sUnion = this.BuildUnionClause();
            }

            if (nLimit == null)
            {
                nLimit = this.Limit;
            }

            if (nOffset == null)
            {
                nOffset = this.Offset;
            }

            // Paging with an offset needs an ORDER BY and must have no union. On MSSQL the order
            // becomes the row_number window: offset 20 with limit 10 keeps rownumber 21 through
            // 30. On MySQL the same values give LIMIT 10 OFFSET 20. Any other database throws.
            if (nOffset > 0)
            {
                if (Strings.Len(sOrderBy) == 0)
                {
                    throw new System.Exception("Must have ORDER BY with OFFSET query.");
                }

                if (Strings.Len(sUnion) > 0)
                {
                    throw new System.Exception("UNION is not supported with OFFSET query.");
                }

                if (__Global.__Current.g_fMSSQL)
                {
                    sQuery = "SELECT * FROM ( " + sSelect + ", row_number() OVER (" + sOrderBy + ") AS rownumber " +
                        sFrom + sWhere + sGroupBy + ") AS ordered WHERE rownumber BETWEEN " + (nOffset + 1) + " AND " + (nOffset + nLimit);
                }
                else if (__Global.__Current.g_fMySQL)
                {
                    sQuery = sSelect + sFrom + sWhere + sGroupBy + sOrderBy + " LIMIT " + nLimit + " OFFSET " + nOffset;
                }
                else
                {
                    throw new System.Exception("Can't use OFFSET query with this database.");
                }
            }
            else
            {
                // Without an offset, InsertQueryLimits applies the limit to the main query only,
                // and the union text is added after it.
                sQuery = __Global.__Current.InsertQueryLimits(sSelect + sFrom + sWhere + sGroupBy + sOrderBy, (int)nLimit) + sUnion;
            }

            return sQuery;
        }

        internal override CCmd GetCommand()
        {
            return this.InternalGetCommand();
        }

        /// <summary>
        /// This repeats the defaulting of QueryStringSafe, so a caller can override a single part.
        /// ListIds overrides the select this way, and the count command overrides the order and the
        /// paging.
        /// </summary>
        internal CCmd InternalGetCommand([Optional] string sSelect, [Optional] string sFrom, [Optional] string sWhere, [Optional] string sOrderBy, [Optional] string sGroupBy, [Optional] string sUnion, [Optional] int? nLimit, [Optional] int? nOffset)
        {
            string sQuery = null;
            CCmd cmd = null;

            if (sSelect == null)
            {
                sSelect = this.BuildSelectClause();
            }

            if (sFrom == null)
            {
                sFrom = this.BuildFromClause(null);
            }

            if (sWhere == null)
            {
                sWhere = this.BuildWhereClause();
            }

            if (sOrderBy == null)
            {
                sOrderBy = this.BuildOrderByClause();
            }

            if (sGroupBy == null)
            {
                sGroupBy = this.BuildGroupByClause();
            }

            if (sUnion == null)
            {
                sUnion = this.BuildUnionClause();
            }

            if (nLimit == null)
            {
                nLimit = this.Limit;
            }

            if (nOffset == null)
            {
                nOffset = this.Offset;
            }

            sQuery = this.QueryStringSafe(sSelect, sFrom, sWhere, sOrderBy, sGroupBy, sUnion, nLimit, nOffset);
            cmd = base.GetCommandFromSql(sQuery);
            return cmd;
        }

        public int Count()
        {
            CCmd cmd = null;
            int nCount = 0;
            cmd = this.GetCountCommand();
            nCount = cmd.ExecuteScalarInt32();
            return nCount;
        }

        internal CCmd GetCountCommand()
        {
            CCmd cmd = null;
            string sAccessParams = null;
            string sSql = null;
            CCmd cmdCount = null;
            // The empty order and the zero limit and offset drop ORDER BY and paging from the
            // inner query, because an empty value is not rebuilt.
            cmd = this.InternalGetCommand(null, null, null, "", null, null, 0, 0);
            sAccessParams = CQuery.ExtractAccessParamsClause(cmd.sSQL);
            sSql = CQuery.StripAccessParamsClause(cmd.sSQL);
            cmdCount = cmd;
            // The access-params part is moved in front of the wrapper, and the rest is counted as
            // a derived table named after the base table. The same command object is changed and
            // returned.
            cmdCount.OverrideSQL(Strings.FormatString("{0} SELECT Count(*) FROM ({1}) AS {2}", sAccessParams, sSql, this.BaseTable));
            return cmdCount;
        }

        internal CCmd GetCommandForSubquery()
        {
            // The empty order drops ORDER BY; the limit, offset and union still come from the
            // query.
            return this.InternalGetCommand(null, null, null, "");
        }

        internal string BuildSelectClause()
        {
            string sSelect = null;
            string sClause = null;
            // With no select items, every column is selected with *.
            sSelect = __Global.__Current.sIif(this.fDistinct, " SELECT DISTINCT ", " SELECT ");

            if (this.listSelect.Count == 0)
            {
                sClause = sSelect + " * ";
            }
            else
            {
                sClause = sSelect + Strings.Join(this.listSelect, ", ");
            }

            return sClause;
        }

        /// <summary>
        /// Extra tables come first, separated by commas. Then one "(" is added for each join after
        /// the first, and the joins are joined with " ) " so each of them closes one. With two
        /// joins on base T: " FROM ( T INNER JOIN A AS A ON ( c1 ) ) LEFT JOIN B AS B ON ( c2 )".
        /// </summary>
        internal virtual string BuildFromClause([Optional] string sBaseTable)
        {
            string sExtraTables = null;
            string sClause = null;

            if (sBaseTable == null)
            {
                sBaseTable = this.BaseTable;
            }

            sExtraTables = Strings.Join(this.listExtraTables, ", ");

            if (!__Global.__Current.IsNothingOrEmpty(sExtraTables))
            {
                sExtraTables += ", ";
            }

            sClause = " FROM " + sExtraTables + __Global.__Current.RepeatingChar("(", this.listJoin.Count - 1) + " " + sBaseTable + " " +
                Strings.Join(this.listJoin, " ) ");

            return sClause;
        }

        internal string BuildOrderByClause()
        {
            string sClause = null;
            sClause = "";

            if (this.listOrderBy.Count > 0)
            {
                sClause = " ORDER BY " + Strings.Join(this.listOrderBy, ", ");
            }

            return sClause;
        }

        internal string BuildGroupByClause()
        {
            string sClause = null;
            sClause = "";

            if (this.listGroupBy.Count > 0)
            {
                sClause = " GROUP BY " + Strings.Join(this.listGroupBy, ", ");
            }

            return sClause;
        }

        internal string BuildUnionClause()
        {
            string sClause = null;

            if (this.queryUnion == null)
            {
                return "";
            }

            // The union query's own text includes its union clause, so a chain expands recursively
            // into A UNION B UNION C.
            sClause = " UNION " + this.queryUnion.ToStringSafe();

            return sClause;
        }

        internal string[] SelectClauses()
        {
            return Arrays.ArrayFromICollectionString(this.listSelect);
        }

        /// <summary>
        /// Entries are trimmed and their leading words compared case-insensitively, so only inner
        /// joins are returned, trimmed and in join order.
        /// </summary>
        internal string[] InnerJoinClauses()
        {
            ArrayList listInnerJoins = null;
            string sJoin = null;
            IEnumerator enumerator = null;
            string[] rgsJoins = null;
            listInnerJoins = new ArrayList();

            for (enumerator = this.listJoin.GetEnumerator(); enumerator.MoveNext();)
            {
                sJoin = (string) (enumerator.Current);
                sJoin = Strings.Trim(sJoin);

                if (__Global.__Current.StartsWith(Strings.LCase(sJoin), "inner join"))
                {
                    listInnerJoins.Add(sJoin);
                }
            }

            rgsJoins = Arrays.ArrayFromICollectionString(listInnerJoins);
            return rgsJoins;
        }

        /// <summary>
        /// Builds a query on one table with a single condition, using the constructor defaults.
        /// </summary>
        internal static CSelectQuery SimpleSelectWhere(string sTable, string sWhere)
        {
            CSelectQuery query = null;
            CSelectQuery queryResult = null;
            query = new CSelectQuery(sTable);
            query.AddWhere(sWhere);
            queryResult = query;
            return queryResult;
        }

        public static void Merge(CSelectQuery queryDest, CSelectQuery querySrc)
        {
            ArrayList listSelectDest = null;
            ArrayList listGroupByDest = null;
            ArrayList listJoinDest = null;
            ArrayList listTablesDest = null;
            ArrayList listOrderByDest = null;
            // Distinct can only be turned on by a merge, never off. The source union is appended
            // to the end of the destination's chain. Select and group-by lists merge through
            // MergeList, joins bring only aliases the destination lacks, and order-by merges by
            // its own keys. All destination lists are changed in place.
            CWhereQuery.Merge(queryDest, querySrc);
            
            if (querySrc.fDistinct)
            {
                queryDest.fDistinct = true;
            }
            
            if (querySrc.queryUnion != null)
            {
                queryDest.AddUnion(querySrc.queryUnion);
            }

            listSelectDest = queryDest.listSelect;
            listGroupByDest = queryDest.listGroupBy;
            listJoinDest = queryDest.listJoin;
            listTablesDest = queryDest.listTables;
            listOrderByDest = queryDest.listOrderBy;
            CWhereQuery.MergeList(listSelectDest, querySrc.listSelect);
            CWhereQuery.MergeList(listGroupByDest, querySrc.listGroupBy);
            MergeJoinList(listJoinDest, querySrc.listJoin, listTablesDest, querySrc.listTables);
            MergeOrderByList(listOrderByDest, querySrc.listOrderBy);
            queryDest.listSelect = listSelectDest;
            queryDest.listGroupBy = listGroupByDest;
            queryDest.listJoin = listJoinDest;
            queryDest.listOrderBy = listOrderByDest;
            queryDest.listTables = listTablesDest;
        }

        /// <summary>
        /// Source index 0 is the base table, so the source loop starts at 1 and takes the join at
        /// iSrc - 1, which keeps the pairing between listTables and listJoin. A source join is
        /// copied, together with its alias, only when its trimmed upper-case key is not among the
        /// destination's keys.
        /// </summary>
        private static void MergeJoinList(ArrayList listJoinDest, ArrayList listJoinSrc, ArrayList listTablesDest, ArrayList listTablesSrc)
        {
            string[] rgsTablesDest = null;
            string[] rgsTablesSrc = null;
            Wasabi.Runtime.WasabiDictionary<bool> dictTablesDest = null;
            int iDest = 0;
            int nStartDest = 0;
            int nEndDest = 0;
            int nStepDest = 0;
            int iSrc = 0;
            int nStartSrc = 0;
            int nEndSrc = 0;
            int nStepSrc = 0;
            string sKey = null;
            rgsTablesDest = CWhereQuery.KeyArray(listTablesDest);
            rgsTablesSrc = CWhereQuery.KeyArray(listTablesSrc);
            dictTablesDest = new WasabiDictionary<bool>();
            nStartDest = 0;
            nEndDest = Information.UBound(rgsTablesDest);
            nStepDest = 1;

            // Every destination key is recorded, the base table included. If the keys of A match,
            // destination tables T, A and source tables T, A, B copy only B's join.
            for (iDest = nStartDest; iDest <= nEndDest; iDest += nStepDest)
            {
                dictTablesDest[rgsTablesDest[iDest]] = true;
            }

            nStartSrc = 1;
            nEndSrc = Information.UBound(rgsTablesSrc);
            nStepSrc = 1;

            for (iSrc = nStartSrc; iSrc <= nEndSrc; iSrc += nStepSrc)
            {
                sKey = (Strings.UCase(Strings.Trim(rgsTablesSrc[iSrc])));
                
                if (!dictTablesDest.Exists(sKey))
                {
                    listJoinDest.Add(listJoinSrc[iSrc - 1]);
                    listTablesDest.Add(listTablesSrc[iSrc]);
                }
            }
        }

        private static void MergeOrderByList(ArrayList listOrderByDest, ArrayList listOrderBySrc)
        {
            CWhereQuery.MergeList(listOrderByDest, listOrderBySrc, CWhereQuery.OrderByKeyArray(listOrderByDest), CWhereQuery.OrderByKeyArray(listOrderBySrc));
        }

        #endregion
    }
}

/*
 * Builds bug outline queries that can widen a result to whole nested-set families. A first query
 * fetches the matching bugs' ids and nested-set coordinates. A second query then returns those
 * bugs plus their ancestors, descendants or whole family, with a fMatchesQuery column marking the
 * original matches as 1 and the added relatives as 0. The ids and CNestedSetQueryResult rows
 * gathered in GetCommand are read by AddBugConstraint, BuildNestedSetWhereClause and
 * BuildInQuerySelect, so those helpers depend on GetCommand having run the first query.
 * CNestedSetQueryResult turns one row's root, left and right values into the SQL conditions that
 * select its relatives.
 */
using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa;
using ObdaLor.Licensing;
using static Wasabi.Runtime.Conversion;

namespace ObdaLor.DrataRa {
	/// <summary>CBugOutlineQuery</summary>
	internal class CBugOutlineQuery : CSelectQuery {
		/// <summary>
		/// Any of these four flags makes IsModifyingResults true, which switches GetCommand to the
		/// two-step query. Several can be set at once, and their conditions are joined with OR.
		/// </summary>
		private bool fIncludeAncestorsAndDescendents = false;
		private bool fIncludeAncestors = false;
		private bool fIncludeDescendents = false;
		private bool fIncludeEntireFamily = false;
		/// <summary>
		/// When set, the caller's project list limits every bug returned, relatives included, not
		/// only the first matches.
		/// </summary>
		private bool fEnforceReadPermissionsForWholeOutline = false;
		private bool fPreserveOriginalQuery = false;

		/// <summary>
		/// Result column name: a constant 1 when results are not modified, otherwise the 1/0
		/// expression from BuildInQuerySelect.
		/// </summary>
		public static string sColumnMatchesQuery = "fMatchesQuery";

		// These are valid for a query with modifications to the result set.
		private ArrayList listInnerIxBug = new ArrayList();
		/// <summary>
		/// Both lists are filled row by row in GetCommand's first query. The nested-set list may be
		/// replaced by a condensed version in BuildNestedSetWhereClause.
		/// </summary>
		private ArrayList listInnerNestedSet = new ArrayList();

		internal CBugOutlineQuery() : base("Bug") {}

		public bool PreserveOriginalQuery {
			get {
				return this.fPreserveOriginalQuery;
			}
			set {
				fPreserveOriginalQuery = value;
			}
		}

		public bool EnforceReadPermissionsForWholeOutline {
			get {
				return this.fEnforceReadPermissionsForWholeOutline;
			}
			set {
				fEnforceReadPermissionsForWholeOutline = value;
			}
		}

		public bool IncludeAncestorsAndDescendents {
			get {
				return this.fIncludeAncestorsAndDescendents;
			}
			set {
				fIncludeAncestorsAndDescendents = value;
			}
		}

		public bool IncludeAncestors {
			get {
				return this.fIncludeAncestors;
			}
			set {
				fIncludeAncestors = value;
			}
		}

		public bool IncludeDescendents {
			get {
				return this.fIncludeDescendents;
			}
			set {
				fIncludeDescendents = value;
			}
		}

		public bool IncludeEntireFamily {
			get {
				return this.fIncludeEntireFamily;
			}
			set {
				fIncludeEntireFamily = value;
			}
		}

		/* Returns true if the results from this query
		 * that will be different than a normal (FRom
		 * bugs w) query
		 */
		private bool IsModifyingResults() {
			bool fModifyingResults = false;
			fModifyingResults = this.fIncludeAncestorsAndDescendents
				|| this.fIncludeEntireFamily
				|| this.fIncludeAncestors
				|| this.fIncludeDescendents;
			return fModifyingResults;
		}

		internal CCmd GetCurrentCommand() {
			CCmd cmd = null;

			// Builds the SQL from whatever clauses the query holds at the moment of the call, so
			// clauses added earlier are included.
			cmd = this.GetCommandFromSql(QueryStringSafe(BuildSelectClause(), BuildFromClause(), BuildWhereClause(), BuildOrderByClause(), BuildGroupByClause(), BuildUnionClause(), Limit, Offset));
			return cmd;
		}

		/// <summary>
		/// Adds the nested-set columns the first query reads by name (ixBugNested, ixBugParent,
		/// ixBugRoot, iSetLeft, iSetRight). ixBug is aliased so it does not collide with the
		/// caller's own ixBug column.
		/// </summary>
		internal void AddNestedSetSelects() {
			CSelectQuery queryNestedSet = null;

			queryNestedSet = new CSelectQuery("Bug");
			queryNestedSet.AddSelect("Bug.ixBug AS ixBugNested");
			queryNestedSet.AddSelect("Bug.ixBugParent AS ixBugParent");
			queryNestedSet.AddSelect("Bug.ixBugRoot AS ixBugRoot");
			queryNestedSet.AddSelect("Bug.iSetLeft AS iSetLeft");
			queryNestedSet.AddSelect("Bug.iSetRight AS iSetRight");
			// When results are not widened, every returned row is an original match, so a literal
			// 1 fills the column.
			if (!this.IsModifyingResults()) {
				queryNestedSet.AddSelect("1 As " + sColumnMatchesQuery);
			}
			CSelectQuery.Merge(this, queryNestedSet);
		}

		internal override CCmd GetCommand() {
			string sFrom = null;
			string sOrderBy = null;
			string sGroupBy = null;
			string sUnion = null;
			int iLimit = 0;
			int iOffset = 0;

			string sSelectInner = null;
			string sWhereInner = null;
			string sSql = null;
			CCmd cmd = null;

			bool fContainsAncestors = false;
			bool fContainsDescendents = false;

			RecordSet rs = null;
			int ixBugInner = 0;
			CNestedSetQueryResult resultInner = null;

			string sSqlRetrieveMatching = null;
			CCmd cmdResult = null;

			// Added before the PreserveOriginalQuery check, so even the unmodified command is
			// restricted to the user's projects.
			if (this.fEnforceReadPermissionsForWholeOutline) {
				this.AddWhere("Bug.ixProject IN (" + __Global.__Current.SQLUsersProjects(1, null) + ")");
			}

			if (this.PreserveOriginalQuery) {
				return this.GetCurrentCommand();
			}

			AddNestedSetSelects();
			// From, order-by, group-by, union, limit and offset are captured here, before
			// AddBugConstraint changes the joins. The final query reuses these captured values.
			sFrom = BuildFromClause();
			sOrderBy = BuildOrderByClause();
			sGroupBy = BuildGroupByClause();
			sUnion = BuildUnionClause();
			iLimit = Limit;
			iOffset = Offset;

			if (!this.IsModifyingResults()) {
				return this.GetCurrentCommand();
			}

			this.Validate = false;
			sSelectInner = BuildSelectClause();
			sWhereInner = BuildWhereClause();
			// The first query runs the caller's own where clause, limit and offset. It only
			// collects which bugs matched and where they sit in their trees.
			sSql = QueryStringSafe(sSelectInner, sFrom, sWhereInner, sOrderBy, sGroupBy, sUnion, iLimit, iOffset);
			cmd = GetCommandFromSql(sSql);

			fContainsAncestors = false;
			fContainsDescendents = false;
			listInnerIxBug.Clear();
			rs = cmd.Execute();
			while(!rs.EOF) {
				ixBugInner = __Global.__Current.NullToZero(rs["ixBugNested"]);
				// NullToZero turns a missing root into 0, which the CNestedSetQueryResult
				// constructor then replaces with the bug's own id.
				resultInner = new CNestedSetQueryResult(ixBugInner, __Global.__Current.NullToZero(rs["ixBugParent"]), __Global.__Current.NullToZero(rs["ixBugRoot"]), __Global.__Current.NullToZero(rs["iSetLeft"]), __Global.__Current.NullToZero(rs["iSetRight"]));
				fContainsAncestors = fContainsAncestors || resultInner.HasAncestors;
				fContainsDescendents = fContainsDescendents || resultInner.HasDescendents;
				listInnerIxBug.Add(ixBugInner);
				listInnerNestedSet.Add(resultInner);
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);

			// The where clause is replaced only if some match actually has relatives. Limit and
			// offset are dropped because they were already applied in the first query; applying
			// them again to the widened set would cut off family rows. If no match has relatives,
			// the original where, limit and offset stay.
			if (fContainsAncestors || fContainsDescendents) {
				this.ClearWhere();
				this.AddBugConstraint();
				iLimit = 0;
				iOffset = 0;
			}

			// Appends the fMatchesQuery column to the inner select list.
			sSelectInner = Strings.Join(new String[]{sSelectInner, BuildInQuerySelect()}, ",");
			sSqlRetrieveMatching = QueryStringSafe(sSelectInner, BuildFromClause(), BuildWhereClause(), sOrderBy, sGroupBy, sUnion, iLimit, iOffset);
			this.Validate = true;
			cmdResult = this.GetCommandFromSql(sSqlRetrieveMatching);
			return cmdResult;
		}

		internal void AddBugConstraint() {
			string sWhereIxBug = null;
			string sWhereNestedSet = null;
			CSelectQuery queryInner = null;
			string sWhereQueryNested = null;
			CSelectQuery queryNested = null;
			string sJoinWhere = null;

			// MySQL path: a plain OR in the where clause, with the family conditions written
			// against the Bug table, which NestedSetFamilyTable returns on MySQL.
			if (__Global.__Current.g_fMySQL) {
				sWhereIxBug = "Bug.ixBug IN (" + this.BuildInIxBugString() +  ")";
				sWhereNestedSet = this.BuildNestedSetWhereClause();
				if (Strings.Len(sWhereNestedSet) > 0) {
					sWhereIxBug += " OR (" + sWhereNestedSet + ")";
				}
				this.AddWhere(sWhereIxBug);
				// ClearWhere in GetCommand removed the permission filter, so it is added again
				// here.
				if (this.fEnforceReadPermissionsForWholeOutline) {
					this.AddWhere("Bug.ixProject IN (" + __Global.__Current.SQLUsersProjects(1, null) + ")");
				}
				return;
			}
			// Other databases: a derived table BugNested is the union of the original ids and the
			// family rows (aliased BugNestedFamily), inner-joined to Bug on ixBug. The permission
			// filter goes into the join condition.
			queryInner = new CSelectQuery("Bug As BugNestedOriginal", null, false);
			queryInner.AddSelect("BugNestedOriginal.ixBug, BugNestedOriginal.ixProject");
			queryInner.AddWhere("BugNestedOriginal.ixBug IN (" + this.BuildInIxBugString() + ")");
			sWhereQueryNested = this.BuildNestedSetWhereClause();
			if (Strings.Len(sWhereQueryNested) > 0) {
				queryNested = new CSelectQuery("Bug As BugNestedFamily", null, false);
				queryNested.AddSelect("BugNestedFamily.ixBug, BugNestedFamily.ixProject");
				queryNested.AddWhere(sWhereQueryNested);
				queryInner.AddUnion(queryNested);
			}
			sJoinWhere = "BugNested.ixBug = Bug.ixBug";
			if (this.fEnforceReadPermissionsForWholeOutline) {
				sJoinWhere += " AND BugNested.ixProject IN (" + __Global.__Current.SQLUsersProjects(1, null) + ")";
			}
			this.AddInnerJoinSelect(queryInner, "BugNested", sJoinWhere);
		}

		internal string BuildNestedSetWhereClause() {
			ArrayList listOfConditions = new ArrayList();
			ArrayList listClauses = null;
			Wasabi.Runtime.Functional.Sub<Wasabi.Runtime.Functional.Function<CNestedSetQueryResult, string>> subAddClauses = null;

			// Condensing runs only when exactly one of descendants or entire family is requested,
			// with no ancestor flag set.
			if (!this.fIncludeAncestorsAndDescendents && !this.fIncludeAncestors) {
				if (this.fIncludeDescendents && !this.fIncludeEntireFamily) {
					listInnerNestedSet = __Global.__Current.CondenseNestedSetResultsForDescendents(listInnerNestedSet);
				} else if (this.fIncludeEntireFamily && !this.fIncludeDescendents) {
					listInnerNestedSet = __Global.__Current.CondenseNestedSetResultsForEntireFamily(listInnerNestedSet);
				}
			}

			// For one clause getter, ORs the non-empty clauses of all results into one
			// parenthesised group. Results whose getter returns an empty string add nothing, and
			// no group is added if none remain.
			subAddClauses = delegate(Wasabi.Runtime.Functional.Function<CNestedSetQueryResult, string> fxnGetClause){
				listClauses = new ArrayList();
				foreach (CNestedSetQueryResult currentResultNested in this.listInnerNestedSet) {
					string sSingleNestedSetWhere = fxnGetClause.Invoke(currentResultNested);
					if (Strings.Len(sSingleNestedSetWhere) > 0) {
						listClauses.Add("(" + sSingleNestedSetWhere + ")");
					}
				}
				if (listClauses.Count > 0) {
					listOfConditions.Add("(" + Strings.Join(listClauses.ToArray(), " OR ") + ")");
				}
			};

			if (this.fIncludeAncestorsAndDescendents) {
				subAddClauses.Invoke(delegate(CNestedSetQueryResult resultNested) { return resultNested.AncestorsAndDescendentsClause; });
			}
			if (this.fIncludeAncestors) {
				subAddClauses.Invoke(delegate(CNestedSetQueryResult resultNested) { return resultNested.AncestorsClause; });
			}
			if (this.fIncludeDescendents) {
				subAddClauses.Invoke(delegate(CNestedSetQueryResult resultNested) { return resultNested.DescendentsClause; });
			}
			//This is a bit of a hack. We merely want to include all the bugs that has any of the root nodes as its root (thus getting all parents and decendants)
			if (this.fIncludeEntireFamily) {
				// Roots may repeat, which the IN list tolerates. Example: results with roots 10,
				// 10 and 12 give ixBugRoot IN (10,10,12).
				ArrayList listOfChildRoots = new ArrayList();
				foreach (CNestedSetQueryResult r in listInnerNestedSet) {
					listOfChildRoots.Add(r.ixBugRoot);
				}
				if (listOfChildRoots.Count > 0) {
					listOfConditions.Add("(" + CNestedSetQueryResult.NestedSetFamilyTable + ".ixBugRoot IN (" + Strings.Join(listOfChildRoots, ",") + "))");
				}
			}
			// Returns an empty string when no condition was added; both callers check the length
			// before using it.
			return Strings.Join(listOfConditions.ToArray(), " OR ");
		}

		internal string BuildInQuerySelect() {
			// Example: inner ids 7 and 9 give IIF(Bug.ixBug IN (-1,7,9), 1, 0), so only
			// first-query matches get 1.
			return "(" + __Global.__Current.GetSqlIIF("Bug.ixBug IN (" + this.BuildInIxBugString() + ")", Conversion.CStr(1), Conversion.CStr(0)) + ")"
				+ " As " + sColumnMatchesQuery + " ";
		}

		internal string BuildInIxBugString() {
			// The leading -1 keeps the IN list valid SQL when the first query returned no rows.
			return listInnerIxBug.Count > 0 ? "-1," + Strings.Join(listInnerIxBug.ToArray(), ",") : "-1" ;
		}
	}

	// <summary>CNestedSetQueryResult</summary>
	internal class CNestedSetQueryResult : System.IComparable {
		public int ixBug;
		public int ixBugParent;
		public int ixBugRoot = 0;
		public int iSetLeft;
		public int iSetRight;

		internal CNestedSetQueryResult(int ixBug, int ixBugParent, int ixBugRoot, int iSetLeft, int iSetRight) {
			this.ixBug = ixBug;
			this.ixBugParent = ixBugParent;
			this.ixBugRoot = ixBugRoot;
			this.iSetLeft = iSetLeft;
			this.iSetRight = iSetRight;

			// A top-level bug with no stored root is treated as the root of its own set, so the
			// clauses below can filter on its own id.
			if (this.ixBugRoot <= 0) {
				this.ixBugRoot = ixBug;
			}
		}

		public int Root {
			get {
				return ixBugRoot;
			}
		}

		/// <summary>
		/// A root sits at iSetLeft 0, so any positive left value means the bug has a parent.
		/// </summary>
		public bool HasAncestors {
			get {
				return iSetLeft > 0;
			}
		}

		/// <summary>
		/// A leaf spans two adjacent numbers: for example 3..4 gives a difference of 1 (no
		/// descendants), while 3..6 gives 3.
		/// </summary>
		public bool HasDescendents {
			get {
				return iSetRight - iSetLeft > 1;
			}
		}

		public string AncestorsAndDescendentsClause {
			get {
				String sText = null;
				if (HasAncestors || HasDescendents) {
					// Matches rows whose left value lies inside this bug's span (the bug and its
					// descendants) or whose span encloses this bug's left value (its ancestors).
					// Both cases include the bug itself.
					sText = Strings.FormatString("{3}.ixBugRoot = {0} AND (({3}.iSetLeft BETWEEN {1} AND {2}) OR ({1} BETWEEN {3}.iSetLeft AND {3}.iSetRight))", this.ixBugRoot, this.iSetLeft, this.iSetRight, NestedSetFamilyTable);
				} else {
					sText = "";
				}
				return sText;
			}
		}

		public string AncestorsClause {
			get {
				String sText = null;
				if (HasAncestors) {
					// Example: root 10 and left 2 give a condition matching every row of tree 10
					// whose span contains 2, which means the bug and each of its ancestors.
					sText = Strings.FormatString("{2}.ixBugRoot = {0} AND ({1} BETWEEN {2}.iSetLeft AND {2}.iSetRight)", this.ixBugRoot, this.iSetLeft, NestedSetFamilyTable);
				} else {
					sText = "";
				}
				return sText;
			}
		}

		public string DescendentsClause {
			get {
				String sText = null;
				if (HasDescendents) {
					// Example: root 10 and span 2..5 give a condition matching rows of tree 10
					// with iSetLeft from 2 through 5, which means the bug and its subtree.
					sText = Strings.FormatString("{3}.ixBugRoot = {0} AND ({3}.iSetLeft BETWEEN {1} AND {2})", this.ixBugRoot, this.iSetLeft, this.iSetRight, NestedSetFamilyTable);
				} else {
					sText = "";
				}
				return sText;
			}
		}

		public string EntireFamilyClause {
			get {
				String sText = null;
				sText = Strings.FormatString("{1}.ixBugRoot = {0}", this.ixBugRoot, NestedSetFamilyTable);
				return sText;
			}
		}

		public static string NestedSetFamilyTable {
			get {
				String sTableName = null;
				sTableName = __Global.__Current.g_fMySQL ? "Bug" : "BugNestedFamily";
				return sTableName;
			}
		}

		/// <summary>
		/// Orders by root and then by iSetLeft, so each tree's rows come out in pre-order. For
		/// example, (root 3, left 5) sorts before (root 4, left 0). The cast throws if o is not a
		/// CNestedSetQueryResult.
		/// </summary>
		public int CompareTo(object o) {
			CNestedSetQueryResult resultOther = null;
			int iSorted = 0;
			resultOther = (CNestedSetQueryResult)o;
			if (this.ixBugRoot == resultOther.ixBugRoot) {
				iSorted = this.iSetLeft.CompareTo(resultOther.iSetLeft);
			} else {
				iSorted = this.ixBugRoot.CompareTo(resultOther.ixBugRoot);
			}
			return iSorted;
		}
	}
}

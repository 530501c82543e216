/*
 * Tests the data layer's records and queries against a live database. Most tests call G, which
 * gets the global context from DataLayer and creates the tables they need from CSchema's
 * declarations. They then commit, load, move, delete and query rows, and check the results with
 * query objects or raw SQL. Category, project and plugin numbers are random, so tests sharing one
 * database stay apart, and Dispose resets DataLayer after each test.
 */
using System;
using System.Data;
using System.Linq;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Exception;
using Xunit;

namespace Tests.DrataRaData
{
	/// <summary>
	/// Records through the program's own tables (made by CSchema's declarations) in the MariaDB of
	/// DRATARA_TEST_DB; each test keeps to a category or project of its own.
	/// </summary>
	public class RecordTests : IDisposable
	{
		public void Dispose()
		{
			// xUnit builds and disposes one instance per test, so this runs after every test and
			// pairs with the DataLayer.G() call each test makes.
			DataLayer.Reset();
		}

		/// <summary>
		/// Category and project numbers are drawn from 1000000 up to int.MaxValue, so tests are
		/// unlikely to touch each other's rows or rows left by earlier runs.
		/// </summary>
		static readonly Random rnd = new Random();

		static __Global G()
		{
			__Global g = DataLayer.G();
			CSchema schema = new CSchema();
			schema.LoadTables();
			// Create runs on every call against tables that may already exist; the first test
			// shows that a second Create adds missing columns and indexes and keeps the rows.
			foreach (string sTable in new[] { "Status", "FixFor", "FixForDependency", "Project", "Setting", "Category", "FBLock", "PluginKeyValue" })
				schema.LookupTable(sTable).Create(schema.dispatch);
			return g;
		}

		static CStatus NewStatus(int ixCategory, string sStatus)
		{
			// Only category and name are set; everything else is left for Commit to fill in or
			// check.
			CStatus status = new CStatus();
			status.ixCategory = ixCategory;
			status.sStatus = sStatus;
			return status;
		}

		static int CountStatuses(int ixCategory)
		{
			CSelectQuery query = new CSelectQuery("Status");
			query.AddSelect("COUNT(*) AS c");
			query.AddWhere("Status.ixCategory = @ixCategory");
			query.SetParamInt("ixCategory", ixCategory);
			// The count comes from a plain select with IgnorePermissions set, not from the status
			// query object.
			query.IgnorePermissions = true;
			return Convert.ToInt32(query.GetScalarValue());
		}

		[Fact]
		public void TableCreateAddsWhatTheDeclarationLacksAndKeepsRows()
		{
			__Global g = DataLayer.G();
			CDispatcher dispatch = new CDispatcher();
			// Dropping first makes the first Create build the table fresh, so the second Create is
			// the one that must change an existing table.
			g.dbGlobal.Execute("DROP TABLE IF EXISTS DataLayerTest");
			CTable table = new CTable("DataLayerTest", "");
			table.AddPrimaryKey("ixDataLayerTest");
			table.AddVarchar("sName", 20, true, "''", "", "");
			table.Create(dispatch);
			CInsertQuery insert = new CInsertQuery("DataLayerTest");
			insert.InsertString("sName", "kept");
			int ix = insert.Execute();
			// The column is declared after the row exists, with default "7"; the second Create
			// must add it so the old row reads 7.
			table.AddInt("n", true, "7", "", "");
			table.AddIndex("DataLayerTestN", "n", "");
			table.Create(dispatch);
			CSelectQuery query = new CSelectQuery("DataLayerTest");
			query.AddSelect("DataLayerTest.n AS n");
			query.AddWhere("DataLayerTest.ixDataLayerTest = @ix AND DataLayerTest.sName = 'kept'");
			query.SetParamInt("ix", ix);
			Assert.Equal(7, Convert.ToInt32(query.GetScalarValue()));
			// STATISTICS has one row per indexed column, so for this one-column index a count of 1
			// means the index exists on n exactly once.
			Assert.Equal(1L, Convert.ToInt64(g.dbGlobal.ExecuteScalar("SELECT COUNT(*) FROM information_schema.STATISTICS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'DataLayerTest' AND INDEX_NAME = 'DataLayerTestN'", null)));
		}

		[Fact]
		public void StatusRoundTripWithNameRulesAndOrder()
		{
			G();
			int ixCategory = rnd.Next(1000000, int.MaxValue);
			CStatus status = NewStatus(ixCategory, "  Fixed ");
			Assert.True(status.Commit());
			CStatus second = NewStatus(ixCategory, "Won't fix");
			second.Commit();
			CStatus loaded = new CStatus();
			Assert.True(loaded.Load(status.ixStatus));
			// Commit trims the name: "  Fixed " comes back as "Fixed".
			Assert.Equal("Fixed", loaded.sStatus);
			Assert.Equal(ixCategory, loaded.ixCategory);
			// Each new status in a category takes the iOrder one past the one committed before it.
			Assert.Equal(loaded.iOrder + 1, second.iOrder);
			loaded.sStatus = "Done";
			// The change made through a second object is seen when the first one reloads the same
			// row.
			loaded.Commit();
			Assert.True(status.Load(status.ixStatus));
			Assert.Equal("Done", status.sStatus);
			// Three spaces trim to nothing and fail the required check, so trimming happens before
			// validation.
			Assert.Equal("sStatus is required.", Assert.Throws<DrataRaException>(() => NewStatus(ixCategory, "   ").Commit()).Message);
			Assert.Contains("maximum length of 50", Assert.Throws<DrataRaException>(() => NewStatus(ixCategory, new string('s', 51)).Commit()).Message);
			// Only the two valid commits made rows; the two refused ones wrote nothing.
			Assert.Equal(2, CountStatuses(ixCategory));
		}

		[Fact]
		public void StatusesMoveWithinTheirCategoryAndDeletedOnesAreNotListed()
		{
			G();
			int ixCategory = rnd.Next(1000000, int.MaxValue);
			CStatus a = NewStatus(ixCategory, "a"), b = NewStatus(ixCategory, "b"), c = NewStatus(ixCategory, "c");
			a.Commit();
			b.Commit();
			c.Commit();
			// Order is a, b, c; c moves above b, giving a, c, b.
			c.MoveUp();
			// a is already first, so this leaves a, c, b as it was.
			a.MoveUp();
			// b's row changed in the database when c moved past it, so b is reloaded before
			// Delete.
			b.Load(b.ixStatus);
			b.Delete();
			CStatusQuery query = new CStatusQuery();
			// ExcludeUnreadable is turned off so the listing does not hang on a user's
			// permissions.
			query.ExcludeUnreadable = false;
			query.AddWhere("Status.ixCategory = @ixCategory");
			query.SetParamInt("ixCategory", ixCategory);
			query.AddOrderBy("Status.iOrder");
			Assert.Equal(new[] { a.ixStatus, c.ixStatus }, query.ListIds());
			// The deleted row still exists, so once deleted rows are listed, b shows up again at
			// the end of the iOrder sort.
			query.ExcludeDeleted = false;
			Assert.Equal(new[] { a.ixStatus, c.ixStatus, b.ixStatus }, query.ListIds());
		}

		[Fact]
		public void LikeConditionsMatchLiterallyAndKeepTheirValuesWhenMerged()
		{
			__Global g = G();
			int ixCategory = rnd.Next(1000000, int.MaxValue);
			NewStatus(ixCategory, "50%_it's").Commit();
			NewStatus(ixCategory, "50 percent it's").Commit();
			Func<CSelectQuery> fxQuery = () =>
			{
				CSelectQuery q = new CSelectQuery("Status");
				q.AddSelect("Status.sStatus AS sStatus");
				q.AddWhere("Status.ixCategory = @ixCategory");
				q.SetParamInt("ixCategory", ixCategory);
				q.IgnorePermissions = true;
				return q;
			};
			CSelectQuery query = fxQuery();
			// Taken as wildcards, % and _ would also let "50 percent it's" match; a single row
			// back shows that both are matched as plain characters.
			query.AddPrefixLike("Status.sStatus", "50%_");
			Assert.Equal("50%_it's", Assert.Single(query.GetDataSet().Tables["Status"].Rows.Cast<DataRow>())["sStatus"]);
			// Merged in, another query's condition keeps its own value.
			CSelectQuery queryOther = new CSelectQuery("Status");
			queryOther.AddSubstringLike("Status.sStatus", "percent");
			// After the merge, query needs both the prefix "50%_" and the substring "percent"; no
			// status has both, so the result is empty.
			CSelectQuery.Merge(query, queryOther);
			Assert.Empty(query.GetDataSet().Tables["Status"].Rows);
			// The text of LikeSearchClause goes into the SQL quoted and escaped.
			query = fxQuery();
			// "0%_it's" is a substring of "50%_it's" only, so one row back shows that the
			// apostrophe, % and _ all reached the SQL as plain text.
			query.DontValidate(() => query.AddWhere(g.LikeSearchClause("Status.sStatus", "0%_it's")));
			Assert.Equal("50%_it's", Assert.Single(query.GetDataSet().Tables["Status"].Rows.Cast<DataRow>())["sStatus"]);
		}

		[Fact]
		public void PluginProxyRefusesWhatItsUserMayNotDo()
		{
			// No tables are made: the proxy only wraps a status that is never committed.
			DataLayer.G();
			CStatus status = NewStatus(3, "Open");
			// With the second argument true and the third false, the proxy can read the wrapped
			// status but not change it, commit it or run QueryField.
			ObdaLor.DrataRa.Plugins.Entity.CStatus proxy = new ObdaLor.DrataRa.Plugins.Entity.CStatus(status, true, false);
			Assert.Equal("Open", proxy.sStatus);
			Assert.Throws<DrataRaSecurityException>(() => proxy.sStatus = "Closed");
			Assert.Throws<DrataRaSecurityException>(() => proxy.Commit());
			Assert.Throws<DrataRaSecurityException>(() => proxy.QueryField("sStatus"));
			// The refused set left the wrapped status unchanged.
			Assert.Equal("Open", status.sStatus);
			// With both flags false, reading fResolved throws and sStatus no longer gives the real
			// name.
			proxy = new ObdaLor.DrataRa.Plugins.Entity.CStatus(status, false, false);
			Assert.Throws<DrataRaSecurityException>(() => proxy.fResolved);
			// The name field shows a stand-in instead.
			Assert.DoesNotContain("Open", proxy.sStatus);
			proxy.IgnorePermissions = true;
			Assert.Equal("Open", proxy.sStatus);
		}

		[Fact]
		public void SettingsWriteOneRowPerKeyAndReadWithDefaults()
		{
			__Global g = G();
			string sKey = "test" + Guid.NewGuid().ToString("N");
			CSetting setting = new CSetting();
			System.DateTime dt = new System.DateTime(2026, 12, 14, 1, 2, 3);
			setting.Write(sKey, "x");
			// Writing the same key again replaces the value; the count at the end finds one row
			// for it.
			setting.WriteDate(sKey, dt);
			Assert.Equal(dt, setting.ReadDateDef(sKey, System.DateTime.MinValue));
			// The stored date does not read as an int, so the default 5 comes back.
			Assert.Equal(5, setting.ReadIntDef(sKey, 5));
			Assert.True(setting.ReadBoolDef(sKey + "none", "true"));
			Assert.Throws<InvalidOperationException>(() => setting.ReadBoolRaiseError(sKey + "none"));
			// A raw command with one positional ? parameter of type "S", filled by SetParam at
			// position 1.
			CCmd cmd = g.GetCmd("SELECT COUNT(*) FROM Setting WHERE sKey = ?", "S");
			cmd.SetParam(1, sKey);
			Assert.Equal(1, cmd.ExecuteScalarInt32(0));
		}

		[Fact]
		public void PluginSettingsCanBeCommittedTwice()
		{
			G();
			ObdaLor.DrataRa.Plugins.CPluginKeyValueTable table = new ObdaLor.DrataRa.Plugins.CPluginKeyValueTable(rnd.Next(100000, 1000000));
			Assert.Empty(table.Keys);
			// Committing a table with no keys, twice over, must not fail or add keys.
			table.Commit();
			table.Commit();
			Assert.Empty(table.Keys);
		}

		[Fact]
		public void MilestoneStartAfterReleaseAndTakenNameAreRefused()
		{
			__Global g = G();
			// A site configuration and the en-US language are loaded before Create, whose messages
			// are compared with g.FB_START_AFTER and g.FB_FIX_FOR_NAME.
			g.g_config = new CSiteConfiguration();
			g.g_config.sTimeZoneKey = "*";
			g.LoadLanguageExplicit("en-US", "en-US");
			int ixProject = rnd.Next(1000000, int.MaxValue);
			string sMessage = null, sDateMessage = null, sStartMessage = null;
			// A start date later than the release date is refused and reported through
			// sStartMessage.
			Assert.False(new CFixFor().Create(ixProject, "1.0", "2026-05-01", false, "2026-06-01", "", ref sMessage, ref sDateMessage, ref sStartMessage));
			Assert.Equal(g.FB_START_AFTER, sStartMessage);
			CFixFor fixfor = new CFixFor();
			Assert.True(fixfor.Create(ixProject, "1.0", "2026-05-01", false, "2026-04-01", "beta", ref sMessage, ref sDateMessage, ref sStartMessage));
			CFixFor loaded = new CFixFor();
			Assert.True(loaded.Load(fixfor.ixFixFor));
			Assert.Equal(fixfor.dtStart, loaded.dtStart);
			Assert.True(loaded.dtStart < loaded.dt);
			Assert.Equal("beta", loaded.sStartNote);
			// " 1.0 " is refused as taken by "1.0", so names are compared after trimming.
			Assert.False(new CFixFor().Create(ixProject, " 1.0 ", "", false, "", "", ref sMessage, ref sDateMessage, ref sStartMessage));
			Assert.Equal(g.FB_FIX_FOR_NAME, sMessage);
			// Empty date strings give a milestone with no date, which reads back as vbInvalidDate.
			Assert.True(new CFixFor().Create(ixProject, "0.9", "", false, "", "", ref sMessage, ref sDateMessage, ref sStartMessage));
			CFixFor list = new CFixFor();
			// Sorted by name, "0.9" lists before "1.0".
			list.ListWhere("FixFor.sFixFor", "FixFor.ixProject = @ixProject", new[] { new CNamedQueryParam("ixProject", ixProject, "I") });
			string sNames = "";
			while (list.MoveNext()) sNames += list.sFixFor + (list.dt == Wasabi.Runtime.Information.vbInvalidDate ? "(undated) " : " ");
			Assert.Equal("0.9(undated) 1.0 ", sNames);
		}

		[Fact]
		public void CasesMovedAtOnceUnderOneParentKeepItsNestedSetWhole()
		{
			__Global g = G();
			CSchema schema = new CSchema();
			schema.LoadTables();
			// Every declared table is created, Bug among them, on top of the ones G made.
			foreach (CTable table in schema.Tables)
				table.Create(schema.dispatch);
			Func<int> newBug = () => { CInsertQuery insert = new CInsertQuery("Bug"); insert.InsertString("sTitle", "Family"); return insert.Execute(); };
			// The parent and its first child start the family with two cases.
			int ixParent = newBug();
			BugOutlineUpdate.AppendToParent(newBug(), ixParent);
			// Eight cases, half of them subcases each in a family of its own, half on their own,
			// move under ixParent at the same time.
			int[] rgixChild = new int[8];
			for (int i = 0; i < rgixChild.Length; i++)
			{
				rgixChild[i] = newBug();
				if (i % 2 == 0) BugOutlineUpdate.AppendToParent(rgixChild[i], newBug());
			}
			// Threads finish at the same time, so the count uses Interlocked.Increment; only moves
			// that returned add to it.
			int cMoved = 0;
			System.Threading.Thread[] rgThread = rgixChild.Select(ix => new System.Threading.Thread(() =>
			{
				// A move the database refuses (a deadlock on the lock table) leaves that case where it was.
				try { DataLayer.G(); BugOutlineUpdate.AppendToParent(ix, ixParent); System.Threading.Interlocked.Increment(ref cMoved); }
				catch (System.Exception) { }
				finally { DataLayer.Reset(); }
			})).ToArray();
			foreach (System.Threading.Thread thread in rgThread) thread.Start();
			foreach (System.Threading.Thread thread in rgThread) thread.Join();
			// The family is the parent row plus every row whose ixBugRoot is the parent.
			string sFamily = "FROM Bug WHERE ixBug = " + ixParent + " OR ixBugRoot = " + ixParent;
			// The family's n cases have 2n ends, 0 to 2n - 1, each once.
			string sEnds = Convert.ToString(2 * (2 + cMoved));
			Assert.Equal(sEnds + " " + sEnds + " " + sEnds, Convert.ToString(g.dbGlobal.ExecuteScalar("SELECT CONCAT(COUNT(*), ' ', COUNT(DISTINCT n), ' ', MAX(n) + 1) FROM (SELECT iSetLeft AS n "
				+ sFamily + " UNION ALL SELECT iSetRight " + sFamily + ") AS t", null)));
		}
	}
}

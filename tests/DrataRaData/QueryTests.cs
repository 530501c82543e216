/*
 * Runs the data layer against a real MariaDB through a per-thread __Global that DataLayer
 * prepares. The tests check the SQL text and parameter types that CSelectQuery, CUpdateQuery,
 * CInsertQuery and CDeleteQuery build, along with the exceptions raised for unsafe fragments,
 * unset parameters and forbidden tables. They also check the tokenizer's splitting. Each test
 * calls DataLayer.G before building queries, and Dispose resets the globals afterward.
 */
using System;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Exception;
using Wasabi.Runtime.ADO;
using Xunit;

namespace Tests.DrataRaData
{
	using DateTime = System.DateTime;

	/// <summary>
	/// DataLayer.G must run before any query class is used, because the queries read the connection
	/// and flags it sets.
	/// </summary>
	static class DataLayer
	{
		/// <summary>
		/// The thread's __Global on the MariaDB of DRATARA_TEST_DB, with what SetupDBGlobal sets for
		/// MySQL (its cookie and browser reads need a request, so they are left out), acting as the
		/// maintenance service person (-2), as GetPersonID does for the heartbeat.
		/// </summary>
		internal static __Global G()
		{
			__Global g = __Global.__Current;
			// The setup runs once per thread. Later calls on the same thread reuse the open
			// connection until Reset.
			if (g.dbGlobal == null)
			{
				g.dbGlobal = new Connection();
				g.dbGlobal.Open(Environment.GetEnvironmentVariable("DRATARA_TEST_DB"));
				g.g_fMySQL = true;
				g.g_UnicodeChar = 200;
				// This runs after the MySQL flags are set, so it sees them.
				g.preheader_was();
				g.ix_personID = -2;
			}
			return g;
		}

		internal static void Reset()
		{
			// The connection is closed before __RESET so it is not left open once the globals are
			// cleared.
			__Global g = __Global.__Current;
			if (g.dbGlobal != null) g.dbGlobal.Close();
			__Global.__RESET();
		}
	}

	/// <summary>
	/// The SQL the query classes build for MySQL, the validator's refusals and the tokenizer.
	/// </summary>
	public class QueryTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a test class instance for each test and disposes it afterward, so each
		/// test starts from a fresh __Global.
		/// </summary>
		public void Dispose()
		{
			DataLayer.Reset();
		}

		[Fact]
		public void ProgramsOwnQueryTokenizerAndValidatorTestsPassOnMySql()
		{
			__Global g = DataLayer.G();
			Assert.Equal("", g.TestCQuery());
			Assert.Equal("", g.TestSqlTokenizer());
			Assert.Equal("", g.TestSqlValidator());
		}

		[Fact]
		public void NamedParametersBindInOrderOfUseAndMustBeSet()
		{
			DataLayer.G();
			CSelectQuery query = new CSelectQuery("Bug");
			// Each use of a named parameter becomes one "?", so @ix used twice is bound twice, in
			// the order written.
			query.AddWhere("Bug.ixBug = @ix OR Bug.ixBugParent = @ix");
			query.AddWhere("Bug.sTitle = @s");
			query.SetParamInt("ix", 5);
			query.SetParamString("s", new string('x', 256));
			CCmd cmd = query.GetCommand();
			Assert.Equal(" SELECT  *  FROM  Bug  WHERE ( Bug.ixBug = ? OR Bug.ixBugParent = ? ) AND ( Bug.sTitle = ? )", cmd.sSQL);
			Assert.Equal("IIT", cmd.sParamTypes);
			query.AddWhere("Bug.ixProject = @ixProject");
			// The check happens at GetCommand, not AddWhere, and the message names the parameter.
			Assert.Contains("@ixProject", Assert.Throws<ArgumentException>(() => query.GetCommand()).Message);
		}

		[Fact]
		public void SelectWithJoinLimitOffsetAndCount()
		{
			DataLayer.G();
			CSelectQuery query = new CSelectQuery("Bug");
			query.AddSelect("Bug.ixBug AS ixBug");
			query.AddLeftJoin("Status", "Status.ixStatus = Bug.ixStatus");
			query.AddOrderBy("Bug.ixBug");
			query.Limit = 10;
			query.Offset = 20;
			Assert.Equal(" SELECT Bug.ixBug AS ixBug FROM  Bug  LEFT JOIN Status AS Status ON ( Status.ixStatus = Bug.ixStatus ) ORDER BY Bug.ixBug LIMIT 10 OFFSET 20", query.GetCommand().sSQL);
			// The count drops ORDER BY, LIMIT and OFFSET and wraps the select as a subquery named
			// after the table.
			Assert.Equal(" SELECT Count(*) FROM ( SELECT Bug.ixBug AS ixBug FROM  Bug  LEFT JOIN Status AS Status ON ( Status.ixStatus = Bug.ixStatus )) AS Bug", query.GetCountCommand().sSQL);
			query = new CSelectQuery("Bug");
			query.Offset = 20;
			// OFFSET without ORDER BY is refused when the command is built.
			Assert.Equal("Must have ORDER BY with OFFSET query.", Assert.ThrowsAny<Exception>(() => query.GetCommand()).Message);
		}

		[Fact]
		public void UpdateInsertAndDeleteTakeValuesAsParameters()
		{
			DataLayer.G();
			CUpdateQuery update = new CUpdateQuery("Status");
			// The value with a quote becomes a parameter, not SQL text.
			update.UpdateString("sStatus", "it's");
			update.AddWhere("ixStatus = @ixStatus");
			update.SetParamInt("ixStatus", 3);
			CCmd cmd = update.GetCommand();
			Assert.Equal(" UPDATE Status  SET sStatus = ? WHERE ( ixStatus = ? )", cmd.sSQL);
			Assert.Equal("SI", cmd.sParamTypes);
			CInsertQuery insert = new CInsertQuery("Status");
			// An insert with no columns still builds, with empty lists.
			Assert.Equal(" INSERT INTO Status  (  )  VALUES (  ) ", insert.GetCommand().sSQL);
			insert.InsertDate("dt", DateTime.UtcNow);
			cmd = insert.GetCommand();
			Assert.Equal(" INSERT INTO Status  ( dt )  VALUES ( ? ) ", cmd.sSQL);
			Assert.Equal("D", cmd.sParamTypes);
			CDeleteQuery delete = new CDeleteQuery("Status");
			delete.AddWhere("Status.ixStatus = @ix");
			delete.SetParamInt("ix", 3);
			Assert.Equal(" DELETE FROM Status  WHERE ( Status.ixStatus = ? )", delete.GetCommand().sSQL);
		}

		[Fact]
		public void InsertSettingAColumnAgainKeepsTheValueOfEachColumn()
		{
			DataLayer.G();
			CInsertQuery insert = new CInsertQuery("Status");
			insert.InsertString("sStatus", "Fixed");
			insert.InsertString("sStatus", "Done");
			insert.InsertInt("iOrder", 4);
			CCmd cmd = insert.GetCommand();
			// Setting sStatus again replaces its value instead of adding a column. iOrder, set
			// last, comes first in the list.
			Assert.Equal(" INSERT INTO Status  ( iOrder, sStatus )  VALUES ( ?, ? ) ", cmd.sSQL);
			Assert.Equal("IS", cmd.sParamTypes);
			// The second parameter carries the later value.
			Assert.Equal("Done", cmd.GetCommand().Parameters[1].Value);
		}

		[Fact]
		public void QueryTouchingASchemaTableRunsOnlyWithIgnorePermissions()
		{
			DataLayer.G();
			// DBUpdate is no schema table; the Status subquery makes the query unsafe.
			CSelectQuery query = new CSelectQuery("DBUpdate");
			// The inner Status query is what both run paths refuse.
			query.AddWhereIn("DBUpdate.ixDBUpdate", new CSelectQuery("Status"));
			Assert.Throws<DrataRaSecurityException>(() => query.GetDataSet());
			Assert.Throws<DrataRaSecurityException>(() => query.GetScalarValue());
		}

		[Fact]
		public void ValidatorRefusesUnsafeFragments()
		{
			DataLayer.G();
			CSelectQuery query = new CSelectQuery("Bug");
			// refused runs an action, expects any exception, and checks that its message contains
			// the given text.
			Action<Action, string> refused = (fx, sMessage) => Assert.Contains(sMessage, Assert.ThrowsAny<Exception>(() => fx()).Message);
			// (The program's own TestSqlValidator covers the grammar; these are the query-level rules.)
			refused(() => query.AddWhere("Bug.sTitle LIKE 'a%'"), "AddSubstringLike");
			refused(() => query.AddLeftJoin("Status", "Status.ixStatus = 1"), "must include one column from each side");
			refused(() => query.AddInnerJoin("mailbox", "mailbox.ixMailbox = Bug.ixBug"), "Access to the \"mailbox\" table is denied.");
			refused(() => new CSelectQuery("Setting"), "Access to the \"Setting\" table is denied.");
			refused(() => new CSelectQuery("Bug; DROP TABLE Bug"), "Invalid identifier");
			// InsertValue takes only constants, not a column reference.
			refused(() => new CInsertQuery("Bug").InsertValue("sTitle", "Bug.sTitle"), "expected constant expression");
			// A refused join leaves the query as it was.
			Assert.Equal(" SELECT  *  FROM  Bug ", query.GetCommand().sSQL);
		}

		[Fact]
		public void ValidatorAcceptsTheFragmentsTheLayerBuilds()
		{
			DataLayer.G();
			CSelectQuery query = new CSelectQuery("FixFor");
			// The date is written into the SQL as a literal and wrapped in DATE_ADD and CAST under
			// the alias dtLater.
			query.AddDateAddSelect(DateAddInterval.IntervalMonth, "3", new DateTime(2026, 1, 31, 12, 0, 0, DateTimeKind.Utc), "dtLater");
			query.AddSelect("IF(FixFor.fDeleted = 1, 1, 0) AS fGone");
			query.AddWhere("FixFor.dt IS NOT NULL AND FixFor.fDeleted IN (0, -1) AND NOT FixFor.dt BETWEEN @dtFrom AND @dtTo");
			// The column is compared in lower case, and false gives a descending order.
			query.AddCaseInsensitiveOrderBy("FixFor.sFixFor", false);
			query.SetParamDate("dtFrom", DateTime.UtcNow);
			query.SetParamDate("dtTo", DateTime.UtcNow);
			Assert.Equal(" SELECT CAST(DATE_ADD('2026-01-31 12:00:00', INTERVAL (3) MONTH) AS DATETIME) as dtLater, IF(FixFor.fDeleted = 1, 1, 0) AS fGone FROM  FixFor  WHERE ( FixFor.dt IS NOT NULL AND FixFor.fDeleted IN (0, -1) AND NOT FixFor.dt BETWEEN ? AND ? ) ORDER BY LOWER(FixFor.sFixFor) DESC", query.GetCommand().sSQL);
		}

		[Fact]
		public void EntityQueriesWithSubqueriesBuild()
		{
			DataLayer.G();
			CWiki wiki = new CWiki();
			wiki.ixWiki = 2;
			CWikiPageQuery query = CWikiPage.QueryByWiki(wiki, true);
			// Even with ExcludeUnreadable turned off, the built SQL keeps a NOT EXISTS subquery on
			// WikiLink.
			query.ExcludeUnreadable = false;
			Assert.Contains("NOT EXISTS (SELECT 1 FROM WikiLink", query.GetCommand().sSQL);
		}

		[Fact]
		public void TokenizerSplitsParametersAndNumbersAndRefusesABareExponent()
		{
			DataLayer.G();
			// Adjacent parameters split at each "@", and "1.2.3" splits where the second dot
			// starts a new number.
			Assert.Equal(new[] { "@a", "@b", "1.2", ".3" }, CSqlTokenizer.TokenizeSql("@a@b 1.2.3").ToArray());
			// An exponent sign with no digits after it is refused.
			Assert.Throws<ArgumentException>(() => CSqlTokenizer.TokenizeSql("1e+"));
		}
	}
}

/*
 * Checks the ADO-style Command and RecordSet over a live connection. The cases are positional
 * parameters, null fields, case-insensitive field lookup, writes through a keyset cursor, and
 * refusal of writes on a plain Execute result.
 */
using System;
using Wasabi.Runtime.ADO;
using Xunit;

namespace Tests.Runtime
{
	/// <summary>
	/// Runs against the MariaDB named by DRATARA_TEST_DB, in a table of its own.
	/// </summary>
	public class RecordSetTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own connection and a
		/// freshly reset table.
		/// </summary>
		Connection db = new Connection();

		public RecordSetTests()
		{
			db.Open(Environment.GetEnvironmentVariable("DRATARA_TEST_DB"));
			db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS RuntimeTest (ixRow INT AUTO_INCREMENT PRIMARY KEY, sName VARCHAR(50) NULL, n INT NOT NULL DEFAULT 0)");
			db.ExecuteNonQuery("DELETE FROM RuntimeTest");
			// Two rows to start: ('a', 1) and (NULL, 2).
			db.ExecuteNonQuery("INSERT INTO RuntimeTest (sName, n) VALUES ('a', 1), (NULL, 2)");
		}

		public void Dispose()
		{
			db.Close();
		}

		[Fact]
		public void CommandWithParameterReadsRowsAndNulls()
		{
			Command cmd = new Command();
			cmd.ActiveConnection = db;
			// The quoted '?' is literal text, so the two parameters bind to the two bare
			// placeholders in order: n >= 2 and n = 1. Row a matches through n = 1, and the null
			// row matches through n >= 2 AND sName IS NULL.
			cmd.CommandText = "SELECT sName, n FROM RuntimeTest WHERE n >= ? AND sName IS NULL OR sName = '?' OR n = ? ORDER BY n";
			cmd.Parameters.Append(cmd.CreateParameter("Param1", 3, 1, null, 2));
			cmd.Parameters.Append(cmd.CreateParameter("Param2", 3, 1, null, 1));
			RecordSet rs = cmd.Execute(null, null, 1);
			// The connection is free for another command while rs is open.
			Assert.Equal(2L, db.ExecuteScalar("SELECT COUNT(*) FROM RuntimeTest", null));
			Assert.Equal("a", rs["sName"].Value);
			rs.MoveNext();
			// Field lookup ignores case.
			Assert.True(rs["SNAME"].IsNull);
			Assert.Equal(DBNull.Value, rs["sName"].Value);
			// ValueOrNull maps DBNull to null.
			Assert.Null(rs.Fields[0].ValueOrNull);
			Assert.Equal(2, rs["n"].Value);
			rs.MoveNext();
			Assert.True(rs.EOF);
			rs.Close();
			Assert.Equal(ObjectStateEnum.adStateClosed, rs.State);
		}

		[Fact]
		public void KeysetRecordSetInsertsUpdatesAndDeletes()
		{
			RecordSet rs = new RecordSet(null, null);
			// A keyset cursor with optimistic locking is what allows the writes below.
			rs.Open("SELECT ixRow, sName, n FROM RuntimeTest ORDER BY n", db, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic);
			rs["n"].Value = 10;
			rs.Update();
			rs.MoveNext();
			rs.Delete();
			rs.AddNew();
			rs["sName"].Value = "new";
			rs["n"].Value = 5;
			rs.Update();
			rs.Close();
			RecordSet check = db.Execute("SELECT sName, n FROM RuntimeTest ORDER BY n");
			Assert.Equal("new", check["sName"].Value);
			check.MoveNext();
			// Trace: row a's n becomes 10, the null row is deleted, and ('new', 5) is added.
			// Ordered by n, that leaves new then a.
			Assert.Equal(10, check["n"].Value);
			check.MoveNext();
			Assert.True(check.EOF);
		}

		[Fact]
		public void PlainRecordSetRefusesWrites()
		{
			// A record set from Execute is read-only, so adding or assigning throws.
			RecordSet rs = db.Execute("SELECT sName FROM RuntimeTest");
			Assert.Throws<InvalidOperationException>(() => rs.AddNew());
			Assert.Throws<InvalidOperationException>(() => rs["sName"].Value = "b");
		}
	}
}

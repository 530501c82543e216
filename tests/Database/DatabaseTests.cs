/*
 * Exercises the database layer's Command, RecordSet and IndexFile types against a live server
 * whose connection string comes from the environment. The constructor runs before each test: it
 * creates the three tables if they are missing, empties both index tables and deletes the stored
 * generation, so each test starts with no index files and generation 0. Each test gets a fresh
 * connection from Db() and works through a Connection or an IndexFileFactory built on it.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using ObdaLor.Database;
using Xunit;

namespace Tests.Database
{
	/// <summary>
	/// Runs against the MariaDB named by DRATARA_TEST_DB, with the IndexFile, IndexFilePage and
	/// Setting tables laid out as the program's schema (CSchema) has them.
	/// </summary>
	public class DatabaseTests
	{
		/// <summary>
		/// Returns a new, unopened connection for each caller.
		/// </summary>
		static MySqlConnection Db()
		{
			return new MySqlConnection(Environment.GetEnvironmentVariable("DRATARA_TEST_DB"));
		}

		public DatabaseTests()
		{
			// CREATE TABLE IF NOT EXISTS leaves existing tables as they are, so only the DELETEs
			// reset state between tests.
			using (var conn = Db()) {
				conn.Open();
				foreach (string sSql in new[] {
					"CREATE TABLE IF NOT EXISTS Setting (ixSetting INT AUTO_INCREMENT PRIMARY KEY, sKey VARCHAR(64) NOT NULL DEFAULT '', sValue VARCHAR(255) NOT NULL DEFAULT '')",
					"CREATE TABLE IF NOT EXISTS IndexFile (ixIndexFile INT AUTO_INCREMENT PRIMARY KEY, sPrefix VARCHAR(255) NOT NULL DEFAULT '', sFilename VARCHAR(255) NOT NULL DEFAULT '', sLockKey VARCHAR(255) NOT NULL DEFAULT '', nLastModifiedLo INT NOT NULL DEFAULT 0, nLastModifiedHi INT NOT NULL DEFAULT 0, cbLengthLo INT NOT NULL DEFAULT 0, cbLengthHi INT NOT NULL DEFAULT 0, ixFirstGeneration INT NOT NULL DEFAULT 1, ixLastGeneration INT NOT NULL DEFAULT 1, dtExpires DATETIME NULL)",
					"CREATE TABLE IF NOT EXISTS IndexFilePage (ixIndexFilePage INT AUTO_INCREMENT PRIMARY KEY, ixIndexFile INT NOT NULL DEFAULT 0, nPage INT NOT NULL DEFAULT 0, sPage VARBINARY(8000) NULL)",
					"DELETE FROM IndexFile", "DELETE FROM IndexFilePage", "DELETE FROM Setting WHERE sKey = 'ixIndexGeneration'" }) {
					new MySqlCommand(sSql, conn).ExecuteNonQuery();
				}
			}
		}

		[Fact]
		public void CommandRunsSqlAndRecordSetReadsIt()
		{
			var oConnection = new Connection(Db(), false);
			using (var cmd = new Command(oConnection, null, "SELECT 6 * 7 AS n, 'x' AS s", ""))
			using (RecordSet rs = cmd.Execute()) {
				// One row: the first Read finds it and the second reports the end.
				Assert.True(rs.Read());
				Assert.Equal(42, Convert.ToInt32(rs["n"]));
				Assert.Equal("x", rs["s"]);
				Assert.False(rs.Read());
			}
		}

		[Fact]
		public void FailingSqlIsReportedWithItsTextAndTheConnectionStaysUsable()
		{
			var oConnection = new Connection(Db(), false);
			using (var cmd = new Command(oConnection, null, "SELECT * FROM NoSuchTable", "")) {
				// The DataException's message carries the statement text. The same Connection then
				// runs another command, whose count is 0 because the constructor emptied
				// IndexFile.
				var ex = Assert.Throws<DataException>(() => cmd.Execute());
				Assert.Contains("SQL: SELECT * FROM NoSuchTable", ex.Message);
			}
			using (var cmd = new Command(oConnection, null, "SELECT COUNT(*) FROM IndexFile", "")) {
				Assert.Equal(0, cmd.ExecuteScalarInt32(-1));
			}
		}

		[Fact]
		public void IndexFileIsSavedAndLoadedAsARow()
		{
			using (var factory = new IndexFileFactory(Db(), true)) {
				IndexFile file = factory.CreateFile("bug", "_1.cfs");
				// A created file has an id other than -1. Commit writes the changed length, and
				// GetFile reads a separate, loaded object back from the row.
				Assert.NotEqual(-1, file.ixIndexFile);
				file.cbLengthLo = 1234;
				file.Commit();

				IndexFile loaded = factory.GetFile(file.ixIndexFile);
				Assert.True(loaded.fLoaded);
				Assert.Equal("bug", loaded.sPrefix);
				Assert.Equal("_1.cfs", loaded.sFilename);
				Assert.Equal(1234, loaded.cbLengthLo);
			}
		}

		[Fact]
		public void IndexFileStoresReadsAndLocksPages()
		{
			using (var factory = new IndexFileFactory(Db(), true)) {
				IndexFile file = factory.CreateFile("bug", "segments");
				byte[] rgPage = { 1, 2, 3, 0, 255 };
				// Page 0 is written twice, and the second write replaces the first. Reading page 0
				// with length 3 returns its two bytes padded with a zero, and a page never written
				// reads as null.
				file.SetPage(0, rgPage);
				file.SetPage(0, new byte[] { 9, 8 });
				file.SetPage(1, rgPage);
				Assert.Equal(rgPage, file.GetPage(1, rgPage.Length));
				Assert.Equal(new byte[] { 9, 8, 0 }, file.GetPage(0, 3));
				Assert.Null(file.GetPage(2, 3));

				// Both objects refer to one row, so a lock taken through one is seen by the other,
				// which is refused while the lock is held. After Unlock the other takes the lock,
				// and the first holder's key no longer counts as valid.
				IndexFile other = factory.GetFile(file.ixIndexFile);
				Assert.True(file.Lock("me", TimeSpan.FromMinutes(1)));
				Assert.True(other.IsLocked());
				Assert.False(other.Lock("you", TimeSpan.FromMinutes(1)));
				Assert.True(file.IsLockStillValid("me"));
				file.Unlock();
				Assert.True(other.Lock("you", TimeSpan.FromMinutes(1)));
				Assert.False(file.IsLockStillValid("me"));
			}
		}

		[Fact]
		public void CommittedGenerationIsWrittenToTheSettingAndReadBack()
		{
			using (var factory = new IndexFileFactory(Db(), true)) {
				// Starts at 0 because the constructor deleted the stored value. Two begin and
				// commit pairs make it 2, and a new factory reads 2 back, so the count is stored
				// in the database.
				Assert.Equal(0, factory.GetGeneration());
				for (int i = 0; i < 2; i++) {
					factory.BeginIndexTransaction();
					factory.CommitIndexTransaction();
				}
			}
			using (var factory = new IndexFileFactory(Db(), true)) {
				Assert.Equal(2, factory.GetGeneration());
			}
		}

		[Fact]
		public void FilesOfARolledBackIndexTransactionAreHidden()
		{
			using (var factory = new IndexFileFactory(Db(), true)) {
				factory.BeginIndexTransaction();
				factory.CreateFile("bug", "kept");
				factory.CommitIndexTransaction();

				factory.BeginIndexTransaction();
				factory.CreateFile("bug", "dropped");
				factory.RollbackIndexTransaction();
				// The rolled-back file isn't listed, so only "kept" comes back.
				IndexFile[] rgFile = factory.GetFiles("bug", false);
				Assert.Equal(new[] { "kept" }, Array.ConvertAll(rgFile, f => f.sFilename));
			}
		}
	}
}

using System;
using System.Resources;
using ObdaLor.Licensing;
using Xunit;
using Connection = Wasabi.Runtime.ADO.Connection;

namespace Tests.Licensing
{
	/// <summary>
	/// Runs against the MariaDB named by DRATARA_TEST_DB, with the Licenses and Person tables laid
	/// out as the program's schema (CSchema) has them. Without the embedded public key no licence
	/// can be verified here.
	/// </summary>
	public class LicensingTests : IDisposable
	{
		readonly Connection db = new Connection();

		public LicensingTests()
		{
			db.Open(Environment.GetEnvironmentVariable("DRATARA_TEST_DB"));
			foreach (string sSql in new[] {
				"CREATE TABLE IF NOT EXISTS Licenses (ixLicense INT AUTO_INCREMENT PRIMARY KEY, sLicense VARCHAR(255) NOT NULL DEFAULT '', sSignature VARBINARY(1000) NOT NULL, sLicense2 VARCHAR(255) NOT NULL DEFAULT '', sSignature2 VARBINARY(1000) NOT NULL, sLicense3 VARCHAR(255) NOT NULL DEFAULT '', sSignature3 VARBINARY(1000) NOT NULL)",
				"CREATE TABLE IF NOT EXISTS Person (ixPerson INT AUTO_INCREMENT PRIMARY KEY, sFullName VARCHAR(50) NOT NULL DEFAULT '', fDeleted INT NOT NULL DEFAULT 0, fCommunity SMALLINT NULL DEFAULT 0, fVirtual SMALLINT NULL DEFAULT 0)",
				"DELETE FROM Licenses", "DELETE FROM Person",
				"INSERT INTO Person (sFullName) VALUES ('Ann'), ('Bob')" }) {
				db.ExecuteNonQuery(sSql);
			}
			License.ForceLicenseRefresh();
		}

		public void Dispose()
		{
			db.Close();
		}

		[Fact]
		public void WithNoLicenceTheUsersAreCountedAndNoSeatsGiven()
		{
			Assert.Equal(2, License.GetUserCount(db));
			Assert.Equal(0, License.GetDrataRaLicenseCount(db));
			Assert.Equal(0, License.GetKilnLicenseCount(db));
			Assert.Empty(License.GetOrderList(db));
		}

		[Fact]
		public void NoNewCaseWithoutLicenceCapacity()
		{
			Assert.Throws<LicenseException>(() => NewBug.Create(db, System.DateTime.Now));
		}

		[Fact]
		public void UnsignedLicenceIsReadButRefused()
		{
			db.ExecuteNonQuery("INSERT INTO Licenses (sLicense, sSignature, sSignature2, sSignature3) VALUES ('unsigned', '', '', '')");
			Assert.NotEqual("", License.GetOrderNumbers(db));
			Assert.Equal(0, License.GetDrataRaLicenseCount(db));
			Assert.Empty(License.GetOrderList(db));
		}

		[Fact]
		public void SignedLicenceCannotBeVerifiedWithoutTheEmbeddedKey()
		{
			// 64 bytes, the length of a real signature, but not made with the key
			db.ExecuteNonQuery("INSERT INTO Licenses (sLicense, sSignature, sSignature2, sSignature3) VALUES ('tampered', REPEAT('x', 64), '', '')");
			Assert.Throws<MissingManifestResourceException>(() => License.GetDrataRaLicenseCount(db));
		}
	}
}

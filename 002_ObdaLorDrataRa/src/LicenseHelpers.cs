namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		/// <summary>
		/// True when more people use the site than the installed licences cover: more than the
		/// DrataRa licences, or, where Kiln licences are installed, more than those. The optional
		/// arguments callers pass (as for IsAdmin) do not change the count.
		/// </summary>
		internal bool TooManyUsers(bool? fSAPI = null, int? ixUser = null)
		{
			int cUsers = ObdaLor.Licensing.License.GetUserCount(dbGlobal);
			int cKiln = ObdaLor.Licensing.License.GetKilnLicenseCount(dbGlobal);
			return cUsers > ObdaLor.Licensing.License.GetDrataRaLicenseCount(dbGlobal) || (cKiln > 0 && cUsers > cKiln);
		}

		/// <summary>Where a newer version is offered: the maker's DrataRa page.</summary>
		internal string UpgradeUrl()
		{
			return "http://www.vendor.example/DrataRa/";
		}
	}
}

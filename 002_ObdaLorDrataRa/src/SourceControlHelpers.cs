using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		/// <summary>The repository kind stored as n; Unknown for a number no kind has.</summary>
		internal RepositoryType RepositoryTypeFromInt(int? n)
		{
			return n.HasValue && System.Enum.IsDefined(typeof(RepositoryType), n.Value) ? (RepositoryType)n.Value : RepositoryType.Unknown;
		}

		/// <summary>The name a repository kind is shown by; sDefault ("" when null) for Unknown.</summary>
		internal string RepositorySTypeFromType(RepositoryType type, string sDefault = null)
		{
			switch (type)
			{
				case RepositoryType.CVS: return FB_CVS;
				case RepositoryType.SVN: return FB_SUBVERSION;
				case RepositoryType.Perforce: return FB_PERFORCE;
				case RepositoryType.VSS: return FB_VSS;
				case RepositoryType.Vault: return "Vault";
				case RepositoryType.Mercurial: return FB_MERCURIAL;
				case RepositoryType.TFS: return FB_TEAMFOUNDATION;
				default: return sDefault ?? "";
			}
		}

		/// <summary>
		/// The name a repository address ends in: "http://host/hg/project/" gives "project"; ""
		/// for an empty address.
		/// </summary>
		internal string RepositoryNameFromSRepo(string sRepo)
		{
			string[] rgs = (sRepo ?? "").Split(new char[] { '/', '\\' }, System.StringSplitOptions.RemoveEmptyEntries);
			return rgs.Length > 0 ? rgs[rgs.Length - 1] : "";
		}

		/// <summary>Records that check-in sNew of sFile (after sPrev) in repository ixRepository belongs to case ixBug.</summary>
		internal bool InsertCVS(int ixBug, string sFile, string sPrev, string sNew, int ixRepository)
		{
			CCVS cvs = new CCVS();
			cvs.ixBug = ixBug;
			cvs.sFile = sFile;
			cvs.sPrev = sPrev;
			cvs.sNew = sNew;
			cvs.ixRepository = ixRepository;
			return cvs.Commit();
		}
	}
}

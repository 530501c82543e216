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

		/// <summary>
		/// Records that check-in sNew of sFile (after sPrev) in repository ixRepository belongs to
		/// case ixBug; false, and nothing recorded, when there is no case ixBug.
		/// </summary>
		internal bool InsertCVS(int ixBug, string sFile, string sPrev, string sNew, int ixRepository)
		{
			CCmd cmd = GetCmd("SELECT COUNT(*) FROM Bug WHERE ixBug = ?", "I");
			cmd.SetParam(1, ixBug);
			if (cmd.ExecuteScalarInt32(0) == 0) return false;
			CCVS cvs = new CCVS();
			cvs.ixBug = ixBug;
			cvs.sFile = sFile;
			cvs.sPrev = sPrev;
			cvs.sNew = sNew;
			cvs.ixRepository = ixRepository;
			return cvs.Commit();
		}

		/// <summary>The repository's log page of sFile: its log template with the markers filled in.</summary>
		internal string GetSourceControlViewFileURL(string sFile, string sPrev, string sNew, string sRepo, string sLogURL)
		{
			return FillSourceControlURL(sLogURL, sFile, sPrev, sNew, sRepo);
		}

		/// <summary>The repository's diff page of sFile between sPrev and sNew.</summary>
		internal string GetSourceControlDiffFileURL(string sFile, string sPrev, string sNew, string sRepo, string sDiffURL)
		{
			return FillSourceControlURL(sDiffURL, sFile, sPrev, sNew, sRepo);
		}

		/// <summary>
		/// A repository address template with ^REPO (the repository), ^FILE (the file), ^R1 (the
		/// revision before) and ^R2 (the revision after) put in, the file and revisions encoded
		/// for an address.
		/// </summary>
		private string FillSourceControlURL(string sTemplate, string sFile, string sPrev, string sNew, string sRepo)
		{
			return (sTemplate ?? "").Replace("^REPO", sRepo ?? "").Replace("^FILE", Server.UrlPathEncode(sFile ?? ""))
				.Replace("^R1", Server.UrlPathEncode(sPrev ?? "")).Replace("^R2", Server.UrlPathEncode(sNew ?? ""));
		}
	}
}

/*
 * Handles cvsSubmit.asp, which records a source-control commit against a bug. It requires ixBug
 * above zero and non-empty sFile, sPrev and sNew. It resolves a repository by ixRepository or,
 * when that is absent, by the sRepo name and nType, then passes everything to InsertCVS and writes
 * OK or Commit Failed as plain text. Each failed check writes a short message and ends the
 * response.
 */
using Wasabi.Runtime;
using System;


using System.Web;



namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	[WebEntryPointAttribute("cvsSubmit.asp")]
	internal void StartCVSSubmit()
	{
		// ported from /cvsSubmit.asp

		int ixBug = 0;
		string sFile = null;
		string sPrev = null;
		string sNew = null;
		string sRepo = null;
		int ixRepository = 0;
		int nType = 0;
		CRepository crepParam = null;

		CDbSession.UseTempSession();
		StartPreHeader();

		// No expirations

		Response.ExpiresAbsolute = new System.DateTime(629218764000000000L, System.DateTimeKind.Local);

		if (!g_fDrataRaInitialized)
		{
			Response.Write("DrataRa Not Initialized");
			Response.End();
		}

		ixBug = IntRequest("ixBug", default(int?));
		sFile = Request["sFile"];
		sPrev = Request["sPrev"];
		sNew = Request["sNew"];
		sRepo = Request["sRepo"];
		if (sRepo == null)
		{
			sRepo = "";
		}
		ixRepository = IntRequest("ixRepository", default(int?));
		nType = IntRequest("nType", default(int?));

		if (ixBug <= 0 || Strings.Len(sFile) == 0 || Strings.Len(sPrev) == 0 || Strings.Len(sNew) == 0)
		{
			Response.Write("Invalid parameter");
			Response.End();
		}
		crepParam = new CRepository();
		// int.MinValue is the value treated as 'no ixRepository given'. The repository is then
		// loaded or created from sRepo, and nType falls back to RepositoryType.Unknown when it is
		// also int.MinValue.
		if (ixRepository == int.MinValue)
		{
			if (!crepParam.LoadOrCreateFromSRepo(sRepo, (RepositoryType?)(RepositoryTypeFromInt(nIif(nType == int.MinValue, Conversion.CLng(RepositoryType.Unknown), (int?)nType)))))
			{
				Response.Write("Invalid repository");
				Response.End();
			}
			ixRepository = crepParam.ixRepository;
		}
		else
		{
			if (!crepParam.Load(ixRepository))
			{
				Response.Write("Invalid repository");
				Response.End();
			}
		}
		crepParam.Undelete();
		// A repository that has no stored name takes sRepo from this request and is committed, so
		// a later submission can fill in a missing name.
		if (crepParam.sRepo == "" && Strings.Len(sRepo) > 0)
		{
			crepParam.sRepo = sRepo;
			crepParam.Commit();
		}
		if (InsertCVS(ixBug, sFile, sPrev, sNew, ixRepository))
		{
			Response.Write("OK");
		}
		else
		{
			Response.Write("Commit Failed");
		}
	}
	internal void cvsSubmit_was()
	{
	}
}
}

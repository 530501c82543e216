using Wasabi.Runtime;
using System;

using System.Xml;

using System.Web;

namespace ObdaLor.DrataRa
{
partial class __Global : GlobalBase
{
	/// <summary>
	/// Writes an empty SOAP envelope, which is sent on every normal exit, including when nothing is
	/// recorded.
	/// </summary>
	internal void SoapResponse()
	{
		Response.Addheader("Content-Type", "text/xml");
		Response.Write("<?xml version=\"1.0\" ?>" + Strings.vbCrLf);
		Response.Write("<env:Envelope xmlns:env=\"http://www.w3.org/2001/09/soap-envelope\"><env:Body></env:Body></env:Envelope>");
	}
	[WebEntryPointAttribute("tfsSubmit.asp")]
	internal void StartTFSSubmit()
	{
		// Microsoft TFS S.O.A.P. Receiver
		// stored in WEBSITE/tfsSubmit.asp

		// Caller indicates which repository to assume from ...?ixRepository=123
		CRepository crep = null;

		int ixBug = 0;
		System.Xml.XmlDocument xmld = null;
		System.Xml.XmlNamespaceManager xmlns = null;
		System.Xml.XmlDocument xmld2 = null;
		System.Xml.XmlNodeList xmlnl = null;
		string[] rgs = null;
		int ixRepository = 0;

		System.Xml.XmlNode xn = null;

		string sRev = null;
		string sPrevRev = null;
		string sComment = null;

		RegExp rx = null;
		MatchCollection mcol = null;
		string sBugList = null;

		string[] rgBugs = null;

		int i = 0;
		int i2 = 0;

		int ibug = 0;
		int ifile = 0;
		string szLocalFile = null;

		StartPreHeader();

		// No expirations

		Response.ExpiresAbsolute = new System.DateTime(629218764000000000L, System.DateTimeKind.Local);

		if (!g_fDrataRaInitialized)
		{
			Response.Write("DrataRa Not Initialized");
			Response.End();
		}

		ixBug = 0;

		// Load a new XML Document
		xmld = new System.Xml.XmlDocument();
		// With no resolver, DTDs and external entities in the posted XML are not fetched.
		xmld.XmlResolver = null;
		xmld.Load(Request.InputStream);

		// Let's make some stuff for grabbing specific nodes
		xmlns = new System.Xml.XmlNamespaceManager(xmld.NameTable);

		// The soap prefix takes the root's own namespace, so whichever envelope namespace the
		// caller uses resolves.
		xmlns.AddNamespace("soap", xmld.DocumentElement.NamespaceURI);
		xmlns.AddNamespace("notification", "http://schemas.microsoft.com/TeamFoundation/2005/06/Services/Notification/03");

		// Client context access
		ixRepository = IntRequest("ixRepository", default(int?));

		crep = new CRepository();
		// Call parameter ixRepository used for repository association.
		if (!crep.Load(ixRepository))
		{
			Response.Write("Invalid repository");
			Response.End();
		}
		crep.Undelete();

		// The notification is embedded, and we need to rehydrate it into an XML object
		xmld2 = new System.Xml.XmlDocument();
		xmld2.XmlResolver = null;
		// eventXml carries the check-in event as escaped text, which is parsed here as a second
		// document.
		xmld2.LoadXml(xmld.SelectSingleNode("/soap:Envelope/soap:Body/notification:Notify/notification:eventXml", xmlns).InnerText);

		// Select a node list of Versioned items, version # only meaningful if they are of that type.
		xmlnl = xmld2.SelectNodes("/CheckinEvent/Artifacts/Artifact[@ArtifactType='VersionedItem']");

		if (xmlnl.Count == 0)
		{
			// we must return a soap response
			SoapResponse();
			Response.End();
		}

		// The array has one slot more than the item count; the last slot stays null, and the
		// length check below skips it.
		rgs = new string[1 + xmlnl.Count];

		i = 0;
		for (; i <= xmlnl.Count - 1; i++)
		{
			rgs[i] = xmlnl.Item(i).Attributes.GetNamedItem("ServerItem").Value;
		}

		sRev = xmld2.SelectSingleNode("/CheckinEvent/Number").InnerText;
		// The previous revision is one less than the check-in number; for example, "42" gives
		// "41".
		sPrevRev = Conversion.CStr(Conversion.CLng(sRev) - 1);
		sComment = xmld2.SelectSingleNode("/CheckinEvent/Comment").InnerText;

		rx = new RegExp();
		rx.IgnoreCase = true;
		// Matches text like "Bug 12, 15" or "BugIDs: 7"; group one holds the list of numbers.
		rx.Pattern = "\\s*Bug[zs]*\\s*IDs*\\s*[#:; ]+((\\d+[ ,]*)+)";

		mcol = rx.Execute(sComment);

		if (sizeOfMatches(mcol) == 0)
		{
			SoapResponse();
			Response.End();
		}

		// Only the first match is used, and its list is split on commas.
		sBugList = GetSubMatchAt(0, GetMatchAt(0, mcol));

		rgBugs = Strings.Split(sBugList, ",", default(Int32?), default(int?));

		i = Information.LBound(rgBugs, default(Int32?));
		for (; i <= Information.UBound(rgBugs, default(int?)); i++)
		{
			ibug = Conversion.CLng(rgBugs[i]);

			// Non-positive entries are skipped. Each bug is linked to every file, so "Bugs: 12,15"
			// with three files makes six InsertCVS calls, and the first failure writes Commit
			// Failed.
			if (ibug > 0)
			{
				i2 = Information.LBound(rgs, default(Int32?));
				for (; i2 <= Information.UBound(rgs, default(int?)); i2++)
				{
					szLocalFile = rgs[i2];
					if (Strings.Len(szLocalFile) > 0)
					{
						if (!InsertCVS(ibug, szLocalFile, sPrevRev, Conversion.CStr(sRev), ixRepository))
						{
							Response.Write("Commit Failed");
							Response.End();
						}
					}
				}
			}
		}
		SoapResponse();
	}
	internal void tfsSubmit_was()
	{
	}
}
}

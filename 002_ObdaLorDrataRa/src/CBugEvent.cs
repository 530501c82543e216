using System;
using System.Collections;
using System.IO;
using System.Text;
using Wasabi.Runtime;
using RecordSet = Wasabi.Runtime.ADO.RecordSet;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Database.Entity;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one event of a case (a row of BugEvent). sVerb names what happened
	/// ("Opened", "Edited", "Assigned to NAME", "Resolved", "Closed", "Reopened (assigned to
	/// NAME)", "Reactivated (assigned to NAME)", ...); EventType reads the kind back from it. For
	/// an e-mail event s holds the message as received or sent, which ParseEmail takes apart.
	/// It also lists: ListNow runs a query and MoveNext steps through the rows.
	/// </summary>
	[CodeGenerator("activerecord", "BugEvent")]
	internal class CBugEvent : CMarshalByRefObject
	{
		public int ixBugEvent;
		public int ixBug;
		public string sVerb = "";
		public System.DateTime dt = Information.vbInvalidDate;
		public int ixPerson;
		public string s = "";
		public bool fEmail;
		public bool fExternal;
		public string sChanges = "";
		public string sHTML = "";
		public bool fHTML;
		public int ixPersonAssignedTo;
		public string sStatus = "";

		// Parts of an e-mail event, filled by ParseEmail.
		[NonActiveRecord] public Wasabi.Mail.Message msgEmail;
		[NonActiveRecord] public string sFrom = "", sTo = "", sCC = "", sBCC = "", sReplyTo = "", sForwardFrom = "", sSubject = "", sDate = "", sMessageId = "", sBodyText = "", sUnescapedBodyText = "", sBodyHTML = "";
		[NonActiveRecord] public string[] rgsCC = new string[0];

		// An entry of a case's feed, filled by CBugEventList.FillFromEvent: what happened, who did
		// it (for mail: the sender) and to whom mail went; an attachment of the event is an entry
		// of its own (ixBugEventTop: the event) with the file's address, type and size.
		[NonActiveRecord] public string sEvent = "", sPerson = "", sEmailAddress = "", sSendTo = "", sUrl = "", sUrlMime = "";
		[NonActiveRecord] public int ixBugEventTop, ixBugEventLetter, nbytAttachment;

		private RecordSet rsList;

		static private __Global g { get { return __Global.__Current; } }

		internal CBugEvent()
		{
		}

		private static readonly string[] rgsColumns = new string[] { "ixBug", "sVerb", "dt", "ixPerson", "s", "fEmail", "fExternal", "sChanges", "sHTML", "fHTML", "ixPersonAssignedTo", "sStatus" };

		// -------------------------------------------------------------
		// Loading and listing
		// -------------------------------------------------------------
		internal void FillQuery(CSelectQuery query)
		{
			query.AddSelect("BugEvent.ixBugEvent AS ixBugEvent");
			foreach (string sCol in rgsColumns)
			{
				query.AddSelect("BugEvent." + sCol + " AS " + sCol);
			}
		}

		private bool LoadWhere(string sWhere, string sOrderBy, int ix)
		{
			CSelectQuery query = new CSelectQuery("BugEvent");
			RecordSet rs = null;
			query.IgnorePermissions = true;
			FillQuery(query);
			query.AddWhere(sWhere);
			query.SetParamInt("ix", ix);
			if (sOrderBy != null)
			{
				query.AddOrderBy(sOrderBy);
			}
			query.Limit = 1;
			try
			{
				rs = query.GetCommand().Execute();
				return LoadFromRS(rs);
			}
			finally
			{
				g.CloseRS(ref rs);
			}
		}

		internal bool Load(int ixBugEvent)
		{
			return ixBugEvent > 0 && LoadWhere("BugEvent.ixBugEvent = @ix", null, ixBugEvent);
		}

		internal bool LoadLatestForBug(int ixBug)
		{
			return LoadWhere("BugEvent.ixBug = @ix", "BugEvent.dt DESC, BugEvent.ixBugEvent DESC", ixBug);
		}

		/// <summary>
		/// The case's latest e-mail event.
		/// </summary>
		internal bool LoadFromLastExternalEmail(int ixBug)
		{
			return LoadWhere("BugEvent.ixBug = @ix AND BugEvent.fEmail = 1", "BugEvent.ixBugEvent DESC", ixBug);
		}

		/// <summary>
		/// The case's first e-mail event (the message that opened an e-mail case).
		/// </summary>
		internal bool LoadFromFirstEmail(int ixBug)
		{
			return LoadWhere("BugEvent.ixBug = @ix AND BugEvent.fEmail = 1", "BugEvent.ixBugEvent", ixBug);
		}

		internal bool LoadFromRS(RecordSet rs)
		{
			if (rs == null || rs.EOF)
			{
				return false;
			}
			ixBugEvent = g.NullToZero(rs["ixBugEvent"]);
			ixBug = g.NullToZero(rs["ixBug"]);
			sVerb = g.NullToBlank(rs["sVerb"]);
			dt = g.NullToInvalidDate(rs["dt"]);
			ixPerson = g.NullToZero(rs["ixPerson"]);
			s = g.NullToBlank(rs["s"]);
			fEmail = 0 != g.NullToZero(rs["fEmail"]);
			fExternal = 0 != g.NullToZero(rs["fExternal"]);
			sChanges = g.NullToBlank(rs["sChanges"]);
			sHTML = g.NullToBlank(rs["sHTML"]);
			fHTML = 0 != g.NullToZero(rs["fHTML"]);
			ixPersonAssignedTo = g.NullToZero(rs["ixPersonAssignedTo"]);
			sStatus = g.NullToBlank(rs["sStatus"]);
			msgEmail = null;
			return true;
		}

		/// <summary>
		/// Lists the events matching sWhere (SQL over BugEvent, values as @name parameters in
		/// rgParam) in sOrderBy order; MoveNext loads each in turn.
		/// </summary>
		internal void ListNow(string sOrderBy, string sWhere, CNamedQueryParam[] rgParam)
		{
			CSelectQuery query = new CSelectQuery("BugEvent");
			query.IgnorePermissions = true;
			FillQuery(query);
			if (Strings.Len(sWhere) > 0)
			{
				query.AddWhere(sWhere);
			}
			foreach (CNamedQueryParam param in rgParam ?? new CNamedQueryParam[0])
			{
				query.SetParam(param);
			}
			if (Strings.Len(sOrderBy) > 0)
			{
				query.AddOrderBy(sOrderBy);
			}
			g.CloseRS(ref rsList);
			rsList = query.GetCommand().Execute();
		}

		/// <summary>
		/// Loads the next listed event; false (and the list closed) past the last.
		/// </summary>
		/// <summary>A copy, for a feed entry made from this event.</summary>
		internal CBugEvent Copy()
		{
			return (CBugEvent)MemberwiseClone();
		}

		/// <summary>The feed entry's unique id: the address of the event on its case (of the file for an attachment).</summary>
		internal string sFullName()
		{
			if (Strings.Len(sUrl) > 0)
			{
				return sUrl;
			}
			return g.GetURLPrefix() + "/default.asp?" + ixBug + "#BugEvent." + ixBugEvent;
		}

		internal bool MoveNext()
		{
			if (rsList == null)
			{
				return false;
			}
			if (rsList.EOF)
			{
				g.CloseRS(ref rsList);
				return false;
			}
			LoadFromRS(rsList);
			rsList.MoveNext();
			return true;
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------

		/// <summary>
		/// Inserts the event when ixBugEvent is 0 (taking the new id), else updates it.
		/// </summary>
		internal bool Commit()
		{
			object v;
			CInsertQuery insert;
			CUpdateQuery update;
			if (ixBugEvent < 1)
			{
				insert = new CInsertQuery("BugEvent");
				foreach (string sCol in rgsColumns)
				{
					v = Value(sCol);
					insert.InsertValue(sCol, "@" + sCol);
					insert.SetParam(sCol, v, ParamType(sCol, v));
				}
				ixBugEvent = insert.Execute();
				// The cases and wiki pages the text mentions ("case 12") become the case's relations.
				CBugRelationList.AddBugRelations(ixBug, s ?? "");
			}
			else
			{
				update = new CUpdateQuery("BugEvent");
				foreach (string sCol in rgsColumns)
				{
					v = Value(sCol);
					update.UpdateValue(sCol, "@" + sCol);
					update.SetParam(sCol, v, ParamType(sCol, v));
				}
				update.AddWhere("ixBugEvent = @ixBugEventKey");
				update.SetParamInt("ixBugEventKey", ixBugEvent);
				update.Execute();
			}
			return true;
		}

		private object Value(string sCol)
		{
			object v = GetType().GetField(sCol).GetValue(this);
			return v is bool ? (object)((bool)v ? 1 : 0) : v;
		}

		private static string ParamType(string sCol, object v)
		{
			if (v is int) return "I";
			if (v is System.DateTime) return "D";
			return (sCol == "s" || sCol == "sChanges" || sCol == "sHTML") ? "T" : "S";
		}

		/// <summary>
		/// Adds a line to the automatic change description (saved by CommitS).
		/// </summary>
		internal void AppendChangeLine(string sChangeLine)
		{
			if (Strings.Len(sChangeLine) == 0)
			{
				return;
			}
			sChanges = sChanges + (Strings.Len(sChanges) > 0 && !sChanges.EndsWith("\n") ? "\r\n" : "") + sChangeLine + "\r\n";
		}

		/// <summary>
		/// Saves the note and the change description of a stored event.
		/// </summary>
		internal void CommitS()
		{
			CCmd cmd;
			if (ixBugEvent < 1)
			{
				return;
			}
			cmd = g.GetCmd("UPDATE BugEvent SET s = ?, sChanges = ?, fHTML = ? WHERE ixBugEvent = ?", "TTII");
			cmd.SetParam(1, s);
			cmd.SetParam(2, sChanges);
			cmd.SetParam(3, fHTML ? 1 : 0);
			cmd.SetParam(4, ixBugEvent);
			cmd.ExecuteNonQuery();
		}

		internal void CommitS(string sChangeToAppend)
		{
			AppendChangeLine(sChangeToAppend);
			CommitS();
		}

		/// <summary>
		/// Ties the attachments to this event.
		/// </summary>
		internal void CommitAttachmentAssociation(Plugins.Entity.CAttachment[] rgAttachment)
		{
			CCmd cmd;
			foreach (Plugins.Entity.CAttachment att in rgAttachment ?? new Plugins.Entity.CAttachment[0])
			{
				cmd = g.GetCmd("INSERT INTO AttachmentReference (ixAttachment, ixBugEvent, ixWikiPage, ixTemplate, fLatest) VALUES (?, ?, -1, -1, 0)", "II");
				cmd.SetParam(1, att.ixAttachment);
				cmd.SetParam(2, ixBugEvent);
				cmd.ExecuteNonQuery();
			}
		}

		// -------------------------------------------------------------
		// Kind and display
		// -------------------------------------------------------------
		private static readonly string[] rgsVerbPrefix = new string[] { "Opened", "Edited", "Assigned to", "Reactivated", "Reopened", "Closed", "Moved", "", "Replied", "Forwarded", "Received", "Sorted", "Not sorted", "Resolved", "Emailed", "Added release note", "Deleted attachment" };

		/// <summary>
		/// The kind of event, read from the start of sVerb; Unknown when it names none.
		/// </summary>
		internal BugEventType EventType
		{
			get
			{
				for (int i = 0; i < rgsVerbPrefix.Length; i++)
				{
					if (rgsVerbPrefix[i].Length > 0 && (sVerb ?? "").StartsWith(rgsVerbPrefix[i], StringComparison.OrdinalIgnoreCase))
					{
						return (BugEventType)(i + 1);
					}
				}
				return BugEventType.Unknown;
			}
		}

		internal int evt
		{
			get { return (int)EventType; }
		}

		internal string HeaderContent()
		{
			return g.BugEventHeaderContent(evt, fExternal, ixPerson, ixPersonAssignedTo, sStatus, sVerb, ixBug, true);
		}

		/// <summary>
		/// The body for display: an e-mail's body, else the cached HTML, else the plain note.
		/// </summary>
		internal string RenderHTML()
		{
			if (fEmail)
			{
				ParseEmail();
				return g.TranslateTextIntoLinksEmail(ixBugEvent, sBodyHTML, false, ixBug);
			}
			if (fHTML)
			{
				return g.TranslateTextIntoLinks(sHTML, ixBug);
			}
			return g.StripBelow32(g.TranslateTextIntoLinks(g.UnicodeClean(s), ixBug));
		}

		internal string sChangesHtml
		{
			get { return g.UnicodeClean(sChanges).Replace("\r\n", "<br>").Replace("\n", "<br>"); }
		}

		/// <summary>
		/// Takes the message in s apart into sFrom, sTo, sCC, sSubject, the bodies and the rest.
		/// False when the event is no e-mail.
		/// </summary>
		internal bool ParseEmail()
		{
			if (!fEmail)
			{
				return false;
			}
			if (msgEmail != null)
			{
				return true;
			}
			using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(s ?? "")))
			{
				msgEmail = new Wasabi.Mail.Message(stream, true, true, false, null, "html");
			}
			sFrom = Strings.Len(msgEmail.From) > 0 ? "\"" + msgEmail.From + "\" <" + msgEmail.FromAddress + ">" : msgEmail.FromAddress;
			sReplyTo = msgEmail.ReplyTo;
			sSubject = msgEmail.Subject;
			sTo = JoinAddresses(msgEmail.To);
			rgsCC = AddressArray(msgEmail.Cc);
			sCC = string.Join(", ", rgsCC);
			foreach (DictionaryEntry de in msgEmail.Headers)
			{
				switch (Strings.LCase(Conversion.CStr(de.Key)))
				{
					case "date": sDate = Conversion.CStr(de.Value); break;
					case "message-id": sMessageId = Conversion.CStr(de.Value); break;
					case "bcc": sBCC = Conversion.CStr(de.Value); break;
					case "x-forwarded-from": sForwardFrom = Conversion.CStr(de.Value); break;
				}
			}
			if (msgEmail.HasHtmlBody)
			{
				sBodyHTML = msgEmail.Body;
				sUnescapedBodyText = System.Web.HttpUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(msgEmail.Body, "<[^>]*>", ""));
			}
			else
			{
				sUnescapedBodyText = msgEmail.Body;
				sBodyHTML = g.UnicodeClean(msgEmail.Body).Replace("\r\n", "<br>").Replace("\n", "<br>");
			}
			sBodyText = g.UnicodeClean(sUnescapedBodyText);
			return true;
		}

		private static string[] AddressArray(System.Collections.Generic.List<Wasabi.Mail.Address> list)
		{
			ArrayList listOut = new ArrayList();
			foreach (Wasabi.Mail.Address a in list)
			{
				listOut.Add(Strings.Len(a.DisplayName) > 0 ? "\"" + a.DisplayName + "\" <" + a.EmailAddress + ">" : a.EmailAddress);
			}
			return (string[])listOut.ToArray(typeof(string));
		}

		private static string JoinAddresses(System.Collections.Generic.List<Wasabi.Mail.Address> list)
		{
			return string.Join(", ", AddressArray(list));
		}

		/// <summary>
		/// Caches the HTML of an e-mail event's body (sHTML, fHTML) so later views skip parsing.
		/// </summary>
		internal void CreateHTMLVersion()
		{
			CCmd cmd;
			if (!ParseEmail())
			{
				return;
			}
			sHTML = sBodyHTML;
			fHTML = true;
			cmd = g.GetCmd("UPDATE BugEvent SET sHTML = ?, fHTML = 1 WHERE ixBugEvent = ?", "TI");
			cmd.SetParam(1, sHTML);
			cmd.SetParam(2, ixBugEvent);
			cmd.ExecuteNonQuery();
		}

		// -------------------------------------------------------------
		// Permissions
		// -------------------------------------------------------------

		/// <summary>
		/// A customer holding the case's ticket sees the e-mails and the entries that came from
		/// outside (such as his own submission), not the staff's notes.
		/// </summary>
		internal bool PublicUserWithTicketCanRead(CBug bug)
		{
			return bug != null && bug.ixBug == ixBug && (fEmail || fExternal);
		}

		/// <summary>
		/// Readable when the user can read the case's project, or holds the case's ticket sTicket
		/// and the event is one a ticket holder sees.
		/// </summary>
		internal bool CanRead(string sTicket)
		{
			CBug bug = new CBug();
			if (bug.LoadNonEditable(Conversion.CStr(ixBug)) && bug.CanRead())
			{
				return true;
			}
			bug = new CBug();
			return Strings.Len(sTicket) > 0 && bug.LoadFromTicket(sTicket) && PublicUserWithTicketCanRead(bug);
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			CBug bug = new CBug();
			return bug.LoadNonEditable(Conversion.CStr(ixBug)) && g.GetPermissionManager().QueryForPerson(ACLSection.Project, bug.ixProject, ixPerson) >= 1;
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			CBug bug = new CBug();
			return bug.LoadNonEditable(Conversion.CStr(ixBug)) && g.GetPermissionManager().QueryForPerson(ACLSection.Project, bug.ixProject, ixPerson) >= 2;
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CBugEvent GetProxy()
		{
			return WrapWithProxy(this);
		}

		internal static Plugins.Entity.CBugEvent WrapWithProxy(CBugEvent bugevent)
		{
			int ixMe = g.GetPersonID();
			return bugevent == null ? null : new Plugins.Entity.CBugEvent(bugevent, bugevent.IsReadableByPerson(ixMe), bugevent.IsWritableByPerson(ixMe), null);
		}

		internal static Plugins.Entity.CBugEvent[] WrapWithProxyArray(CBugEvent[] rgEvent)
		{
			Plugins.Entity.CBugEvent[] rg = new Plugins.Entity.CBugEvent[rgEvent == null ? 0 : rgEvent.Length];
			for (int i = 0; i < rg.Length; i++)
			{
				rg[i] = WrapWithProxy(rgEvent[i]);
			}
			return rg;
		}
	}

	internal partial class __Global
	{
		/// <summary>
		/// The person named in a verb such as "Assigned to NAME" or "Reopened (assigned to NAME)";
		/// sDefault (or "") when the verb names none.
		/// </summary>
		internal string GetNameFromSVerb(string sVerb, string sDefault)
		{
			const string sMark = "assigned to ";
			int ix = (sVerb ?? "").IndexOf(sMark, StringComparison.OrdinalIgnoreCase);
			string sName;
			if (ix < 0)
			{
				return sDefault ?? "";
			}
			sName = sVerb.Substring(ix + sMark.Length).Trim();
			if (sName.EndsWith(")"))
			{
				sName = sName.Substring(0, sName.Length - 1).TrimEnd();
			}
			return sName;
		}
	}
}

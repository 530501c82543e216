using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The entries a case's feed makes of one stored event: the event itself, then one entry per
	/// file attached to it. MoveFirst and MoveNext step through them, itemCur is the current one.
	/// </summary>
	internal partial class CBugEventList
	{
		/// <summary>Fills the list with the feed entries of evt, an event of bug.</summary>
		internal void FillFromEvent(CBugEvent evt, CBug bug)
		{
			__Global g = __Global.__Current;
			ArrayList list = new ArrayList();
			CBugEvent item = evt.Copy();
			CPerson person = CPerson.GetPerson(evt.ixPerson);
			CAttachment att;
			CCmd cmd;
			RecordSet rs = null;
			item.ixBugEventTop = 0;
			item.sEvent = evt.sVerb;
			item.sPerson = person == null ? "" : person.sFullName;
			item.sEmailAddress = person == null ? "" : person.sEmail;
			item.ixBugEventLetter = 0;
			if (item.ParseEmail())
			{
				item.sPerson = item.sFrom;
				item.sEmailAddress = g.ExtractEmail(item.sFrom);
				item.sSendTo = item.sTo;
				item.ixBugEventLetter = item.ixBugEvent;
			}
			list.Add(item);
			cmd = g.GetCmd("SELECT ixAttachment FROM AttachmentReference WHERE ixBugEvent = ? ORDER BY ixAttachment", "I");
			cmd.SetParam(1, evt.ixBugEvent);
			try
			{
				for (rs = cmd.Execute(); !rs.EOF; rs.MoveNext())
				{
					att = new CAttachment();
					if (att.Load(g.NullToZero(rs["ixAttachment"])) && !att.fDeleted)
					{
						CBugEvent itemFile = item.Copy();
						itemFile.ixBugEventTop = evt.ixBugEvent;
						itemFile.sEvent = att.sFileName;
						itemFile.sUrl = g.GetURLPrefix() + "/" + att.DownloadUrl;
						itemFile.sUrlMime = System.Web.MimeMapping.GetMimeMapping(att.sFileName ?? "");
						itemFile.nbytAttachment = att.rgbData == null ? 0 : att.rgbData.Length;
						list.Add(itemFile);
					}
				}
			}
			finally
			{
				g.CloseRS(ref rs);
			}
			rgBugEvents = (CBugEvent[])list.ToArray(typeof(CBugEvent));
			ixCurrentEvent = 0;
		}

		internal bool MoveFirst()
		{
			ixCurrentEvent = 0;
			return !EOF();
		}

		internal bool MoveNext()
		{
			ixCurrentEvent++;
			return !EOF();
		}

		internal CBugEvent itemCur
		{
			get { return rgBugEvents[ixCurrentEvent]; }
		}
	}

	internal partial class __Global
	{
		internal void CBugEventList_was()
		{
		}
	}
}

using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Lists of attachments (ixAttachment, sFilename, fFileStatus), found through the
	/// references of the events and pages that hold them.
	/// </summary>
	internal class CAttachmentList
	{
		private const string sSelect = "SELECT DISTINCT Attachment.ixAttachment, Attachment.sFilename, Attachment.fFileStatus FROM Attachment INNER JOIN AttachmentReference ON Attachment.ixAttachment = AttachmentReference.ixAttachment ";

		/// <summary>The attachments of case event ixBugEvent.</summary>
		internal RecordSet ListNow(int ixBugEvent)
		{
			CCmd cmd = __Global.__Current.GetCmd(sSelect + "WHERE AttachmentReference.ixBugEvent = ? ORDER BY Attachment.ixAttachment", "I");
			cmd.SetParam(1, ixBugEvent);
			return cmd.Execute();
		}

		/// <summary>The attachments the pages of wiki ixWiki refer to.</summary>
		internal RecordSet ListNowForWiki(int ixWiki)
		{
			CCmd cmd = __Global.__Current.GetCmd(sSelect + "INNER JOIN WikiPage ON AttachmentReference.ixWikiPage = WikiPage.ixWikiPage WHERE WikiPage.ixWiki = ? ORDER BY Attachment.ixAttachment", "I");
			cmd.SetParam(1, ixWiki);
			return cmd.Execute();
		}
	}
}

using Wasabi.Runtime.Mail;

namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		/// <summary>
		/// Queues a plain mail from sFrom to sTo. sError is left as it was when the mail is
		/// queued and set when an address cannot be read.
		/// </summary>
		internal bool SendEmail(string sFrom, string sTo, string sSubject, string sMessage, MailType nType, int ixOther, ref string sError)
		{
			string sRaw = null;
			return SendDetailedEmail(sFrom, sTo, "", "", "", sSubject, sMessage, "", -1, "", true, ref sRaw, false, nType, ixOther, ref sError);
		}

		/// <summary>
		/// Builds the mail as the case events do (From, To, Cc, Bcc, In-Reply-To, subject, body)
		/// and puts it in the mail queue, whose heartbeat sends it; sRaw gets the queued text. The
		/// mail is typed nType for ixOther, so a failed delivery is reported where it belongs. The
		/// five values every caller passes as "", -1, "", true and false change nothing here.
		/// </summary>
		internal bool SendDetailedEmail(string sFrom, string sTo, string sCC, string sBCC, string sInReplyTo, string sSubject, string sMessage,
			string s8, int n9, string s10, bool f11, ref string sRaw, bool f13, MailType nType, int ixOther, ref string sError)
		{
			MailMessage msg = new MailMessage();
			try
			{
				msg.SetFrom(sFrom, true);
				msg.AddAddresses(msg.To, sTo, true);
				msg.AddAddresses(msg.CC, sCC, true);
				msg.AddAddresses(msg.Bcc, sBCC, true);
				msg.Subject = sSubject ?? "";
				if (Wasabi.Runtime.Strings.Len(sInReplyTo) > 0)
				{
					msg.Headers["In-Reply-To"] = sInReplyTo;
					msg.Headers["References"] = sInReplyTo;
				}
				msg.SetBody(sMessage ?? "");
				sRaw = msg.Raw();
			}
			catch (System.FormatException e)
			{
				sError = e.Message;
				return false;
			}
			new CMailQueue().QueueRawMessage(sRaw, nType, ixOther);
			return true;
		}
	}
}

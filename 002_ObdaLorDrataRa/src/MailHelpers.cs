using System.Text.RegularExpressions;
using Wasabi.Runtime.Mail;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		/// <summary>
		/// The Bcc addresses of a queued message: MailMessage.Raw keeps them in an X-Bcc header
		/// (folded lines joined), "" when sHeaders has none. With fRemove the header is taken out
		/// of sHeaders, so the recipients do not see it.
		/// </summary>
		internal string LookupOurBcc(ref string sHeaders, bool fRemove)
		{
			Match m = Regex.Match(sHeaders ?? "", "^X-Bcc:[ \\t]*([^\\r\\n]*(?:\\r?\\n[ \\t][^\\r\\n]*)*)(?:\\r?\\n|$)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
			if (!m.Success) return "";
			if (fRemove) sHeaders = sHeaders.Remove(m.Index, m.Length);
			return Regex.Replace(m.Groups[1].Value, "\\r?\\n[ \\t]+", " ").Trim();
		}

		/// <summary>
		/// A client for the site's SMTP server (site settings: server, port, SSL, and the user
		/// and password when a user is set). It is the framework's client, whose errors the mail
		/// queue tells apart.
		/// </summary>
		internal SmtpWrapper SiteSmtp()
		{
			SmtpWrapper smtp = new SmtpWrapper(g_config.sSMTPServer, g_config.nSMTPPort, true);
			smtp.EnableSsl = g_config.fSMTPSSL;
			if (!string.IsNullOrEmpty(g_config.sSMTPUser))
				smtp.Credentials = new System.Net.NetworkCredential(g_config.sSMTPUser, g_config.sSMTPPassword);
			return smtp;
		}
	}
}

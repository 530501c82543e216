namespace ObdaLor.DrataRa
{
	using System.Collections;
	using System.Security.Cryptography.X509Certificates;

	/// <summary>Checks on mail that mailboxes (dispatchos) take in and the servers they read it from.</summary>
	internal class CDispatcho
	{
		/// <summary>
		/// Whether a message says it was sent by a program rather than a person: Auto-Submitted
		/// other than "no", Precedence bulk, junk or list, or an auto-reply header.
		/// </summary>
		internal bool HasAutoHeaders(Wasabi.Mail.Message msg)
		{
			foreach (DictionaryEntry e in msg.Headers)
			{
				string sName = ((string)e.Key).ToLowerInvariant(), sValue = ((string)e.Value ?? "").Trim().ToLowerInvariant();
				if ((sName == "auto-submitted" && sValue != "no")
					|| (sName == "precedence" && (sValue == "bulk" || sValue == "junk" || sValue == "list"))
					|| sName == "x-autoreply" || sName == "x-autorespond" || sName == "x-auto-response-suppress")
					return true;
			}
			return false;
		}

		/// <summary>
		/// The error of a failed secure login with what the server's certificate says: whom it
		/// was issued to and by, and when it is valid, so a name mismatch or an expired
		/// certificate can be seen. One line each.
		/// </summary>
		internal static string SslError(string sMessage, string sServer, X509Certificate cert)
		{
			X509Certificate2 cert2 = new X509Certificate2(cert);
			return sMessage + "\n" + sServer + ": " + cert2.Subject + "\n" + cert2.Issuer + "\n" + cert2.NotBefore.ToString("u") + " - " + cert2.NotAfter.ToString("u");
		}
	}
}

/*
 * A mail message built on System.Net.Mail.MailMessage, plus a POP3 client. MailMessage validates
 * addresses through Wasabi.Mail.Message. It reads and writes a simple "Name:value" text format and
 * loads raw MIME parsed by Wasabi.Mail.Message into its own fields. Raw renders the message by
 * sending it to a temporary pickup folder, reading the file back and removing the folder.
 * PopClient resolves, connects and optionally negotiates TLS in Login, then reads the message
 * count with STAT. Message ids 1..Count are walked with GetNext and each call goes to
 * InternalPopClient until Logout sends QUIT.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using Wasabi.Runtime;
using Wasabi.Runtime.Scripting;
using Wasabi.Runtime.Web;
using System.Collections;
using System.Web.Configuration;

namespace Wasabi.Runtime.Mail {
	/// <summary>
	/// The static fields and the FileSystem instance are shared by every message in the process.
	/// </summary>
	[Global]
	public sealed class MailMessage : System.Net.Mail.MailMessage {
		/// <summary>
		/// When true, SetBody keeps the body as set and skips FixRawLinesTooLong.
		/// </summary>
		public static bool fDisableEmailLinesTooLongFix;

		/// <summary>
		/// Forwards to a static flag on Wasabi.Mail.Message, so setting it affects every message in
		/// the process.
		/// </summary>
		public static bool fDisableDisplayNameFix {
			get { return Wasabi.Mail.Message.fDisableDisplayNameFix; }
			set { Wasabi.Mail.Message.fDisableDisplayNameFix = value; }
		}

		private static FileSystem fs;
		private static RegExp reAlphaNumeric;

		/// <summary>
		/// The pattern with Global set strips every character other than letters, digits,
		/// underscore and hyphen; Raw uses it on the request host, so "a.b-c.d" becomes "ab-cd".
		/// </summary>
		static MailMessage() {
			fs = new FileSystem();
			reAlphaNumeric = new RegExp("[^a-zA-Z0-9_\\-]");
			reAlphaNumeric.Global = true;
		}

		public MailMessage() {
		}

		/// <summary>
		/// Takes the first entry in the list that GetSafeMailAddress accepts; if none is accepted,
		/// From keeps its earlier value. Whether a bad entry throws depends on fThrow.
		/// </summary>
		public void SetFrom(string sAddress, bool fThrow) {
			List<String> addresses = MailMessage.AddressListFromString(sAddress);
			System.Net.Mail.MailAddress validAddress = null;
			foreach (string address in addresses) {
				validAddress = GetSafeMailAddress(address, fThrow);
				if (validAddress != null) {
					this.From = validAddress;
					break;
				}
			}
		}

		/// <summary>
		/// The 100-recipient cap is enforced only when fThrow is true; otherwise every accepted
		/// address is added. Entries for which GetSafeMailAddress returns null are skipped.
		/// </summary>
		public void AddAddresses(System.Net.Mail.MailAddressCollection collection, string sAddresses, bool fThrow) {
			List<String> addresses = MailMessage.AddressListFromString(sAddresses);
			if (fThrow && addresses.Count > 100) {
				throw new FormatException("Too many recipients (max 100)");
			}
			foreach (string address in addresses.ToArray()) {
				System.Net.Mail.MailAddress validAddress = GetSafeMailAddress(address, fThrow);
				if (validAddress != null) {
					collection.Add(validAddress);
				}
			}
		}

		public static List<String> AddressListFromString(string sAddresses) {
			return Wasabi.Mail.Message.GetAddressListFromString(sAddresses);
		}

		/// <summary>
		/// A null encoding from GetBestEncoding keeps the current BodyEncoding. FixRawLinesTooLong
		/// can move the body into an alternate view and set Body to null, so Body and Text may read
		/// null after this call.
		/// </summary>
		public void SetBody(string body) {
			Encoding encoding = Strings.GetBestEncoding(body);

			this.Body = body;
			if (encoding != null) {
				this.BodyEncoding = encoding;
			}
			if (!Information.IsRunningOnMono() && !MailMessage.fDisableEmailLinesTooLongFix) {
				FixRawLinesTooLong();
			}
		}

		public static System.Net.Mail.MailAddress GetSafeMailAddress(string sAddress, bool fThrow) {
			return Wasabi.Mail.Message.GetSafeMailAddress(sAddress, fThrow);
		}

		/// <summary>
		/// Lets the framework build an alternate view for the body. If the view uses
		/// quoted-printable, its content is re-encoded with QPEncoder and swapped into the view
		/// through reflection. The view is then added and Body is cleared, so only the view is
		/// sent. This depends on the private members "part", "stream", "headers" and "Set" existing
		/// on the framework's types.
		/// </summary>
		private void FixRawLinesTooLong() {
			// the assertion is necessary b/c we are about to enter partial trust
			System.Security.PermissionSet permissionSet = new System.Security.PermissionSet(PermissionState.None);
			permissionSet.AddPermission(new System.Security.Permissions.ReflectionPermission(System.Security.Permissions.ReflectionPermissionFlag.MemberAccess));
			permissionSet.Assert();

			Encoding bodyEncoding = this.BodyEncoding;
			System.Net.Mail.AlternateView view = System.Net.Mail.AlternateView.CreateAlternateViewFromString(this.Body, bodyEncoding, this.IsBodyHtml ? "text/html" : null);

			// this might not be necessary anymore w/ the advent of v4 quoted-printable encoder
			if (view.TransferEncoding != System.Net.Mime.TransferEncoding.QuotedPrintable) {
				return;
			}

			// The view's content is decoded with the body encoding, quoted-printable encoded as
			// text, and turned back into bytes with the same encoding.
			MemoryStream stream = new MemoryStream(bodyEncoding.GetBytes(QPEncoder.GetInstance().EncodeString(Strings.FromStream(view.ContentStream, bodyEncoding), bodyEncoding)));
			object part = view.GetType().BaseType.GetField("part", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(view);
			part.GetType().GetField("stream", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(part, stream);
			object headers = part.GetType().BaseType.GetField("headers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(part);
			headers.GetType().GetMethod("Set", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(headers, new object[] { "content-transfer-encoding", " quoted-printable" });
			AlternateViews.Add(view);
			this.Body = null;
		}

		/// <summary>
		/// Carriage returns and line feeds each become a space, so "a\r\nb" becomes "a  b" with two
		/// spaces.
		/// </summary>
		static private string FixSubject(string subject) {
			string nosubject = subject.Replace('\n', ' ').Replace('\r', ' ');

			return nosubject;
		}

		/// <summary>
		/// Header lines are read up to the first empty line, and the remainder becomes Body. Each
		/// line is split at its first colon only, so "Subject:a:b" gives "a:b", and values are not
		/// trimmed. Lines without a colon are ignored, and unknown names go into Headers. Address
		/// errors are suppressed. Clear resets only the collections and body, so From, Subject,
		/// ReplyTo and IsBodyHtml keep earlier values unless a line sets them.
		/// </summary>
		public void ParseSimpleEmail(string email) {
			this.Clear();

			string s;

			StringReader sr = new StringReader(email);
			while (!String.IsNullOrEmpty(s = sr.ReadLine())) {
				string[] values = s.Split(new char[] { ':' }, 2);
				if (values.Length > 1) {
					string name = values[0];
					string value = values[1];
					switch (name) {
						case "Subject":
							this.Subject = value;
							break;
						case "From":
							this.SetFrom(value, false);
							break;
						case "To":
							this.AddAddresses(this.To, value, false);
							break;
						case "CC":
							this.AddAddresses(this.CC, value, false);
							break;
						case "BCC":
							this.AddAddresses(this.Bcc, value, false);
							break;
						case "X-Bcc":
							this.AddAddresses(this.Bcc, value, false);
							break;
						case "ReplyTo":
							// An address that is not accepted leaves ReplyTo null.
							this.ReplyTo = MailMessage.GetSafeMailAddress(value, false);
							break;
						case "HTML":
							this.IsBodyHtml = (value == "true");
							break;
						default:
							this.Headers[name] = value;
							break;
					}
				}
			}
			this.Body = sr.ReadToEnd();
		}

		/// <summary>
		/// Writes the format ParseSimpleEmail reads, with address collections written by their
		/// ToString. Of the other headers only Date, X-Bcc and Message-Id are written. A blank line
		/// then separates the header block from the body.
		/// </summary>
		public string ToSimpleEmail() {
			StringBuilder sb = new StringBuilder();

			if (this.From != null) {
				sb.AppendLine("From:" + this.From.ToString());
			}
			if (this.To.Count > 0) {
				sb.AppendLine("To:" + this.To.ToString());
			}
			if (this.CC.Count > 0) {
				sb.AppendLine("CC:" + this.CC.ToString());
			}
			if (this.Bcc.Count > 0) {
				sb.AppendLine("BCC:" + this.Bcc.ToString());
			}
			if (this.Subject != null) {
				sb.AppendLine("Subject:" + this.Subject);
			}
			foreach (string name in new string[] { "Date", "X-Bcc", "Message-Id" }) {
				if (this.Headers[name] != null) {
					sb.AppendFormat("{0}:{1}\n", name, this.Headers[name]);
				}
			}
			if (this.ReplyTo != null) {
				sb.AppendLine("ReplyTo:" + this.ReplyTo.ToString());
			}
			if (this.IsBodyHtml) {
				sb.AppendLine("HTML:true");
			}
			sb.AppendLine();
			sb.Append(this.Body);
			return sb.ToString();
		}

		private void Clear() {
			this.Attachments.Clear();
			this.Body = "";
			this.AlternateViews.Clear();
			this.Headers.Clear();
			this.To.Clear();
			this.CC.Clear();
			this.Bcc.Clear();
		}

		/// <summary>
		/// On Mono the header block runs up to the first CRLF or LF blank line, or is the whole
		/// string if there is none. If it declares exactly 7bit transfer and UTF-8 plain text, the
		/// string is re-decoded by reading its UTF-8 bytes as code page 1252. It is then parsed
		/// through the stream overload.
		/// </summary>
		public void ParseEmail(string body, [Optional] bool? optfPreferHTML, [Optional] bool? optfDelayNonInlineAttachments) {
			if (Wasabi.Runtime.Information.IsRunningOnMono()) {
				// bad hack
				int firstBlank = body.IndexOf("\r\n\r\n");
				if (firstBlank == -1) {
					firstBlank = body.IndexOf("\n\n");
				}
				if (firstBlank == -1) {
					firstBlank = body.Length;
				}
				string headers = body.Substring(0, firstBlank);

				Regex contentTransferEncodingRegex = new Regex("^Content-Transfer-Encoding: 7bit$", RegexOptions.Multiline);
				Regex contentTypeRegex = new Regex("^Content-Type: text/plain; charset=\"UTF-8\"$", RegexOptions.Multiline);
				if (contentTransferEncodingRegex.IsMatch(headers) && contentTypeRegex.IsMatch(headers)) {
					body = Encoding.GetEncoding(1252).GetString(Encoding.UTF8.GetBytes(body));
				}
			}

			StringStream stream = new StringStream(body);
			// make sure we read from the beginning of the stream
			stream.Position = 0;
			ParseEmail(stream, optfPreferHTML, optfDelayNonInlineAttachments);
		}

		/// <summary>
		/// Both flags default to false, and the preferred body type passed to the parser is "html"
		/// or "plain". Body is copied only when the parser reports a non-zero body position.
		/// Content-Type and Content-Transfer-Encoding are dropped from the copied headers. If
		/// neither From form is accepted, From keeps its earlier value, and Priority is always
		/// reset to Normal.
		/// </summary>
		public void ParseEmail(Stream stream, [Optional] bool? optfPreferHTML, [Optional] bool? optfDelayNonInlineAttachments) {
			bool fPreferHTML = (optfPreferHTML.HasValue) ? optfPreferHTML.Value : false;
			bool fDelayNonInlineAttachments = (optfDelayNonInlineAttachments.HasValue) ? optfDelayNonInlineAttachments.Value : false;
			
			this.Clear();

			Wasabi.Mail.Message msg = null;
			if (fPreferHTML) {
				msg = new Wasabi.Mail.Message(stream, true, fDelayNonInlineAttachments, true, null, "html");
			}
			else {
				msg = new Wasabi.Mail.Message(stream, true, fDelayNonInlineAttachments, true, null, "plain");
			}
			if (0 != msg.Headers.BodyPosition) {
				this.Body = msg.Body;
				this.IsBodyHtml = msg.HasHtmlBody;
			}
			SetItems(this.Headers, msg.Headers);
			this.Headers.Remove("Content-Type");
			this.Headers.Remove("Content-Transfer-Encoding");
			// Only the first accepted To recipient stays in To and later ones move to CC: To "a,
			// b, c" gives To a and CC b, c before the original CC entries are added.
			SetItems(this.To, msg.To, this.CC);
			SetItems(this.CC, msg.Cc, null);
			if (!String.IsNullOrEmpty(msg.FromAddress)) {
				try {
					this.From = new System.Net.Mail.MailAddress(msg.FromAddress, msg.From);
				}
				catch (Exception) {
					try {
						this.From = new System.Net.Mail.MailAddress(msg.From);
					}
					catch (Exception) {
					}
				}
			}

			if (!String.IsNullOrEmpty(msg.ReplyTo)) {
				try {
					this.ReplyTo = new System.Net.Mail.MailAddress(msg.ReplyTo);
				}
				catch (Exception) {
				}
			}

			this.Subject = FixSubject(msg.Subject);
			this.Priority = System.Net.Mail.MailPriority.Normal;

			SetItems(this.Attachments, msg.Attachments);
		}

		/// <summary>
		/// fSetTo turns false only after an address is added, so an invalid first address
		/// (FormatException) lets the next valid one take the target slot. With a null overflow
		/// every address goes to targ.
		/// </summary>
		private void SetItems(System.Net.Mail.MailAddressCollection targ, IEnumerable src, System.Net.Mail.MailAddressCollection overflow) {
			bool fSetTo = true;
			foreach (Wasabi.Mail.Address addr in src) {
				try {
					if (overflow != null && !fSetTo) {
						overflow.Add(new System.Net.Mail.MailAddress(addr.EmailAddress, addr.DisplayName));
					}
					else {
						targ.Add(new System.Net.Mail.MailAddress(addr.EmailAddress, addr.DisplayName));
					}
					fSetTo = false;
				}
				catch (FormatException) {
				}
			}
		}

		/// <summary>
		/// Empty keys are skipped and line breaks in values become spaces, so "x\r\n y" becomes "x
		/// y".
		/// </summary>
		private void SetItems(NameValueCollection targ, Wasabi.Mail.Header src) {
			targ.Clear();
			foreach (DictionaryEntry entry in src) {
				try {
					if (!((string)entry.Key).Equals("")) {
						targ.Add((string)entry.Key, ((string)entry.Value).Replace("\n\r", " ").Replace("\n", " ").Replace("\r", " "));
					}
				}
				catch (FormatException) {
				}
			}
		}

		/// <summary>
		/// If the full media type is rejected, the attachment is created from the stream and name
		/// alone. For named attachments the disposition filename is copied from the content type's
		/// name parameter.
		/// </summary>
		private void SetItems(System.Net.Mail.AttachmentCollection targ, IEnumerable src) {
			targ.Clear();

			foreach (Wasabi.Mail.Attachment a in src) {
				System.Net.Mail.Attachment attachment = null;
				try {
					attachment = new System.Net.Mail.Attachment(a.Stream, a.Name, a.FullMediaType);
				}
				catch (FormatException) {
					attachment = new System.Net.Mail.Attachment(a.Stream, a.Name);
				}

				// the hack is needed to match the exact behavior of Message.Raw
				if (a.Name != null && a.Name.Length > 0) {
					System.Net.Mime.ContentDisposition disposition = attachment.ContentDisposition;
					disposition.FileName = GetEncodedFileNameFromAttachment(attachment);
				}

				targ.Add(attachment);
			}
		}

		private Folder GetTempFolder() {
			return fs.GetSpecialFolder(SpecialFolder.TemporaryFolder);
		}

		private Folder GetSubFolder(Folder f, string sSubFolder) {
			string subFolderPath = System.IO.Path.Combine(f.Path, sSubFolder);
			if (!fs.FolderExists(subFolderPath)) {
				fs.CreateFolder(subFolderPath);
			}
			return fs.GetFolder(subFolderPath);
		}

		private string PathLastMonthFolder() {
			// The parity of the month alternates the folder between "0" and "1", and this picks
			// the other parity. In March (odd) the current folder is "1" and this returns "0",
			// used by February; in January it returns December's "0".
			string folder = (DateTime.Now.Month % 2 == 0) ? "1" : "0";
			return System.IO.Path.Combine(this.GetMailFolder().Path, folder);
		}

		private Folder GetMailFolder() {
			return this.GetSubFolder(GetTempFolder(), "fb_mail");
		}

		private Folder GetCurrentMonthFolder() {
			return this.GetSubFolder(GetMailFolder(), Convert.ToString(DateTime.Now.Month % 2));
		}

		/// <summary>
		/// Layout is temp/fb_mail/{month parity}/{host}/{new GUID}, and GetSubFolder creates each
		/// level that is missing, so every message gets its own empty pickup folder.
		/// </summary>
		private Folder GetUniqueMessageFolder(string sDomain) {
			return GetSubFolder(GetSubFolder(GetCurrentMonthFolder(), sDomain), Guid.NewGuid().ToString());
		}

		/// <summary>
		/// An empty path means no folder was created, so the first step is skipped. Deletion is
		/// retried once after 200 ms and failures are ignored. After the 15th day the whole folder
		/// of the other parity is removed.
		/// </summary>
		private void CleanupFolders(string sMessageFolder) {
			if (sMessageFolder.Length > 0) {
				try {
					fs.DeleteFolder(sMessageFolder, true);
				}
				catch {
					// this doesn't seem to cause any problems, but re-try after a bit
					try {
						System.Threading.Thread.Sleep(200);
						fs.DeleteFolder(sMessageFolder, true);
					}
					catch {
					}
				}
			}

			// folders fill up window explorer -- clean 'em up periodically
			string lastMonthFolder = PathLastMonthFolder();
			if (DateTime.Now.Day > 15 && fs.FolderExists(lastMonthFolder)) {
				try {
					fs.DeleteFolder(lastMonthFolder, true);
				}
				catch {
					// uh ho -- couldn't destroy it, oh well
				}
			}
		}

		/// <summary>
		/// Reads the first file only; this relies on the pickup folder being unique per message, so
		/// it holds the single file written by Send.
		/// </summary>
		private string ReadSingleRaw(string sPath) {
			FileSystem fs = new FileSystem();
			Folder root = fs.GetFolder(sPath);

			Wasabi.Runtime.Scripting.File file = root.Files[0];
			TextStream ts = file.OpenAsTextStream(IOMode.ForReading);
			string sRaw = ts.ReadAll();
			ts.Close();
			return sRaw;
		}

		/// <summary>
		/// Joins the bare addresses with commas, so display names are dropped. Raw calls this, so
		/// after Raw the Bcc collection is empty and the recipients appear only in the X-Bcc
		/// header.
		/// </summary>
		private void ReplaceBcc() {
			// add BCC headers
			string bccString = "";
			foreach (System.Net.Mail.MailAddress a in this.Bcc) {
				if (bccString.Length > 0) {
					bccString += ",";
				}
				bccString += a.Address;
			}
			if (bccString.Length > 0) {
				this.Headers.Add("X-Bcc", bccString);
			}
			// remove the bcc info: it has been transcribed into headers, so we don't want it (partial) here as well
			this.Bcc.Clear();
		}

		public string Text {
			get {
				return this.Body;
			}
		}

		/// <summary>
		/// Subjects matching the plain-character pattern are kept whole; others lose 10 characters
		/// at a time while subjectTooLong holds. A 60-character subject of 3-byte characters is 180
		/// bytes, or 240 Base64 characters, and shrinks to 50 characters (200 Base64 characters).
		/// Any subject that is too long has over 50 characters, so the Remove always has room.
		/// </summary>
		public new string Subject {
			get { return base.Subject; }
			set {
				string subject = value;
				RegExp rePlainSubject = new RegExp("^[a-zA-Z0-9 !@#$%^&*()_+[]{}'\";:,.?/`~<>\\\\|=-]*$");
				if (!rePlainSubject.Test(subject)) {
					while (subjectTooLong(subject)) {
						subject = subject.Remove(subject.Length - 10);
					}
				}
				base.Subject = subject;
			}
		}

		/// <summary>
		/// Rendering mutates the message first, because ReplaceBcc moves Bcc into a header. The
		/// pickup subfolder is named after the sanitized request host, or "default" with no
		/// request. The finally block removes the folder whether or not Send succeeds.
		/// </summary>
		public string Raw() {
			string sMessageFolder = "";
			string sRaw = "";

			// don't feed in the entire URL, because that's people sensitive data!
			string eh = "default";
			this.ReplaceBcc();
			if (Context.Current != null && Context.Current.Request != null && Context.Current.Request.Url.Host != null) {
				eh = reAlphaNumeric.Replace(Context.Current.Request.Url.Host.ToString(), "");
			}

			try {
				Wasabi.Mail.SmtpClient client = new Wasabi.Mail.SmtpClient();

				// pickup from a folder drop
				client.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.SpecifiedPickupDirectory;
				sMessageFolder = GetUniqueMessageFolder(eh).Path;
				client.PickupDirectoryLocation = sMessageFolder;
				client.Send(this);

				// read it out single-tonly
				sRaw = ReadSingleRaw(sMessageFolder);
			}
			catch (Exception ex) {
				throw ex;
			}
			finally {
				CleanupFolders(sMessageFolder);
			}

			return sRaw;
		}

		/// <summary>
		/// Base64 turns each 3 bytes into 4 characters, so 150 UTF-8 bytes give 200 characters,
		/// which is not too long, while 151 bytes give 204, which is.
		/// </summary>
		static internal bool subjectTooLong (string t) {
			// sendmail has a limit of 256 bytes on the subject line
			// where the value is base64 encoded (Subject:=?UTF-8?B?...?=)
			// the below accounts for that encoding, and detemines if 
			// the number of bytes in the subject is too close to exceed
			// the sendmail limit  
		    //Convert the string into an array of unicode bytes
		    byte[] bytes = System.Text.Encoding.UTF8.GetBytes (t);
			
		    // convert the byte array into a Base64 string.
		    String encodedText = Convert.ToBase64String (bytes, Base64FormattingOptions.None);

		    return  encodedText.Length > (256 - 56);		
		}

		/// <summary>
		/// Emits "Key: value\r\n" for each header, then one "BCC:" line per Bcc address. With
		/// neither present it returns a single CRLF, so the result is never empty.
		/// </summary>
		public string RawHeaders() {
			string headers = "";

			IEnumerator enumerator = this.Headers.GetEnumerator();
			while (enumerator.MoveNext()) {
				string key = (string)enumerator.Current;
				headers += string.Format("{0}: {1}\r\n", key, this.Headers[key]);
			}

			if (this.Bcc.Count > 0) {
				foreach (System.Net.Mail.MailAddress bcc in this.Bcc) {
					headers += string.Format("BCC: {0}\r\n", bcc.ToString());
				}
			}

			if (headers.Length == 0) {
				headers = "\r\n";
			}

			return headers;
		}

		public static string rfc2047decode(string s) {
			return Wasabi.Mail.MimeTools.rfc2047decode(s);
		}

		/// <summary>
		/// Returns "" for a null attachment or when the content type text has no quoted name
		/// parameter; otherwise returns the captured text exactly as written.
		/// </summary>
		public static string GetEncodedFileNameFromAttachment(System.Net.Mail.Attachment attachment) {
			if (attachment == null) {
				return "";
			}
			
			string text = attachment.ContentType.ToString();
			RegExp nameRex = new RegExp("name=\"(.+)\"");
			nameRex.IgnoreCase = true;
			var mc = nameRex.Execute(text);
			if (mc.Count == 0) {
				return "";
			}
			return mc[0].SubMatches[0].Value;
		}
	}

	/// <summary>
	/// Each Trace call opens the file for append with read/write sharing, writes one line and
	/// closes it, so the file is not held open between calls.
	/// </summary>
	internal class MailClientTracer {
		private string traceFile;

		public MailClientTracer(string traceFile) {
			this.traceFile = traceFile;
		}

		public void Trace(string sMessage) {
			using (StreamWriter f = new StreamWriter(System.IO.File.Open(this.traceFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))) {
				f.WriteLine(sMessage);
				f.Close();
			}
		}
	}

	/// <summary>
	/// count comes from STAT in Login and nextmsgid starts at 1; pop is non-null only between Login
	/// and Logout, which is what AssertClosed checks.
	/// </summary>
	public sealed class PopClient : IMailClient {
		private int timeout = 30000;
		private System.Security.Authentication.SslProtocols protocol = System.Security.Authentication.SslProtocols.Default;

		private InternalPopClient pop;

		private int nextmsgid = 1;
		private MailClientTracer tracer;
		private string sendPrefix;
		private string recvPrefix;

		private string server;
		private string username;
		private string password;
		private int port;

		private int count;

		private System.Security.Cryptography.X509Certificates.X509Certificate _remoteCertificate;

		/// <summary>
		/// Port defaults to 110. Only port 995 turns on TLS 1.0, 1.1 and 1.2, and any other port
		/// starts with None (plain text) unless Protocol is set before Login.
		/// </summary>
		public PopClient(string server, string username, string password, [Optional] int? port) {
			this.server = server;
			this.username = username;
			this.password = password;
			if (!port.HasValue) {
				port = 110;
			}
			this.port = port.Value;
			this.protocol = (this.port == 995) ? System.Security.Authentication.SslProtocols.Tls | System.Security.Authentication.SslProtocols.Tls11 | System.Security.Authentication.SslProtocols.Tls12 : System.Security.Authentication.SslProtocols.None;
		}

		public System.Security.Cryptography.X509Certificates.X509Certificate RemoteCertificate {
			get { return this._remoteCertificate; }
		}

		/// <summary>
		/// Before Login count is 0, so there are no messages. With count 2, GetNext returns 1, then
		/// 2, then 0 from then on.
		/// </summary>
		public bool HasMessages {
			get { return nextmsgid <= count; }
		}

		public int GetNext() {
			if (!HasMessages) {
				return 0;
			}
			return nextmsgid++;
		}

		/// <summary>
		/// Delete, GetUidl and both fetch methods need a prior Login, because they call the
		/// connection created there.
		/// </summary>
		public void Delete(int msgid) {
			pop.DELE(msgid);
		}

		public string GetUidl(int msgid) {
			string uidl;
			pop.UIDL(msgid, out uidl);
			return uidl;
		}

		/// <summary>
		/// A literal IP address is used directly; anything else is resolved by DNS. The connect
		/// waits at most timeout milliseconds, which is also the socket send and receive timeout.
		/// The NetworkStream owns the socket. A failed USER or PASS sends QUIT before rethrowing.
		/// Trace must be called before this, because the tracer and prefixes are handed to
		/// InternalPopClient here.
		/// </summary>
		public void Login() {
			if (tracer != null) {
				tracer.Trace(string.Format("!!! Looking up {0}", server));
			}

			System.Net.IPAddress[] addresses;
			try {
				System.Net.IPAddress address = System.Net.IPAddress.Parse(server);
				addresses = new System.Net.IPAddress[] { address };
			}
			catch (FormatException) {
				System.Net.IPHostEntry entry = null;
				entry = System.Net.Dns.GetHostEntry(server);
				addresses = entry.AddressList;
			}

			if (tracer != null) {
				tracer.Trace(string.Format("!!! Connecting to {0} on port {1}", addresses[0], port));
			}

			System.Net.Sockets.Socket pop3Socket = new System.Net.Sockets.Socket(addresses[0].AddressFamily, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
			pop3Socket.SendTimeout = timeout;
			pop3Socket.ReceiveTimeout = timeout;

			IAsyncResult connectionResult = pop3Socket.BeginConnect(addresses, port, null, null);
			bool success = connectionResult.AsyncWaitHandle.WaitOne(timeout, true);

			if (!success) {
				pop3Socket.Close();
				throw new System.Exception("Unable to connect to server");
			}

			Stream networkStream = new System.Net.Sockets.NetworkStream(pop3Socket, FileAccess.ReadWrite, true);
			if (protocol != System.Security.Authentication.SslProtocols.None) {
				if (tracer != null) {
					tracer.Trace(string.Format("!!! Authenticating SSL"));
				}

				try {
					System.Net.Security.SslStream sslStream = new System.Net.Security.SslStream(networkStream, false, new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate));
					// The server name given at construction is the name the certificate is checked
					// against, using the protocols from the Protocol property.
					sslStream.AuthenticateAsClient(server, null, Protocol, false);
					networkStream = sslStream;
				}
				catch (Exception ex) {
					if (tracer != null) {
						tracer.Trace("!!! Exception during SSL auth: " + ex.ToString());
					}
					throw;
				}
			}

			if (tracer != null) {
				tracer.Trace(string.Format("!!! Starting POP3 conversation"));
			}

			pop = new InternalPopClient(networkStream, tracer, sendPrefix, recvPrefix);
			try {
				this.pop.USER(username);
				this.pop.PASS(password);
			}
			catch {
				pop.QUIT();
				throw;
			}

			int octets;
			pop.STAT(out count, out octets);
		}

		/// <summary>
		/// Keeps a copy of the server certificate for RemoteCertificate, and accepts the connection
		/// only when there are no policy errors.
		/// </summary>
		private bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) {
			this._remoteCertificate = new System.Security.Cryptography.X509Certificates.X509Certificate(certificate.GetRawCertData());
			return (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None);
		}

		/// <summary>
		/// Resetting pop to null reopens Timeout and Protocol for changes, and the next Login
		/// builds a new connection.
		/// </summary>
		public void Logout() {
			if (pop != null) {
				pop.QUIT();
				pop.Dispose();
			}
			pop = null;
		}

		/// <summary>
		/// Any existing trace file is deleted first. A prompt is required only for an enabled
		/// direction, and the stored prefix is null for a disabled one.
		/// </summary>
		public void Trace(string result, bool send, bool receive, string sendPrompt, string receivePrompt) {
			if (send && sendPrompt == null) {
				throw new ArgumentNullException("sendPrompt");
			}
			if (receive && receivePrompt == null) {
				throw new ArgumentNullException("receivePrompt");
			}
			if (System.IO.File.Exists(result)) {
				System.IO.File.Delete(result);
			}
			this.tracer = new MailClientTracer(result);
			this.sendPrefix = (send) ? sendPrompt : null;
			this.recvPrefix = (receive) ? receivePrompt : null;
		}

		public int Count {
			get { return this.count; }
		}

		public string FetchSourcePreview(int i, [Optional] int? preview) {
			// Without preview, 0 is passed to TOP.
			return this.pop.TOP(i, preview.HasValue ? preview.GetValueOrDefault() : 0);
		}

		public string FetchSource(int i) {
			return this.pop.RETR(i);
		}

		/// <summary>
		/// Milliseconds; it can only be changed while no connection is open and must be positive.
		/// </summary>
		public int Timeout {
			get {
				return timeout;
			}
			set {
				AssertClosed();
				Assert(value > 0, value, "value");
				timeout = value;
			}
		}

		public System.Security.Authentication.SslProtocols Protocol {
			get {
				return this.protocol;
			}
			set {
				AssertClosed();
				this.protocol = value;
			}
		}

		private void AssertClosed() {
			if (this.pop != null) {
				throw new InvalidOperationException("Operation cannot be performed on an open connection");
			}
		}

		private void Assert(bool condition, object value, string paramName) {
			if (!condition) {
				throw new ArgumentOutOfRangeException(paramName);
			}
		}
	}
}

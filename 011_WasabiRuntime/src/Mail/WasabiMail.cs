using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using MimeKit;

namespace Wasabi.Mail {
	/// <summary>
	/// A mail message read from its raw MIME text (parsed by MimeKit): headers, the body in the
	/// preferred subtype ("html" or "plain", else the other one) and the attachments.
	/// </summary>
	public sealed class Message {
		/// <summary>
		/// Turns off the second try in GetSafeMailAddress that rebuilds an address whose display
		/// name System.Net.Mail refuses.
		/// </summary>
		public static bool fDisableDisplayNameFix;

		public Header Headers = new Header();
		public string Body = "";
		public bool HasHtmlBody;
		public string Subject = "";
		public string From = "";
		public string FromAddress = "";
		public string ReplyTo = "";
		public List<Address> To = new List<Address>();
		public List<Address> Cc = new List<Address>();
		public List<Attachment> Attachments = new List<Attachment>();

		/// <summary>
		/// fReadBody and fReadAttachments say which parts to read; attachments that are not inline
		/// are decoded only when their Stream is first read if fDelayNonInlineAttachments is set;
		/// sCharset (null: none) is the charset of parts that name none.
		/// </summary>
		public Message(Stream stream, bool fReadBody, bool fDelayNonInlineAttachments, bool fReadAttachments, string sCharset, string sPreferredSubtype) {
			MemoryStream raw = new MemoryStream();
			stream.CopyTo(raw);
			Headers.BodyPosition = BodyStart(raw.GetBuffer(), (int)raw.Length);
			raw.Position = 0;
			ParserOptions options = ParserOptions.Default.Clone();
			if (sCharset != null)
				options.CharsetEncoding = Encoding.GetEncoding(sCharset);
			MimeMessage mime = MimeMessage.Load(options, raw);

			foreach (MimeKit.Header header in mime.Headers)
				Headers.Add(header.Field, header.Value);
			Subject = mime.Subject ?? "";
			foreach (MailboxAddress mailbox in mime.From.Mailboxes) {
				From = mailbox.Name ?? "";
				FromAddress = mailbox.Address;
				break;
			}
			foreach (MailboxAddress mailbox in mime.ReplyTo.Mailboxes) {
				ReplyTo = mailbox.Address;
				break;
			}
			foreach (MailboxAddress mailbox in mime.To.Mailboxes)
				To.Add(new Address(mailbox));
			foreach (MailboxAddress mailbox in mime.Cc.Mailboxes)
				Cc.Add(new Address(mailbox));

			if (fReadBody) {
				bool fHtml = sPreferredSubtype == "html" ? mime.HtmlBody != null : mime.TextBody == null && mime.HtmlBody != null;
				Body = (fHtml ? mime.HtmlBody : mime.TextBody) ?? "";
				HasHtmlBody = fHtml;
			}
			if (fReadAttachments) {
				foreach (MimeEntity entity in mime.BodyParts) {
					MimePart part = entity as MimePart;
					if (part == null || (part is TextPart && !part.IsAttachment))
						continue;
					Attachment a = new Attachment(part);
					if (!(fDelayNonInlineAttachments && part.IsAttachment))
						a.Stream.Position = 0;
					Attachments.Add(a);
				}
			}
		}

		/// <summary>
		/// Offset of the first byte after the blank line that ends the headers; 0 when there is
		/// none.
		/// </summary>
		private static int BodyStart(byte[] rgb, int cb) {
			for (int i = 0; i + 1 < cb; i++) {
				if (rgb[i] != '\n')
					continue;
				if (rgb[i + 1] == '\n')
					return i + 2;
				if (rgb[i + 1] == '\r' && i + 2 < cb && rgb[i + 2] == '\n')
					return i + 3;
			}
			return 0;
		}

		/// <summary>
		/// The address as System.Net.Mail takes it; when it refuses it, the address is parsed as
		/// RFC 5322 and its display name given separately. Null (or FormatException with fThrow)
		/// when neither works.
		/// </summary>
		public static MailAddress GetSafeMailAddress(string sAddress, bool fThrow) {
			try {
				return new MailAddress(sAddress.Trim());
			}
			catch (Exception ex) when (ex is FormatException || ex is ArgumentException) {
			}
			MailboxAddress mailbox;
			if (!fDisableDisplayNameFix && MailboxAddress.TryParse(sAddress, out mailbox)) {
				try {
					return new MailAddress(mailbox.Address, mailbox.Name);
				}
				catch (Exception ex) when (ex is FormatException || ex is ArgumentException) {
				}
			}
			if (fThrow)
				throw new FormatException("Invalid e-mail address: " + sAddress);
			return null;
		}

		/// <summary>
		/// Splits a list of addresses at commas and semicolons that are not inside quotes, angle
		/// brackets or parentheses: "\"Doe, J\" &lt;j@x.com&gt;; k@y.com" gives two.
		/// </summary>
		public static List<string> GetAddressListFromString(string sAddresses) {
			List<string> list = new List<string>();
			StringBuilder sb = new StringBuilder();
			bool fQuoted = false;
			int cDepth = 0;
			foreach (char c in (sAddresses ?? "") + ",") {
				if (c == '"')
					fQuoted = !fQuoted;
				else if (!fQuoted && (c == '<' || c == '('))
					cDepth++;
				else if (!fQuoted && (c == '>' || c == ')') && cDepth > 0)
					cDepth--;
				if ((c == ',' || c == ';') && !fQuoted && cDepth == 0) {
					if (sb.ToString().Trim().Length > 0)
						list.Add(sb.ToString().Trim());
					sb.Length = 0;
				}
				else
					sb.Append(c);
			}
			return list;
		}
	}

	/// <summary>
	/// The headers of a Message, in order, each as a DictionaryEntry of name and value.
	/// </summary>
	public sealed class Header : IEnumerable {
		private List<DictionaryEntry> list = new List<DictionaryEntry>();

		/// <summary>
		/// Where the body starts in the raw message; 0 when it has none.
		/// </summary>
		public int BodyPosition;

		internal void Add(string sName, string sValue) {
			list.Add(new DictionaryEntry(sName, sValue));
		}

		public IEnumerator GetEnumerator() {
			return list.GetEnumerator();
		}
	}

	public sealed class Address {
		public readonly string EmailAddress;
		public readonly string DisplayName;

		internal Address(MailboxAddress mailbox) {
			EmailAddress = mailbox.Address;
			DisplayName = mailbox.Name ?? "";
		}
	}

	public sealed class Attachment {
		private MimePart part;
		private MemoryStream stream;

		internal Attachment(MimePart part) {
			this.part = part;
		}

		public string Name {
			get { return part.FileName ?? ""; }
		}

		/// <summary>
		/// type/subtype, for example "image/png".
		/// </summary>
		public string FullMediaType {
			get { return part.ContentType.MimeType; }
		}

		/// <summary>
		/// The decoded content, decoded on first use.
		/// </summary>
		public Stream Stream {
			get {
				if (stream == null) {
					stream = new MemoryStream();
					if (part.Content != null)
						part.Content.DecodeTo(stream);
					stream.Position = 0;
				}
				return stream;
			}
		}
	}

	public static class MimeTools {
		/// <summary>
		/// Decodes RFC 2047 encoded words, for example "=?UTF-8?B?w6k=?=" gives "é".
		/// </summary>
		public static string rfc2047decode(string s) {
			return MimeKit.Utils.Rfc2047.DecodeText(Encoding.UTF8.GetBytes(s ?? ""));
		}
	}

	/// <summary>
	/// A System.Net.Mail message as this library's SmtpClient sends it.
	/// </summary>
	public sealed class MailMessage {
		private readonly System.Net.Mail.MailMessage inner;

		private MailMessage(System.Net.Mail.MailMessage inner) {
			this.inner = inner;
		}

		public static implicit operator MailMessage(System.Net.Mail.MailMessage message) {
			return new MailMessage(message);
		}

		public static explicit operator System.Net.Mail.MailMessage(MailMessage message) {
			return message.inner;
		}
	}

	/// <summary>
	/// Sends mail through MailKit, or with SpecifiedPickupDirectory writes it as a .eml file in
	/// PickupDirectoryLocation. EnableSsl asks for STARTTLS, or TLS at once on port 465.
	/// </summary>
	public sealed class SmtpClient {
		private string host;
		private int port;

		public SmtpDeliveryMethod DeliveryMethod = SmtpDeliveryMethod.Network;
		public bool EnableSsl;
		public string PickupDirectoryLocation;
		public ICredentialsByHost Credentials;

		public SmtpClient() : this(null, 25) {
		}

		public SmtpClient(string host, int port) {
			this.host = host;
			this.port = port;
		}

		public void Send(MailMessage message) {
			MimeMessage mime = MimeMessage.CreateFromMailMessage((System.Net.Mail.MailMessage)message);
			if (DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory) {
				// A mail file has CRLF line ends, as on the wire (the mail queue splits at CRLF CRLF).
				FormatOptions options = FormatOptions.Default.Clone();
				options.NewLineFormat = NewLineFormat.Dos;
				mime.WriteTo(options, Path.Combine(PickupDirectoryLocation, Guid.NewGuid().ToString() + ".eml"));
				return;
			}
			using (MailKit.Net.Smtp.SmtpClient smtp = new MailKit.Net.Smtp.SmtpClient()) {
				MailKit.Security.SecureSocketOptions security = !EnableSsl ? MailKit.Security.SecureSocketOptions.None
					: port == 465 ? MailKit.Security.SecureSocketOptions.SslOnConnect : MailKit.Security.SecureSocketOptions.StartTls;
				smtp.Connect(host, port, security);
				NetworkCredential credential = Credentials == null ? null : Credentials.GetCredential(host, port, "LOGIN");
				if (credential != null)
					smtp.Authenticate(credential.UserName, credential.Password);
				smtp.Send(mime);
				smtp.Disconnect(true);
			}
		}
	}
}

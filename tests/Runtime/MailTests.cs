/*
 * Checks MailMessage.ParseEmail on a raw multipart message. The encoded subject and quoted display
 * names come back decoded. Addresses after the first in To move to CC. A base64 attachment becomes
 * a readable stream. The second argument chooses between the plain and html alternatives. Static
 * helpers split address lists and reject unparseable addresses.
 */
using System.IO;
using Wasabi.Runtime.Mail;
using Xunit;

namespace Tests.Runtime
{
	public class MailTests
	{
		/// <summary>
		/// A mixed container holds an alternative part with plain and html bodies, plus a base64
		/// text attachment. The second To address has a comma inside its quoted name.
		/// </summary>
		const string sMail = "From: \"Ann Lee\" <ann@example.com>\r\nTo: bob@example.com, \"Lee, Carl\" <carl@example.com>\r\n"
			+ "Subject: =?UTF-8?B?SGkgw6k=?=\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n"
			+ "--b1\r\nContent-Type: multipart/alternative; boundary=\"b2\"\r\n\r\n"
			+ "--b2\r\nContent-Type: text/plain\r\n\r\nplain body\r\n--b2\r\nContent-Type: text/html\r\n\r\n<p>html body</p>\r\n--b2--\r\n"
			+ "--b1\r\nContent-Type: text/plain; name=\"notes.txt\"\r\nContent-Disposition: attachment; filename=\"notes.txt\"\r\n"
			+ "Content-Transfer-Encoding: base64\r\n\r\naGVsbG8=\r\n--b1--\r\n";

		[Fact]
		public void ParsesRawMailIntoBodyAddressesAndAttachments()
		{
			MailMessage m = new MailMessage();
			m.ParseEmail(sMail, false, null);
			Assert.Equal("plain body", m.Body.Trim());
			Assert.False(m.IsBodyHtml);
			Assert.Equal("Hi \u00e9", m.Subject);
			Assert.Equal("Ann Lee", m.From.DisplayName);
			// The first To address stays in To, the others go to CC.
			Assert.Equal("bob@example.com", m.To[0].Address);
			Assert.Equal("carl@example.com", m.CC[0].Address);
			Assert.Equal("notes.txt", m.Attachments[0].Name);
			Assert.Equal("hello", new StreamReader(m.Attachments[0].ContentStream).ReadToEnd());
			// Parsing again with true picks the html alternative as the body.
			m.ParseEmail(sMail, true, null);
			Assert.True(m.IsBodyHtml);
			Assert.Equal("<p>html body</p>", m.Body.Trim());
		}

		[Fact]
		public void AddressListSplitsOnlyOutsideQuotesAndBrackets()
		{
			// Semicolons and commas both split the list, but not inside quotes or angle brackets.
			// The trailing comma yields no empty entry.
			Assert.Equal(new[] { "\"Doe, J\" <j@x.com>", "k@y.com" }, MailMessage.AddressListFromString("\"Doe, J\" <j@x.com>; k@y.com,"));
			// Text that is not an address gives null rather than throwing.
			Assert.Null(MailMessage.GetSafeMailAddress("not an address", false));
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Tests.Behind
{
	// A browser on the copy of the site that ../shared/try/behind-site.sh starts behind the licence
	// check, at DRATARA_TEST_BEHIND_URL: it keeps the cookies, follows no redirect by itself and
	// posts forms as a browser posts them (urlencoded, or multipart with files).
	public class BehindSite
	{
		public static readonly string sBase = Environment.GetEnvironmentVariable("DRATARA_TEST_BEHIND_URL") ?? "http://127.0.0.1:8081/";
		// The administrator as the first-run path leaves it (SetUpOnce).
		public const string sAdminEmail = "ada@example.org";
		public const string sAdminPassword = "Secret123";

		public readonly string sSite;
		public readonly CookieContainer cookies = new CookieContainer();
		public int nStatus;
		public string sLocation;
		public string sBody;
		public byte[] rgbBody;

		static readonly object lockSetUp = new object();
		static bool fSetUp;

		public BehindSite(string sSite = null) { this.sSite = sSite ?? sBase; }

		public string Get(string sPath)
		{
			return Send(sPath, null, null);
		}

		// Posts the fields urlencoded, or multipart when a value is a FileField.
		public string Post(string sPath, params object[] rgNameValue)
		{
			bool fMultipart = false;
			for (int i = 1; i < rgNameValue.Length; i += 2) fMultipart |= rgNameValue[i] is FileField;
			if (!fMultipart)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < rgNameValue.Length; i += 2)
					sb.Append(i == 0 ? "" : "&").Append(HttpUtility.UrlEncode((string)rgNameValue[i])).Append('=').Append(HttpUtility.UrlEncode(Convert.ToString(rgNameValue[i + 1])));
				return Send(sPath, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(sb.ToString()));
			}
			string sBoundary = "----behind" + Guid.NewGuid().ToString("N");
			MemoryStream ms = new MemoryStream();
			for (int i = 0; i < rgNameValue.Length; i += 2)
			{
				FileField file = rgNameValue[i + 1] as FileField;
				string sHead = "--" + sBoundary + "\r\nContent-Disposition: form-data; name=\"" + rgNameValue[i] + "\""
					+ (file == null ? "" : "; filename=\"" + file.sName + "\"\r\nContent-Type: application/octet-stream") + "\r\n\r\n";
				Write(ms, Encoding.UTF8.GetBytes(sHead));
				Write(ms, file == null ? Encoding.UTF8.GetBytes(Convert.ToString(rgNameValue[i + 1])) : file.rgb);
				Write(ms, Encoding.UTF8.GetBytes("\r\n"));
			}
			Write(ms, Encoding.UTF8.GetBytes("--" + sBoundary + "--\r\n"));
			return Send(sPath, "multipart/form-data; boundary=" + sBoundary, ms.ToArray());
		}

		static void Write(Stream s, byte[] rgb) { s.Write(rgb, 0, rgb.Length); }

		string Send(string sPath, string sContentType, byte[] rgbPost)
		{
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(sSite + sPath);
			req.AllowAutoRedirect = false;
			req.Timeout = 300000;
			req.CookieContainer = cookies;
			if (rgbPost != null)
			{
				req.Method = "POST";
				req.ContentType = sContentType;
				using (Stream s = req.GetRequestStream()) Write(s, rgbPost);
			}
			HttpWebResponse resp;
			try { resp = (HttpWebResponse)req.GetResponse(); }
			catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
			using (resp)
			using (MemoryStream ms = new MemoryStream())
			{
				resp.GetResponseStream().CopyTo(ms);
				nStatus = (int)resp.StatusCode;
				sLocation = resp.Headers["Location"];
				rgbBody = ms.ToArray();
				sBody = Encoding.UTF8.GetString(rgbBody);
			}
			return sBody;
		}

		// The value of a form field (input) named sName on the last page.
		public string Field(string sName)
		{
			Match m = Regex.Match(sBody, "name=\"" + Regex.Escape(sName) + "\"[^>]*?value=\"([^\"]*)\"|value=\"([^\"]*)\"[^>]*?name=\"" + Regex.Escape(sName) + "\"");
			return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value) : null;
		}

		// The action token of the last page: a field, or the token in a form's action.
		public string ActionToken()
		{
			Match m = Regex.Match(sBody, "pre=\\w+&(?:amp;)?sActionToken=([0-9a-f]+)");
			return Field("sActionToken") ?? (m.Success ? m.Groups[1].Value : null);
		}

		// Logs on through the pgLogon form; true when the next page shows the person logged on.
		public bool LogOn(string sEmail, string sPassword, bool fRemember = false)
		{
			Get("default.asp?pg=pgLogon");
			Post("default.asp", "pre", "preLogon", "sActionToken", ActionToken(), "sPerson", sEmail, "sPassword", sPassword,
				"fRememberPassword", fRemember ? "1" : "");
			Get("default.asp?pg=pgList");
			return sBody.Contains("pre=preLogOff");
		}

		// A browser logged on as the administrator, once the first-run path has given the
		// administrator an email and password (the fresh database's admin@example.com has none).
		public static BehindSite Admin()
		{
			lock (lockSetUp)
			{
				BehindSite site = new BehindSite();
				if (!fSetUp && !site.LogOn(sAdminEmail, sAdminPassword))
				{
					Assert.True(site.LogOn("admin@example.com", ""), "the new site's administrator logs on");
					site.FirstRun();
					site = new BehindSite();
				}
				fSetUp = true;
				Assert.True(site.LogOn(sAdminEmail, sAdminPassword), "the administrator logs on");
				return site;
			}
		}

		// The first-run path: the initial site configuration, then the administrator's own settings.
		void FirstRun()
		{
			Get("default.asp?pg=pgSiteConfigure&fInitial=1");
			Post("default.asp", "pre", "preConfigureInitial", "pg", "pgLogon", "sSMTPServer", "NONE", "sSMTPServerCustom", "",
				"nSMTPPort", Field("nSMTPPort"), "sSMTPUser", "", "sSMTPPassword", "", "sReplyEmail", Field("sReplyEmail"), "OK", "OK");
			Assert.Contains("pgPrefsAdminErrors", sLocation);
			Get("default.asp?pg=pgPrefsAdminErrors");
			Post("default.asp?pre=prePrefsAdmin&sActionToken=" + ActionToken(), "ixPerson", Field("ixPerson"), "pgBack", "pgMainMenu",
				"persontimestamp", Field("persontimestamp"), "sFullName", "Ada Admin", "sEmail", sAdminEmail, "sPhone", "",
				"fNotify", "1", "fEscalationReport", "0", "nType", "1", "fDeleted", "0", "fExpert", "0", "bPassword", "1",
				"sPassword1", sAdminPassword, "sPassword2", sAdminPassword, "OK", "OK");
			Assert.Equal(200, nStatus);
		}
	}

	public class FileField
	{
		public string sName;
		public byte[] rgb;
		public FileField(string sName, byte[] rgb) { this.sName = sName; this.rgb = rgb; }
	}
}

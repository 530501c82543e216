/*
 * Logs people on and off a web application and works out who is logged on, using either the
 * ISession or a persistent token kept both as a CookiePersist row and as a pair of cookies. The
 * session and the persistent cookies each carry a machine value from GetMachineName, and a logon
 * is honoured only while that value still equals the one the database gives now. LogOn always
 * clears any existing logon through LogOff before it checks the license and writes the new one.
 * GetLoggedOnPerson tries the persistent token first and then the session, and it reports an
 * unlicensed person as 0. Plugins and the API reuse the same token rows, and a row's ixPlugin must
 * appear in the caller's allowed list.
 */
using System;
using System.Web;
using ObdaLor.Utilities;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Web;

namespace ObdaLor.Licensing
{
	/// <summary>
	/// Every member is static, so all state lives in the session, the cookies, and the
	/// CookiePersist, Person and License tables.
	/// </summary>
	public sealed class User
	{
		public static void LogOn(Connection db, Request request, Response response, ISession session, int ixPerson,
		                         bool fForceSession, bool fRememberMe, bool fSecure)
		{
			// The public overload passes false, so callers outside this class always go through
			// the license check.
			LogOn(db, request, response, session, ixPerson, fForceSession, fRememberMe, false, fSecure);
		}

		private static void LogOn(Connection db, Request request, Response response, ISession session, int ixPerson,
		                          bool fForceSession, bool fRememberMe, bool skipLicenseValidation, bool fSecure)
		{
			LicenseCounts license = LicenseChecker.GetLicenseState(db);
			// LogOff runs before the license check, so the old session and the request's token row
			// are cleared even if the check then throws.
			LogOff(db, session, request, response, fSecure);

			if (skipLicenseValidation || IsPersonLicensed(db, license, ixPerson))
			{
				// A session logon is used when it is forced or when the person did not ask to be
				// remembered. Otherwise a persistent token is tried, and if its row or cookies
				// cannot be written, a session logon is made instead.
				if (fForceSession || !fRememberMe)
				{
					CreateSessionLogOn(db, session, ixPerson);
				}
				else if (!CreatePersistentLogon(db, request, response, ixPerson, fSecure))
				{
					TraceLogger.Log(5, "cr_lic_user.cs::LogOn -- Failed to save login cookie, falling back to session.");
					CreateSessionLogOn(db, session, ixPerson);
				}
			}
			else
			{
				// This is thrown after LogOff, so the caller is left with no logon at all.
				throw new LicenseException("Cannot log in, this person is not licensed");
			}
		}

		public static int GetLoggedOnPerson(Connection db, Request request, Response response, ISession session,
		                                    bool fForceSession, int[] rgIxPlugin, bool fSecure)
		{
			return GetLoggedOnPerson(db, request, response, session, fForceSession, rgIxPlugin, false, fSecure);
		}

		private static int GetLoggedOnPerson(Connection db, Request request, Response response, ISession session,
		                                     bool fForceSession, int[] rgIxPlugin, bool skipLicenseValidation, bool fSecure)
		{
			// The license state is read once and handed to IsPersonLicensed for its capacity
			// check.
			LicenseCounts license = LicenseChecker.GetLicenseState(db);
			int ixPerson = 0;

			// fForceSession limits the lookup to the session. Otherwise the persistent token wins,
			// and the session is consulted only when the token yields 0.
			if (fForceSession)
			{
				ixPerson = GetSessionLogOn(db, session);
			}
			else
			{
				ixPerson = GetPersistentLogOn(db, request, response, rgIxPlugin, fSecure);
				if (ixPerson == 0)
				{
					TraceLogger.Log(10,
					                  "cr_lic_user.cs::GetLoggedOnPerson -- No persistent login found, falling back to session.");
					ixPerson = GetSessionLogOn(db, session);
				}
			}

			// This check also runs when ixPerson is 0, and a rejected person comes back as 0, the
			// same value as nobody logged on.
			if (!skipLicenseValidation && !IsPersonLicensed(db, license, ixPerson))
			{
				TraceLogger.Log(5,
				                  "cr_lic_user.cs::GetLoggedOnPerson -- Unlicensed person, clearing both session and persistent logon.");
				return 0;
			}
			return ixPerson;
		}

		public static void LogOff(Connection db, ISession session, Request request, Response response, bool fSecure)
		{
			// Clears the session first, then deletes the request's token row and expires the
			// cookies at the current cookie path.
			ClearSessionLogOn(session);
			ClearPersistentLogOn(db, request, response, fSecure);
		}

		public static int GetPersonForToken(Connection db, string sToken, int[] rgIxPlugin)
		{
			// No machine cookie is compared on this path. A result of 0 means an unknown token, a
			// plugin outside the list, or a stored ixPerson of -1.
			return GetPersistentLogOnDbRecord(db, sToken, rgIxPlugin);
		}

		public static string CreatePluginToken(Connection db, Request request, int ixPerson, int ixPlugin)
		{
			// The row records SCRIPT_NAME as its cookiesite, and no cookies are sent. The caller
			// gets the token itself, or null when the insert failed.
			string sToken = BuildUniquePersistentToken(ixPerson);
			string path = request.ServerVariables["SCRIPT_NAME"];
			bool rgb = CreatePersistentLogonDbRecord(db, path, ixPerson, sToken, ixPlugin);
			if (!rgb)
			{
				return null;
			}
			return sToken;
		}

		public static void DestroyPluginToken(Connection db, string sToken)
		{
			DestroyPersistantToken(db, sToken);
		}

		public static string CreateApiToken(Connection db, Request request, int ixPerson)
		{
			// With ixPlugin 0 the insert leaves out the ixPlugin column. A null or 0 read back
			// counts as 0, which IsValidPlugin accepts for any list.
			return CreatePluginToken(db, request, ixPerson, 0);
		}

		public static void DestroyApiToken(Connection db, string sToken)
		{
			DestroyPersistantToken(db, sToken);
		}

		private static void CreateSessionLogOn(Connection db, ISession session, int ixPerson)
		{
			try
			{
				// The id is stored as a string. GetSessionLogOn converts it back with
				// Convert.ToInt32 and requires the token slot to equal GetMachineName's value
				// again.
				session[Constants.csSessionNameIxPerson] = ixPerson.ToString();
				session[Constants.csSessionNameToken] = GetMachineName(db);
				TraceLogger.Log(10, String.Format("cr_lic_user.cs::CreateSessionLogOn -- Web Session created for (ixPerson={0})", ixPerson));
			}
			catch (Exception e)
			{
				TraceLogger.Log(1,
				                  String.Format("cr_lic_user.cs::CreateSessionLogOn -- EXCEPTION: Unable to create session (err={0})",
				                                e.Message));
				// Rethrown, so a failed session write propagates out of LogOn.
				throw;
			}
		}

		private static bool CreatePersistentLogon(Connection db, Request request, Response response, int ixPerson,
		                                          bool fSecure)
		{
			// Persistent cookies expire ten years from now.
			DateTime dtExpire = DateTime.Now.AddYears(10);
			string sToken = BuildUniquePersistentToken(ixPerson);
			string path = request.ServerVariables["SCRIPT_NAME"];
			string machine = GetMachineName(db);
			// The row is inserted first, and && skips sending the cookies when the insert failed.
			// A false result makes LogOn fall back to a session logon.
			bool ret = CreatePersistentLogonDbRecord(db, path, ixPerson, sToken, 0);
			ret = ret && SendPersistentLogOnCookies(request, response, sToken, machine, dtExpire, fSecure);
			return ret;
		}

		private static void ClearSessionLogOn(ISession session)
		{
			try
			{
				// A session holding -1 and an empty machine value is a logged-off session.
				session[Constants.csSessionNameIxPerson] = "-1";
				session[Constants.csSessionNameToken] = "";
				TraceLogger.Log(10, "cr_lic_user.cs::ClearSessionLogOn -- Web Session cleared (logout)");
			}
			catch (Exception e)
			{
				TraceLogger.Log(1,
				                  String.Format("cr_lic_user.cs::ClearSessionLogOn -- EXCEPTION: Unable to clear session (err={0})",
				                                e.Message));
				throw;
			}
		}

		private static void ClearPersistentLogOn(Connection db, Request request, Response response, bool fSecure)
		{
			//delete any tokens that are currently being used
			String token = GetPersistentToken(request);
			// GetPersistentToken returns null when there is no token cookie and an empty string
			// for a rejected value. The empty string still reaches the delete.
			if (token != null)
			{
				DestroyPersistantToken(db, token);
			}

			//clear each cookie with an old expiration date
			ClearCookies(GetCookiePath(request), response, fSecure);
		}

		private static int GetSessionLogOn(Connection db, ISession session)
		{
			int ixPerson = 0;
			String sCookieMachineName = "";

			try
			{
				// After ClearSessionLogOn this reads -1, together with an empty machine value.
				ixPerson = Convert.ToInt32(session[Constants.csSessionNameIxPerson]);
				sCookieMachineName = Convert.ToString(session[Constants.csSessionNameToken]);
				TraceLogger.Log(10,
				                  String.Format("cr_lic_user.cs::GetSessionLogOn -- session new ixPerson={0}, machine from cookie ={1}",
				                                ixPerson, sCookieMachineName));
			}
			catch (Exception e)
			{
				TraceLogger.Log(1,
				                  String.Format("cr_lic_user.cs::GetSessionLogOn -- EXCEPTION: Error reading session (err={0})",
				                                e.Message));
				throw;
			}

			// The stored machine value must equal the one computed now. Any mismatch returns 0,
			// whatever id the session held.
			if (sCookieMachineName != GetMachineName(db))
			{
				TraceLogger.Log(5,
				                  "cr_lic_user.cs::GetSessionLogOn -- Possible session stealing. Machine Name doesn't match.");
				ixPerson = 0;
			}
			return ixPerson;
		}

		private static int GetPersistentLogOn(Connection db, Request request, Response response, int[] rgIxPlugin,
		                                      bool fSecure)
		{
			int ixPerson = 0;
			String sToken = null;

			// Look for a token cookie
			String token = GetPersistentToken(request);

			// An empty token, such as one SafeToken rejected, skips the lookup. It still triggers
			// the cookie cleanup below, because it is not null.
			if (token != null && token != "")
			{
				ixPerson = GetPersistentLogOnDbRecord(db, token, rgIxPlugin);
			}

			// If the token was valid, make sure the machine cookie matches
			if (ixPerson != 0)
			{
				try
				{
					// A token found in the database is still rejected unless the machine cookie
					// exists and equals GetMachineName's value. An error while reading the cookie
					// also counts as a rejection.
					sToken = GetCookieValue(request, Constants.csCookieNameMachine);

					if (sToken == null)
					{
						TraceLogger.Log(10, "cr_lic_user.cs::GetPersistentLogOn -- no persistent login cookie");
						ixPerson = 0;
					}
					else if (sToken != GetMachineName(db))
					{
						TraceLogger.Log(5,
						                  "cr_lic_user.cs::GetPersistentLogOn -- persistent logon machine name doesn't match. stealing login?");
						ixPerson = 0;
					}
				}
				catch (Exception e)
				{
					TraceLogger.Log(1,
					                  String.Format("cr_lic_user.cs::GetPersistentLogOn -- EXCEPTION: Error reading persistent login (err={0})",
					                                e.Message));
					ixPerson = 0;
				}
			}

			// If all the authentication cookies turned out to be invalid, let's clean them all out
			if (ixPerson == 0 && token != null)
			{
				// Expires the auth cookies at the current path and at each ancestor path. For /a/b
				// the loop clears /a/b, then /a, then /, and stops after /.
				String path = GetCookiePath(request);
				while (path != null)
				{
					ClearCookies(path, response, fSecure);
					// pop up to the parent dir, or set to null if there's no more path to pop
					int slashIdx = path.LastIndexOf('/');
					// The loop ends once / has been cleared, or when the path contains no slash.
					if (slashIdx == -1 || path == "/")
					{
						path = null;
					}
					else
					{
						path = path.Substring(0, slashIdx);
					}
					// Popping /a leaves an empty string, which becomes the root path /.
					if (path == "")
					{
						path = "/";
					}
				}
			}
			return ixPerson;
		}

		private static int GetPersistentLogOnDbRecord(Connection db, string sToken, int[] rgIxPlugin)
		{
			// A null or empty token returns 0 without touching the database.
			if (string.IsNullOrEmpty(sToken))
			{
				return 0;
			}

			RecordSet recordSet = null;
			int ixPerson;
			int ixPlugin;
			try
			{
				// If the joined query throws, the catch retries a query without the Person join.
				// The finally block then reads whichever result set was obtained.
				recordSet = db.Execute("SELECT c.ixPerson, c.ixPlugin, p.ixPersonNoLongerSpy FROM CookiePersist c " +
				                       "LEFT JOIN Person p ON p.ixPerson = c.ixPerson " +
				                       "WHERE c.token = '" + SafeToken(sToken) + "'");
			}
			catch
			{
				recordSet =
					db.Execute("SELECT c.ixPerson, c.ixPlugin FROM CookiePersist c WHERE c.token = '" + SafeToken(sToken) + "'");
			}
			finally
			{
				// A missing row or a null column is read as 0, so an unknown token yields ixPerson
				// 0 and ixPlugin 0.
				object ixPersonField = recordSet.EOF ? null : recordSet["ixPerson"].ValueOrNull;
				if (ixPersonField == null)
				{
					ixPersonField = 0;
				}
				ixPerson = Convert.ToInt32(ixPersonField);

				object ixPluginField = recordSet.EOF ? null : recordSet["ixPlugin"].ValueOrNull;
				if (ixPluginField == null)
				{
					ixPluginField = 0;
				}
				ixPlugin = Convert.ToInt32(ixPluginField);
				
				recordSet.Close();
			}

			// There are three outcomes: a plugin outside the list gives 0, an ixPerson of -1 gives
			// 0 as a missing entry, and any other value is returned unchanged, including 0 when no
			// row was found.
			if (!IsValidPlugin(ixPlugin, rgIxPlugin))
			{
				ixPerson = 0;
				TraceLogger.Log(10,
				                  String.Format("cr_lic_user.cs::GetPersistentLogOnDbRecord -- Invalid plugin (ixPlugin={0})",
				                                ixPlugin));
			}
			else if (ixPerson != -1)
			{
				TraceLogger.Log(10,
				                  String.Format("cr_lic_user.cs::GetPersistentLogOnDbRecord -- Valid plugin (ixPerson={0})",
				                                ixPerson));
			}
			else
			{
				ixPerson = 0;
				TraceLogger.Log(5, "cr_lic_user.cs::GetPersistentLogOnDbRecord -- Missing plugin");
			}

			return ixPerson;
		}

		private static bool IsValidPlugin(int ixPlugin, int[] rgIxPlugin)
		{
			// Values below 1 mark a token with no plugin, and it is accepted whatever list is
			// passed. For example, ixPlugin 3 passes with {1, 3} and fails with {1, 2}.
			if (ixPlugin < 1)
			{
				return true;
			}
			foreach (int ix in rgIxPlugin)
			{
				if (ixPlugin == ix)
				{
					return true;
				}
			}
			return false;
		}

		private static bool SendPersistentLogOnCookies(Request request, Response response, String sToken,
		                                               String sMachineName, DateTime dtExpire, bool fSecure)
		{
			try
			{
				// The token and machine cookies get the same path and expiry. Any exception turns
				// into false for CreatePersistentLogon.
				SetCookieValue(request, response, Constants.csCookieNameToken, sToken, dtExpire, fSecure);
				SetCookieValue(request, response, Constants.csCookieNameMachine, sMachineName, dtExpire, fSecure);
				TraceLogger.Log(10, "cr_lic_user.cs::SendPersistentLogOnCookies -- success");
			}
			catch (Exception e)
			{
				TraceLogger.Log(1,
				                  String.Format("cr_lic_user.cs::SendPersistentLogOnCookies -- EXCEPTION: Unable to create persistent login cookies (err={0})",
				                                e.Message));
				return false;
			}
			return true;
		}

		private static bool CreatePersistentLogonDbRecord(Connection db, String sCookieSite, int ixPerson, String sToken,
		                                                  int ixPlugin)
		{
			string sCmd;
			// Single quotes in the site are doubled for the SQL literal, and a null site becomes
			// an empty string.
			string sSafeCookieSite = (sCookieSite ?? "").Replace("'", "''");
			
			// A nonzero plugin id adds the ixPlugin column. With 0 the column is left out of the
			// insert.
			if (ixPlugin != 0)
			{
				sCmd = String.Format("INSERT INTO CookiePersist " +
				              "(cookiesite, ixPerson, token, ixPlugin) " +
				              "VALUES ('{0}', {1}, '{2}', {3})",
				              sSafeCookieSite, ixPerson, sToken, ixPlugin);
			}
			else
			{
				sCmd = String.Format("INSERT INTO CookiePersist " +
				  "(cookiesite, ixPerson, token) " +
				  "VALUES ('{0}', {1}, '{2}')",
				  sSafeCookieSite, ixPerson, sToken);
			}
			
			try
			{
				// A failed insert is logged and reported as false, not thrown.
				db.ExecuteNonQuery(sCmd);
				TraceLogger.Log(10,
				                  String.Format("cr_lic_user.cs::CreatePersistentLogonDbRecord -- created (ixPerson={0})",
				                                ixPerson));
			}
			catch (Exception e)
			{
				TraceLogger.Log(1,
				                  String.Format("cr_lic_user.cs::CreatePersistentLogonDbRecord -- EXCEPTION: Failed insert, err='{0}'",
				                                e.Message));

				return false;
			}
			return true;
		}

		private static void ClearCookies(String sCookieSite, Response response, bool fSecure)
		{
			// An expiry one day in the past makes the browser drop each named cookie at the given
			// path.
			DateTime dtExpire = DateTime.Now.AddDays(-1);
			try
			{
				// All four names are expired here, although this class itself writes only the
				// token and machine cookies.
				String[] rgNames =
					new String[] { Constants.csCookieNameIxPerson, Constants.csCookieNameMachine, Constants.csCookieFirstName, 
						Constants.csCookieNameToken };
				foreach (String sName in rgNames)
				{
					SetCookieValue(response, sCookieSite, sName, "", dtExpire, fSecure);
				}
				TraceLogger.Log(10, "cr_lic_user.cs::ClearPersistentLogOnCookies -- success");
			}
			catch (Exception e)
			{
				// Errors are logged and swallowed, so logoff and the ancestor-path loop carry on.
				TraceLogger.Log(1,
				                  String.Format("cr_lic_user.cs::ClearPersistentLogOnCookies -- EXCEPTION: Unable to clear persistent login cookies (err={0})",
				                                e.Message));
			}
		}

		private static void DestroyPersistantToken(Connection db, string sToken)
		{
			try
			{
				// SafeToken turns a token with any non-alphanumeric character into an empty string
				// before it goes into the literal. A null token throws inside the try and is only
				// logged.
				db.Execute("DELETE FROM CookiePersist WHERE token = '" + SafeToken(sToken) + "'");

				TraceLogger.Log(10, String.Format("cr_lic_user.cs::ClearPersistentLogOnDbRecord -- success"));
			}
			catch (Exception e)
			{
				TraceLogger.Log(1,
				                  String.Format("cr_lic_user.cs::ClearPersistentLogOnDbRecord -- EXCEPTION: Error clearing persistent logon (err={0})",
				                                e.Message));
			}
		}

		private static void SetCookieValue(Request request, Response response, String name, String value, DateTime expires,
		                                   bool fSecure)
		{
			// Uses the path derived from the request, so cookies that are set and cookies that are
			// later cleared share one path.
			SetCookieValue(response, GetCookiePath(request), name, value, expires, fSecure);
		}

		private static void SetCookieValue(Response response, String sCookieSite, String name, String value,
		                                   DateTime expires, bool fSecure)
		{
			// The value is URL-encoded here and decoded in GetCookieValue, so the two round-trip.
			response.Cookies[name].Value = HttpUtility.UrlEncode(value);
			response.Cookies[name].Expires = expires;
			response.Cookies[name].HttpOnly = true;
			response.Cookies[name].Path = sCookieSite;
			response.Cookies[name].Secure = fSecure;
		}

		private static string GetCookieValue(Request request, String name)
		{
			// Returns null for a missing cookie or one with no value, so callers can tell absence
			// apart from a decoded empty value.
			if (request.Cookies[name] == null || request.Cookies[name].Value == null)
			{
				return null;
			}
			return HttpUtility.UrlDecode(request.Cookies[name].Value);
		}

		private static string GetCookiePath(Request request)
		{
			// Without a URL, the root path is used.
			if (request.Url == null)
			{
				return "/";
			}
			// String.Remove(n) keeps the first n characters, so this takes the prefix of the URL
			// path as long as the application path. For example, ApplicationPath /app with
			// /app/page.aspx gives /app. ApplicationPath / gives /, which the trailing-slash step
			// empties and the next step restores to /.
			string sPath = request.Url.AbsolutePath.Remove(request.ApplicationPath.Length);
			if (sPath.EndsWith("/"))
				sPath = sPath.Remove(sPath.Length - 1);
			if ("" == sPath)
				sPath = "/";
			return sPath;
		}

		private static String BuildUniquePersistentToken(int ixPerson)
		{
			// Format d32 pads the id to 32 digits, and these digits replace the tail of the unique
			// id, so the result keeps the unique id's length. For example, a 40-character unique
			// id and ixPerson 7 give the id's first 8 characters, then 31 zeros, then 7.
			String sToken = new StringUtil().UniqueId();
			String sPersonID = ixPerson.ToString("d32");
			if (sPersonID.Length >= sToken.Length)
			{
				return sPersonID.Substring(0, sToken.Length);
			}
			return sToken.Substring(0, sToken.Length - sPersonID.Length) + sPersonID;
		}

		private static bool IsPersonLicensed(Connection db, LicenseCounts info, int ixPerson)
		{
			bool fIsLicensed;
			bool fSparePerson;
			bool fSpy;
			bool fPluginIndependent;

			// The checks run in order: unreadable Person row, spy flag, plugin-independent flag,
			// then capacity. The first one that fails returns false.
			fIsLicensed = GetPersonLicRight(db, ixPerson, out fSparePerson, out fSpy, out fPluginIndependent);
			if (!fIsLicensed)
			{
				TraceLogger.Log(1, "cr_lic_user.cs::IsPersonLicensed -- invalid person passed for login");
				return false;
			}
			if (fSpy)
			{
				TraceLogger.Log(1, "cr_lic_user.cs::IsPersonLicensed -- spy tried to log in");
				return false;
			}
			if (fPluginIndependent)
			{
				TraceLogger.Log(1, "cr_lic_user.cs::IsPersonLicensed -- plugin-independent user tried to log in");
				return false;
			}

			// A spare person is let in even when HasAnyCapacity returns false.
			if (!LicenseChecker.HasAnyCapacity(info) && !fSparePerson)
			{
				TraceLogger.Log(1,
				                  "cr_lic_user.cs::IsPersonLicensed -- non-licensed person won't be able to start via the web");
				return false;
			}
			return true;
		}

		private static bool GetPersonLicRight(Connection db, int ixPerson, out bool fSparePerson, out bool fSpy,
		                                      out bool fPluginIndependent)
		{
			// These defaults survive only a failed read, which returns false before
			// IsPersonLicensed looks at them.
			fSparePerson = false;
			fSpy = true;
			fPluginIndependent = false;

			RecordSet rs = null;
			try
			{
				rs = db.Execute(String.Format("SELECT ixPersonNoLongerSpy, fSparePerson, fPluginIndependent " +
				                          "FROM Person WHERE ixPerson = {0}", ixPerson));
				fSparePerson = rs["fSparePerson"].IsNull ? false : 1 == Convert.ToInt32(rs["fSparePerson"].Value); 
				// fSpy is true only when ixPersonNoLongerSpy holds 1; a null column gives false.
				fSpy = rs["ixPersonNoLongerSpy"].IsNull ? false : 1 == Convert.ToInt32(rs["ixPersonNoLongerSpy"].Value);
				// Read in its own try, so a failure on this column leaves fPluginIndependent false
				// and the method still returns true.
				try
				{
					fPluginIndependent = IsTrue(rs["fPluginIndependent"]);
				}
				catch (Exception ex)
				{
					TraceLogger.Log(5,
					                  String.Format("cr_lic_user.cs::GetPersonLicRight -- Unable to read fPluginIndependent for (ixPerson={0}), err='{1}'",
					                                ixPerson, ex.Message));
				}
			}
			catch (Exception e)
			{
				// The record set is closed through Close on both the failure path and the success
				// path.
				Close(rs);
				TraceLogger.Log(1,
				                  String.Format("cr_lic_user.cs::GetPersonLicRight -- EXCEPTION: Exception thrown while checking (ixPerson={0}), err='{1}'",
				                                ixPerson, e.Message));
				return false;
			}
			Close(rs);

			int ll = 10;
			TraceLogger.Log(ll, String.Format(
				"cr_lic_user.cs::GetPersonLicRight -- DB record for for (ixPerson={0}), fSpy={1}, fSparePerson={2}, fPluginIndependent={3}",
				ixPerson, fSpy, fSparePerson, fPluginIndependent));
			return true;
		}

		private static bool IsTrue(Field field)
		{
			// Only a non-null value that converts to 1 counts as true; 0, 2 and null give false.
			return !field.IsNull && 1 == Convert.ToInt32(field.Value);
		}

		private static string SafeToken(string sToken)
		{
			// Only ASCII letters and digits are accepted. Any other character turns the whole
			// result into an empty string, and an empty input also comes back empty.
			foreach (char c in sToken) {
				if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))) {
					TraceLogger.Log(5, "cr_lic_user.cs::SafeToken -- Attempted SQL Injection with persistent login token!");
					return "";
				}
			}
			return sToken;
		}

		private static String GetPersistentToken(Request request)
		{
			try {
				// Null means there is no token cookie. An empty string means SafeToken rejected
				// the value or reading the cookie threw.
				String sToken = GetCookieValue(request, Constants.csCookieNameToken);

				if (sToken == null)
				{
					return null;
				}

				return SafeToken(sToken);
			} catch (Exception) {
				return "";
			}
		}

		private static string GetMachineName(Connection db)
		{
			string strIpAddress = null;
			try
			{
				// The database's PROGRAM_NAME() result serves as the machine value. If the query
				// fails or the result is empty, GetLicenseMachineName supplies a generated id
				// instead.
				strIpAddress = Convert.ToString(db.ExecuteScalar("select PROGRAM_NAME()", null));
			}
			catch
			{
				strIpAddress = null;
			}
			if (string.IsNullOrEmpty(strIpAddress))
			{
				strIpAddress = GetLicenseMachineName(db);
			}

			return strIpAddress;
		}

		private static string GetLicenseMachineName(Connection db)
		{
			// A fresh UniqueId is generated on each call and stored as the spid of a new License
			// row. It is returned even if the delete or the insert fails.
			string strIpAddress = new StringUtil().UniqueId();
			try
			{
				TraceLogger.Log(10, String.Format("cr_lic_user.cs::GetLicenseMachineName -> DB Provider = {0}", db.Provider));

				// On SQL Server, only rows tied to the current PROGRAM_NAME() through sysprocesses
				// are deleted. Any other provider empties the whole License table.
				if (db.IsMSSQL)
				{
					TraceLogger.Log(10, "cr_lic_user.cs::GetLicenseMachineName -> SQL Server, deleting with main 'select PROGRAM_NAME()'");

					db.ExecuteNonQuery(
						"DELETE FROM [License] " +
						"WHERE PROGRAM_NAME() = " +
						"( " +
						"	Select PROGRAM_NAME() From [License]" +
						"	INNER JOIN [master].[dbo].[sysprocesses]" +
						"	ON PROGRAM_NAME() = [master].[dbo].[sysprocesses].[program_name]" +
						"	AND [License].spid = [master].[dbo].[sysprocesses].[spid]" +
						")");
				}
				else
				{
					TraceLogger.Log(10, "cr_lic_user.cs::GetLicenseMachineName -> JET, deleting with local var");

					db.ExecuteNonQuery("DELETE FROM [License]");
				}
			}
			catch (Exception e)
			{
				TraceLogger.Log(1,
				                  String.Format("cr_lic_user.cs::GetLicenseMachineName -- EXCEPTION: Failed to wipe the license table clean (spid data currently untrustworthy): err='{0}'",
				                                e.Message));
			}

			try
			{
				db.ExecuteNonQuery(
					String.Format("INSERT INTO [License] (spid) Values ('{0}')", strIpAddress));
			}
			catch (Exception e)
			{
				TraceLogger.Log(1,
				                  String.Format("cr_lic_user.cs::GetLicenseMachineName -- EXCEPTION: failed to insert spid, err='{0}'",
				                                e.Message));
			}
			return strIpAddress;
		}

		/// <summary>
		/// Close errors are swallowed, so cleanup cannot replace the result the caller is about to
		/// return.
		/// </summary>
		private static void Close(RecordSet recordset)
		{
			if (recordset != null)
			{
				try
				{
					recordset.Close();
				}
				catch
				{
				}
			}
		}
	}
}

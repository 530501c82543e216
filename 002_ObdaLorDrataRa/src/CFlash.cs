using System;
using Wasabi.Runtime;

/// <summary>
/// Flash messages, stored in the session.
/// </summary>
namespace ObdaLor.DrataRa {
	using DateTime = System.DateTime;
internal class CFlash
{
	public CFlash(CDbSession session) {
		this.session = session;
		dt = Wasabi.Runtime.Dates.UTCNow();
	}
	
	/// <summary>
	/// Reads give null once the flash is more than a minute old; every write saves all entries to
	/// the session and restarts the minute.
	/// </summary>
	public string this[string sKey] {
		get { return IsActive() ? dictData[sKey] : null; }
		set { dictData[sKey] = value; Save(); }
	}

	private void Load()
	{
		string sData = null;
		string[] rgsData = null;
		string[] rgsPair = null;

		sData = Conversion.CStr(session["__flash__"]);
		if (!("" == sData))
		{
			rgsData = Strings.Split(sData, "&");
			fActive = true;
			// The first part is the save time; it has no '=' and is skipped by the pair loop
			// below.
			dt = DateTime.Parse(rgsData[0]).ToUniversalTime();
			foreach (string sPair in rgsData)
			{
				rgsPair = Strings.Split(sPair, "=");
				if (2 == rgsPair.Length)
				{
					dictData[Url.UrlDecode(rgsPair[0])] = Url.UrlDecode(rgsPair[1]);
				}
			}
		}

		return;
	}

	private void Save()
	{
		string sData = null;
		
		// Saving makes the flash active again and restarts its one-minute window.
		fActive = true;
		dt = Wasabi.Runtime.Dates.UTCNow();

		sData = string.Join("&",
			ObdaLor.Core.Arrays.MapString(dictData.Keys(), new Wasabi.Runtime.Functional.Function<string, string>(sKey => string.Format("{0}={1}", Url.UrlEncode(sKey), Url.UrlEncode(dictData[sKey])))));

		// Note not using timezone.
		session["__flash__"] = string.Format("{0}&{1}", dt.ToString("u"), sData); 
		
		return;
	}

	/// <summary>
	/// Whether a flash is active at this time.
	/// </summary>
	/// <returns>
	/// A flash is considered active if it was set in the last minute, even if the session
	/// hasn't since then.
	/// </returns>
	private bool IsActive()
	{
		// A flash saved exactly one minute ago already counts as inactive.
		var dtLongestActive = Wasabi.Runtime.Dates.UTCNow().AddMinutes(-1);
		return fActive && (dtLongestActive < dt);		
	}

	/// <summary>
	/// Invalidate the flash.  
	/// </summary>
	/// <remarks>
	/// Normally flashes aren't persistent -- they disappear after they're set, as normally
	/// only used for one-page announcements.  But calling Invalidate is a "really"
	/// command that really removes them from the session, for if they happen to be sticking
	/// around too long.
	/// </remarks>
	public void Invalidate()
	{
		fActive = false;
		session["__flash__"] = null;
		return;
	}

	private DateTime dt; // time of last save or clear
	private bool fActive; // is it active at the time of save
	private CDbSession session;
	private Wasabi.Runtime.WasabiDictionary<string> dictData = new Wasabi.Runtime.WasabiDictionary<string>();

	internal static CFlash Instance()
	{
		CFlash flash = default(CFlash);
		CFlash retval = default(CFlash);
		// Loading a stale flash clears it from the session right away, so it is not shown on a
		// later request.
		flash = new CFlash(__Global.__Current.DbSession());
		flash.Load();
		if (!flash.IsActive()) {
			flash.Invalidate();
		}
		retval = flash;
		return retval;
	} // Instance


} // CFlash
}

namespace ObdaLor.DrataRa {
using Wasabi.Runtime;
using Functional = Wasabi.Runtime.Functional;
using ObdaLor.DrataRa.Database;

/* 
 * A small utility class that manages table-based locking.  Table-based locking uses
 * rows of a table to lock access to code, whereas database-enforced
 * transaction locking has the advantage of timeslicing (to avoid blocking)
 * and timeouts (which can wake a blocked query up if it's taking too long).
 * In PostgreSQL7, a lock manager was available to support table-based
 * locking, but in PostgreSQL6 there was no such thing, so we decided
 * to develop a generic locking utility class.  This is NOT intended
 * to handle multiprocessor locking, froma  speed or deadlock standpoint,
 * and is NOT intended for use in situations where the lock 
 * would be held ONLY when an actual transaction is active.
 * 
 * Usage: 
 * call GetLock to activate a lock.
 * call TestLock to see if someone else has a lock.
 * call ReleaseLock
 * 
 * see code for parameter descriptions, 
 * Locks are stored as one to a row in the FBLock table.
 * They may expire after a number of seconds.  In this way, orphaned locks will
 * fall off after a time.  This amount of time is set in the call to GetLock
 * and can be adjusted according to the situation.
 */
internal class CLock
{
	/// <summary>
	/// Private constructor. The class uses all static methods, so there's no need for instantiation.
	/// </summary>
	private CLock()
	{
	}
	
	/// <summary>
	/// Returns a unique token (key) for a 
	/// lock, or blank ("") if a lock could not be obtained.
	/// </summary>
	/// <param name="sLock"></param>
	/// <param name="cSecondsValid"></param>
	/// <param name="fBrokeLock"></param>
	/// <returns></returns>
	public static string GetLock(string sLock, int cSecondsValid, ref bool fBrokeLock)
	{
		return GetLock(sLock, cSecondsValid, ref fBrokeLock, null);
	}
	
	
	/// <summary>
	/// Specify whether to take the lock by force or not.
	/// Call this version with TRUE to ALWAYS take the lock, even if the lock has not yet timed out!
	/// </summary>
	/// <param name="sLock"></param>
	/// <param name="cSecondsValid"></param>
	/// <param name="fBrokeLock"></param>
	/// <param name="fForceTake"></param>
	/// <returns></returns>
	public static string GetLock(string sLock, int cSecondsValid, ref bool fBrokeLock, bool? fForceTake = null)
	{
		string sKey;
		CCmd cmdEstablishLock;
		CCmd cmdCheck;
		CCmd cmdCheckBrokeLock;
		string RetVal = null;

		if(fForceTake == null) fForceTake = false;
		
		// the locking logic
		RetVal = "";
		fBrokeLock = false;
		
		// ensure we have a field
		EnsureOneRow(sLock);
		
	    // generate a unique key
	    sKey = __Global.__Current.GetUniqueID(30);
	    
	    // execute the lock
	    cmdEstablishLock = __Global.__Current.GetCmd(
			// note that fForceTake overrides the dtExpires check!
			" UPDATE FBLock SET dtExpires = ?, fBrokeLock = " + __Global.__Current.GetSqlIIF("sKey = ''", "0", "1") +
                            ", sKey = ? WHERE sLock = ? " +
                            (fForceTake.Value ? "" : " AND (sKey = '' OR sKey IS NULL OR dtExpires < ? OR dtExpires IS NULL)") + " ", 
			"DSS" + __Global.__Current.sIif(fForceTake.Value, "", "D"));
	    // Expiry is now plus cSecondsValid in UTC; for example 30 gives a lock that lapses 30
	    // seconds after this call.
	    cmdEstablishLock.SetParam(1, Dates.DateAdd("s", cSecondsValid, Dates.UTCNow()));
	    cmdEstablishLock.SetParam(2, sKey);
	    cmdEstablishLock.SetParam(3, sLock);
	    if(!fForceTake.Value)
	        cmdEstablishLock.SetParam(4, Dates.UTCNow());
	    cmdEstablishLock.ExecuteNonQuery();

	    // check for the lock
	    cmdCheck = __Global.__Current.GetCmd("SELECT Count(*) FROM FBLock WHERE sLock = ? AND sKey = ?", "SS");
	    cmdCheck.SetParam(1, sLock);
	    cmdCheck.SetParam(2, sKey);
	    if(cmdCheck.ExecuteScalarInt32(0) > 0)
	    {
	        // we have the lock, they key is the one in the string
	        RetVal = sKey;
	        // check for a broken lock
	        cmdCheckBrokeLock = __Global.__Current.GetCmd("SELECT Count(*) FROM FBLock WHERE sLock = ? AND sKey = ? AND fBrokeLock = 1", "SS");
	        cmdCheckBrokeLock.SetParam(1, sLock);
	        cmdCheckBrokeLock.SetParam(2, sKey);
	        if(cmdCheckBrokeLock.ExecuteScalarInt32(0) > 0)
	            fBrokeLock = true;
        } // else the lock is stil held by someone else, we already returned empty string for the key
        
		return RetVal;
	}
	
	
	/// <summary>
	/// Gets a lock, sleeps for .2 seconds, and tries again.
	/// </summary>
	/// <param name="sLock"></param>
	/// <param name="cSecondsValid"></param>
	/// <param name="fBrokeLock"></param>
	/// <param name="cSecondsSpin"></param>
	/// <returns></returns>
	public static string GetLockOrSpin(string sLock, int cSecondsValid, ref bool fBrokeLock, int cSecondsSpin)
	{
		string RetVal = null;
		
		string sKey;
		int cMillisecondsSpin;
		
		// initialize the variables
		sKey = "";
		cMillisecondsSpin = 0;
		
		// keep spinning until we get a lock for s seconds
		while(Strings.Len(sKey) == 0 && cMillisecondsSpin < cSecondsSpin * 1000)
		{
			// try to get the lock
			sKey = CLock.GetLock(sLock, cSecondsValid, ref fBrokeLock, null);
		
			// if lock is empty, sleep for a bit
			if(Strings.Len(sKey) == 0)
			{
                System.Threading.Thread.Sleep(200);
                cMillisecondsSpin = cMillisecondsSpin + 200;
			} // else we have the lock, and we're done
		} // loop till we get a key or cSecondsSpin seconds pass
		
		RetVal = sKey;
		
		return RetVal;
	}


	/// <summary>
	/// Tries to get a lock, but after a certain number of seconds, calls a function (probably fxBreakLockWarning)
	/// and then ALWAYS succeeds.
	/// </summary>
	/// <param name="sLock"></param>
	/// <param name="cSecondsValid"></param>
	/// <param name="fxOnBreak"></param>
	/// <returns></returns>
	public static string GetLockFxOnBreak(string sLock, int cSecondsValid, Functional.Sub fxOnBreak)
	{
		return GetLockFxOnBreak(sLock, cSecondsValid, fxOnBreak, null);
	}

	
	/// <summary>
	/// Tries to get a lock, but after a certain number of seconds, calls a function (probably fxBreakLockWarning)
	/// and then ALWAYS succeeds.
	/// </summary>
	/// <param name="sLock"></param>
	/// <param name="cSecondsValid"></param>
	/// <param name="fxOnBreak"></param>
	/// <param name="fForceTake"></param>
	/// <returns></returns>
	public static string GetLockFxOnBreak(string sLock, int cSecondsValid, Functional.Sub fxOnBreak, bool? fForceTake = null)
	{
		bool fBrokeLock;
		string RetVal = null;
		
		if(fForceTake == null) fForceTake = false;
		
		fBrokeLock = false;
		// fxOnBreak runs only when an existing key was overwritten; without force, a live lock
		// still yields an empty key.
		RetVal = CLock.GetLock(sLock, cSecondsValid, ref fBrokeLock, fForceTake);
		if(fBrokeLock)
			fxOnBreak();
		
		return RetVal;
	}
	
	
	/// <summary>
	/// ReleaseLock
	/// </summary>
	/// <param name="sLock"></param>
	/// <param name="sKey"></param>
	public static void ReleaseLock(string sLock, string sKey)
	{
		CCmd cmdReleaseLock;
		
		// change the key to expire the lock identified
		cmdReleaseLock = __Global.__Current.GetCmd(
		    "UPDATE FBLock SET sKey = '', dtExpires = NULL, fBrokeLock = 0 WHERE sLock = ? AND sKey = ?", 
		    "SS");
		cmdReleaseLock.SetParam(1, sLock);
		cmdReleaseLock.SetParam(2, sKey);
		cmdReleaseLock.ExecuteNonQuery();
	}
	
	
	/// <summary>
	/// Ensure that there's one "row" in the table
	/// </summary>
	/// <param name="sLock"></param>
	private static void EnsureOneRow(string sLock)
	{
		CCmd cmdCheckRowCount;
		int cRows;
		CCmd cmdInsertNewBlank;
		
	    // ensure there's one row
	    cmdCheckRowCount = __Global.__Current.GetCmd("SELECT Count(*) FROM FBLock WHERE sLock = ?", "S");
	    cmdCheckRowCount.SetParam(1, sLock);
	    cRows = cmdCheckRowCount.ExecuteScalarInt32(0);
	    // if no rows, insert one
	    if(cRows != 1)
	        if(cRows == 0)
	        {
	            // insert empty row
	            cmdInsertNewBlank = __Global.__Current.GetCmd("INSERT INTO FBLock (sLock, sKey) VALUES (?, '')", "S");
	            cmdInsertNewBlank.SetParam(1, sLock);
	            cmdInsertNewBlank.ExecuteNonQuery();
	        }
	}
	
	public static void QueryWhereExpired(CWhereQuery query)
	{
        // This matches the free or expired condition used in GetLock, with expiry compared against
        // the current UTC time.
        query.AddWhere("sKey = '' OR sKey IS NULL OR dtExpires < @dtNow OR dtExpires IS NULL");
		query.SetParamDate("dtNow", Dates.UTCNow());
	}
}
} // namespace

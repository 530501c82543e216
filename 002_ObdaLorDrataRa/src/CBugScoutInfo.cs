/*
 * Loads and saves the BugScout row of one bug from the Scout table. Load fetches the message,
 * description and stop-reporting flag by bug number. It sets fAvailable to say whether a row was
 * found and remembers the bug number. Commit then writes the message and flag back to that same
 * row, so a successful Load has to come before Commit.
 */
using System.Web;
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

//=================================================================================
// Module: bugscout
// Use: Additional presentation information on the bug (like error messages and descriptions that got sent from BugScout).
namespace ObdaLor.DrataRa
{
class CBugScoutInfo
{
    public string sMessage;
    public string sDescription;
    public bool fStopReporting;
    /// <summary>
    /// Only true after a Load that found a row; when false, the other fields keep whatever values
    /// they held before.
    /// </summary>
    public bool fAvailable;

    //*-----------------------------------------------------------------------------
    private int m_ixBug;

    //*-----------------------------------------------------------------------------
    public CBugScoutInfo()
    {
        return;
    }

    //*-----------------------------------------------------------------------------
    public void Load(int ixBug) // throws
    {
        Wasabi.Runtime.Error exc;
        Wasabi.Runtime.ADO.RecordSet rsBugEventInfo;
        CCmd cmd;

        exc = new Wasabi.Runtime.Error();
        rsBugEventInfo = null;

        cmd = __Global.__Current.GetCmd("" +
"SELECT Description AS sDescription, " +
"       fStopReporting, " + "\r\n" +
"\t\t   sMessage " + "\r\n" +
"FROM Scout " + "\r\n" +
"WHERE ixBug = ?" + "\r\n" +
" " + "\r\n"
            , "I");
        cmd.SetParam(1, ixBug);

        // Exceptions from Execute are caught, recorded and then cleared, so a failed query does
        // not throw; it leaves the recordset null and the bug marked unavailable.
        exc.Resume = true;
        try
        {
            rsBugEventInfo = cmd.Execute(null);
        }
        catch (System.Exception __exception__0)
        {
            exc.LoadFromException(__exception__0);
        }
        exc.Resume = false;
        exc.Clear();

        if (rsBugEventInfo == null)
        {
            fAvailable = false;
        }
        else
        {
            if (rsBugEventInfo.EOF)
            {
                fAvailable = false;
                __Global.__Current.CloseRS(ref rsBugEventInfo);
            }
            else
            {
                sMessage = __Global.__Current.NullToBlank(rsBugEventInfo["sMessage"]);
                sDescription = __Global.__Current.NullToBlank(rsBugEventInfo["sDescription"]);
                // Only a stored 1 counts as true; a stored 2, for example, gives false.
                fStopReporting = (__Global.__Current.NullToZero(rsBugEventInfo["fStopReporting"]) == 1);
                m_ixBug = ixBug;
                fAvailable = true;
                __Global.__Current.CloseRS(ref rsBugEventInfo);
            }
        }
    }

    //*-----------------------------------------------------------------------------
    public void Commit() // throws
    {
        CCmd cmd;

        cmd = __Global.__Current.GetCmd("" +
" UPDATE Scout " + "\r\n" +
" SET sMessage=?, " + "\r\n" +
"     fStopReporting=? " + "\r\n" +
" WHERE ixBug=? " + "\r\n"
            , "SII");
        // sDescription is not written back; only the message and the flag change.
        cmd.SetParam(1, sMessage);
        cmd.SetParam(2, __Global.__Current.IntFromBool(fStopReporting));
        cmd.SetParam(3, m_ixBug);
        cmd.ExecuteNonQuery(null);
    }
}
}

/*
 * Records and rate-limits discussion emails through the DiscussEmail table. Record inserts one row
 * per email sent. TooManyEmails counts the last day's rows that match a unique ID or a remote IP.
 * AlreadySent checks whether a unique email key has any row at all. Record and TooManyEmails do
 * nothing when IsAnyUser is true, so the count and the limit apply only in the other case.
 */
using System.Data.SqlClient;
using System.Web;
using Wasabi;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal class CDiscussEmail
	{		
		public CDiscussEmail()
		{

		}	


		public void Record(int ixDiscussTopic, string sUniqueID, string sUniqueEmail, string sFullName, string sEmail, string sRemoteAddr)
		{
			RecordSet rs = null;

			if (__Global.__Current.IsAnyUser()) 
				return;
			
			rs = __Global.__Current.GetRS();
			
			// The 0 = 1 filter opens an empty updatable keyset, which gives a cursor with the
			// table's columns for AddNew without reading any rows.
			rs.Open("SELECT * FROM DiscussEmail where 0 = 1", __Global.__Current.dbGlobal, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic);
			rs.AddNew();
			rs.Fields["dt"].Value = Dates.UTCNow();
			rs.Fields["sRemoteIP"].Value = sRemoteAddr;
			rs.Fields["ixDiscussTopic"].Value = ixDiscussTopic;
			rs.Fields["sUniqueID"].Value = sUniqueID;
			rs.Fields["sUniqueEmail"].Value = sUniqueEmail;
			// Name and email are cut to 128 characters before they are stored.
			rs.Fields["sFullName"].Value = Strings.Left(sFullName, 128);
			rs.Fields["sEmail"].Value = Strings.Left(sEmail, 128);

			__Global.__Current.UpdateRS(rs);
			__Global.__Current.CloseRS(ref rs);
		}

		public bool TooManyEmails(string sUniqueID, string sRemoteAddr)
		{
			CCmd scmd = null;
			int cCount = 0;
			bool result = false;

			result = false;
			
			if (__Global.__Current.IsAnyUser()) 
				return result;
			
			scmd = __Global.__Current.GetCmd(
				"SELECT COUNT(*) " +
				"  FROM DiscussEmail " +
				" WHERE dt > ? " +
				"   AND (sUniqueID = ? " +
				"    OR sRemoteIP = ?)",
				"DSS");
			
			scmd.SetParam(1, Dates.DateAdd("d", -1, Dates.UTCNow()));
			scmd.SetParam(2, sUniqueID);
			scmd.SetParam(3, sRemoteAddr);

			cCount = scmd.ExecuteScalarInt32(0);

			// A row counts if it matches either the ID or the IP. With five such rows in the last
			// 24 hours the result is false; with six it is true.
			result = (cCount >= 6);

			return result;
		}

		public bool AlreadySent(string sUniqueEmail)
		{
			CCmd scmd = null;
			int cCount = 0;
			bool result = false;

			scmd = __Global.__Current.GetCmd(
				"SELECT COUNT(*) " +
				"  FROM DiscussEmail " +
				" WHERE sUniqueEmail = ? ",
				"S");
			scmd.SetParam(1, sUniqueEmail);

			// Any row with this key, however old, makes the result true.
			cCount = Conversion.CLng(scmd.ExecuteScalarDef(0));

			result = (cCount > 0);

			return result;
		}





	}
}

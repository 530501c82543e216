/*
 * Reads the Notification table as a whole: Count returns its unfiltered row count, and GetList
 * returns an open recordset of every ixNotification that the caller must close.
 */
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa;


namespace ObdaLor.DrataRa
{
	internal class CNotificationList
	{
		internal CNotificationList()
		{
		}

		public int Count()
		{
			CCmd cmd = null;
			int Count1Ret = 0;
			cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Notification ", "");
			Count1Ret = Conversion.CLng(cmd.ExecuteScalarInt32(0));
			return Count1Ret;
		}

		public RecordSet GetList()
		{
			CCmd cmd = null;
			RecordSet GetListRet = null;
			cmd = __Global.__Current.GetCmd("SELECT ixNotification FROM Notification", "");
			GetListRet = cmd.Execute();
			return GetListRet;
		}
	}
}

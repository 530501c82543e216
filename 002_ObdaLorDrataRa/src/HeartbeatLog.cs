using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		/// <summary>
		/// Writes each notification waiting for the administrators to the heartbeat log, one line
		/// each after sLabel, so the log of a maintenance run shows what was still open.
		/// </summary>
		internal void LogAdminNotifications(string sLabel)
		{
			RecordSet rs = GetCmd("SELECT sShortDesc FROM Notification ORDER BY ixNotification").Execute();
			while (!rs.EOF)
			{
				Logger().LogIt(sLabel + ": " + NullToBlank(rs["sShortDesc"]));
				rs.MoveNext();
			}
			CloseRS(ref rs);
		}
	}
}

/*
 * Select query over notifications that lets rows through only for an administrator. List loads
 * each row into a CNotification and returns its proxy.
 */
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa.Database.Entity
{
	/// <summary>
	/// Lists the notices to the administrator; a user who is not an administrator gets none.
	/// </summary>
	[CodeGenerator("queryclass", "Notification")]
	public class CNotificationQuery : CSelectQuery
	{
		internal CNotificationQuery() : base("Notification")
		{
			new ObdaLor.DrataRa.CNotification().FillQuery(this);
			UsesUnsafeDrataRaTable = false;
		}

		internal override string BuildWhereClause()
		{
			string sWhere = base.BuildWhereClause();
			// The admin test is always appended, without brackets, as a constant. With no other
			// condition a non-administrator gets " WHERE 1 = 0". With " WHERE ( a )" an
			// administrator gets " WHERE ( a ) AND 1 = 1".
			string sExtra = __Global.__Current.IsAdmin() ? "1 = 1" : "1 = 0";
			return (sWhere.Length == 0 ? " WHERE " : sWhere + " AND ") + sExtra;
		}

		public ObdaLor.DrataRa.Plugins.Entity.CNotification[] List()
		{
			RecordSet rs = InternalGetCommand().Execute();
			ArrayList list = new ArrayList();
			ObdaLor.DrataRa.CNotification notification;
			while (!rs.EOF)
			{
				notification = new ObdaLor.DrataRa.CNotification();
				notification.LoadFromRS(rs);
				list.Add(ObdaLor.DrataRa.CNotification.WrapWithProxy(notification));
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);
			return (ObdaLor.DrataRa.Plugins.Entity.CNotification[])list.ToArray(typeof(ObdaLor.DrataRa.Plugins.Entity.CNotification));
		}
	}
}

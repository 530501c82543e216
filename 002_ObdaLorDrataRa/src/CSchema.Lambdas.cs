using System.Collections;
using Wasabi.Runtime;
using RecordSet = Wasabi.Runtime.ADO.RecordSet;

namespace ObdaLor.DrataRa
{
	internal partial class CSchema
	{
		/// <summary>
		/// Upgrade 651 on MySQL, which cannot delete from a table it reads in a subquery: keeps
		/// the first view row (lowest key) of each person and item of the view table of sTable
		/// (BugView, WikiPageView, DiscussTopicView; the item column sItem) and deletes the rest.
		/// </summary>
		internal class Lambda_FinalUpdates_220
		{
			private CSchema __this;
			private CCmd cmd5;
			private RecordSet rs3;

			internal Wasabi.Runtime.Functional.Sub<string, string> __Create(CSchema __this, CCmd cmd5, RecordSet rs3)
			{
				this.__this = __this;
				this.cmd5 = cmd5;
				this.rs3 = rs3;
				return new Wasabi.Runtime.Functional.Sub<string, string>(__Run);
			}

			private void __Run(string sTable, string sItem)
			{
				string sView = sTable + "View";
				string sKey = "ix" + sView;
				ArrayList list = new ArrayList();
				cmd5 = __Global.__Current.GetCmd("SELECT MIN(" + sKey + ") AS ixKeep, ixPerson, " + sItem + " AS ixItem FROM " + sView + " GROUP BY ixPerson, " + sItem + " HAVING COUNT(*) > 1");
				try
				{
					for (rs3 = cmd5.Execute(); !rs3.EOF; rs3.MoveNext())
					{
						list.Add(new int[] { __Global.__Current.NullToZero(rs3["ixKeep"]), __Global.__Current.NullToZero(rs3["ixPerson"]), __Global.__Current.NullToZero(rs3["ixItem"]) });
					}
				}
				finally
				{
					__Global.__Current.CloseRS(ref rs3);
				}
				foreach (int[] rg in list)
				{
					cmd5 = __Global.__Current.GetCmd("DELETE FROM " + sView + " WHERE ixPerson = ? AND " + sItem + " = ? AND " + sKey + " <> ?", "III");
					cmd5.SetParam(1, rg[1]);
					cmd5.SetParam(2, rg[2]);
					cmd5.SetParam(3, rg[0]);
					cmd5.ExecuteNonQuery();
				}
			}
		}
	}
}

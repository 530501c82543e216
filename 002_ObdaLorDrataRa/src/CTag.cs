using System;
using System.Collections;
using Wasabi.Runtime;
using RecordSet = Wasabi.Runtime.ADO.RecordSet;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// One tag (a row of Tag) and the tags of a case (TagAssociation rows with ixWikiPage -1).
	/// </summary>
	[CodeGenerator("activerecord", "Tag")]
	internal class CTag : CMarshalByRefObject
	{
		public int ixTag;
		public string sTag = "";

		static private __Global g { get { return __Global.__Current; } }

		internal CTag()
		{
		}

		internal bool Load(int ixTag)
		{
			RecordSet rs = null;
			CCmd cmd = g.GetCmd("SELECT ixTag, sTag FROM Tag WHERE ixTag = ?", "I");
			cmd.SetParam(1, ixTag);
			try
			{
				rs = cmd.Execute();
				if (rs.EOF)
				{
					return false;
				}
				this.ixTag = g.NullToZero(rs["ixTag"]);
				sTag = g.NullToBlank(rs["sTag"]);
				return true;
			}
			finally
			{
				g.CloseRS(ref rs);
			}
		}

		/// <summary>
		/// The id of tag sTag (any case), made when missing and fCreate asks; 0 when there is none.
		/// </summary>
		internal static int IxTag(string sTag, bool fCreate)
		{
			CCmd cmd = g.GetCmd("SELECT ixTag FROM Tag WHERE sTag = ?", "S");
			CInsertQuery insert;
			int ix;
			cmd.SetParam(1, sTag);
			ix = cmd.ExecuteScalarInt32(0);
			if (ix < 1 && fCreate)
			{
				insert = new CInsertQuery("Tag");
				insert.InsertString("sTag", sTag);
				ix = insert.Execute();
			}
			return ix;
		}

		/// <summary>
		/// The tags of case ixBug, in name order.
		/// </summary>
		internal static string[] ListForBug(int ixBug)
		{
			ArrayList list = new ArrayList();
			RecordSet rs = null;
			CCmd cmd = g.GetCmd("SELECT Tag.sTag FROM TagAssociation INNER JOIN Tag ON Tag.ixTag = TagAssociation.ixTag WHERE TagAssociation.ixBug = ? ORDER BY Tag.sTag", "I");
			if (ixBug < 1)
			{
				return new string[0];
			}
			cmd.SetParam(1, ixBug);
			try
			{
				rs = cmd.Execute();
				while (!rs.EOF)
				{
					list.Add(g.NullToBlank(rs["sTag"]));
					rs.MoveNext();
				}
			}
			finally
			{
				g.CloseRS(ref rs);
			}
			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>
		/// Tags case ixBug with sTag (making the tag when new), once.
		/// </summary>
		internal static void Attach(string sTag, int ixBug)
		{
			int ixTag = IxTag(sTag, true);
			CCmd cmd = g.GetCmd("SELECT COUNT(*) FROM TagAssociation WHERE ixTag = ? AND ixBug = ?", "II");
			cmd.SetParam(1, ixTag);
			cmd.SetParam(2, ixBug);
			if (cmd.ExecuteScalarInt32(0) > 0)
			{
				return;
			}
			cmd = g.GetCmd("INSERT INTO TagAssociation (ixTag, ixBug, ixWikiPage) VALUES (?, ?, -1)", "II");
			cmd.SetParam(1, ixTag);
			cmd.SetParam(2, ixBug);
			cmd.ExecuteNonQuery();
		}

		internal static void Detach(string sTag, int ixBug)
		{
			CCmd cmd = g.GetCmd("DELETE FROM TagAssociation WHERE ixBug = ? AND ixTag = ?", "II");
			cmd.SetParam(1, ixBug);
			cmd.SetParam(2, IxTag(sTag, false));
			cmd.ExecuteNonQuery();
		}
	}
}

/*
 * Holds the discussion page layout, loaded from and saved to the single row read from
 * DiscussLayout. Load fills the five public fields and falls back to defaults when the table is
 * empty. Commit writes all five back and inserts a row if none exists, so any field not loaded or
 * set first is written as null or 0.
 */
using System.Data.SqlClient;
using System.Web;
using System.Security.Cryptography;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal class CDiscussLayout
	{
		public string sTopHTML;
		public string sBottomHTML;
		public string sStylesCSS;
		public int    cPixelsLeftSidebar;
		public int    cPixelsMain;

		public CDiscussLayout()
		{
		
		}

		public void Load()
		{
			CCmd scmd = null;
			string s = null;
			RecordSet rs = null;

			// The query template differs by database, LIMIT 1 for MySQL and TOP 1 otherwise, and
			// Swap1 puts the column list in place of %1.
			if ( __Global.__Current.g_fMySQL )
				s = "SELECT %1 FROM DiscussLayout LIMIT 1";
			else
				s = "SELECT TOP 1 %1 FROM DiscussLayout";


			scmd = __Global.__Current.GetCmd( __Global.__Current.Swap1(s, "sTopHTML"), "");
			sTopHTML = Conversion.CStr(scmd.ExecuteScalarDef(""));
			

			scmd = __Global.__Current.GetCmd( __Global.__Current.Swap1(s, "sBottomHTML"), "");
			// With no row, bottom HTML gets the built-in default, while top HTML and CSS become
			// empty.
			sBottomHTML = Conversion.CStr(scmd.ExecuteScalarDef(__Global.__Current.FB_DEFAULT_DISCUSS_BOTTOM_HTML));

			scmd = __Global.__Current.GetCmd(__Global.__Current.Swap1(s, "sStylesCSS"), "");
			sStylesCSS = Conversion.CStr(scmd.ExecuteScalarDef(""));

			scmd = __Global.__Current.GetCmd( __Global.__Current.Swap1(s, "cPixelsLeftSidebar, cPixelsMain"), "");
			rs = scmd.Execute();
			if ( rs.EOF )
			{
				// With no row, the sidebar gets 125 pixels and the main area 600.
				cPixelsLeftSidebar = 125;
				cPixelsMain = 600;
			}
			else
			{
				cPixelsLeftSidebar = Conversion.CLng(rs["cPixelsLeftSidebar"].Value);
				cPixelsMain = Conversion.CLng(rs["cPixelsMain"].Value);
			}
			__Global.__Current.CloseRS(ref rs);
		}


		public void Commit()
		{
			CCmd scmd = null;
			RecordSet rs = null;

			scmd = __Global.__Current.GetCmd(
				"SELECT ixDiscussLayout, " +
				"\t\t sTopHTML, " +
				"       sBottomHTML, " +
				"       sStylesCSS, " +
				"       cPixelsLeftSidebar, " +
				"       cPixelsMain " +
				"  FROM DiscussLayout",
				"");

			rs = scmd.ExecuteKeyset();
			// When rows exist, the first row returned is the one updated.
			if ( rs.EOF )
				rs.AddNew();

			rs["sTopHTML"].Value = sTopHTML;
			rs["sBottomHTML"].Value = sBottomHTML;
			rs["sStylesCSS"].Value = sStylesCSS;
			rs["cPixelsLeftSideBar"].Value = cPixelsLeftSidebar;
			rs["cPixelsMain"].Value = cPixelsMain;

			__Global.__Current.UpdateRS(rs);
			__Global.__Current.CloseRS(ref rs);
		}

	}
}

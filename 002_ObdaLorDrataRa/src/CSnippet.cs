/*
 * Creates, edits, validates, soft-deletes and loads text snippets kept in the Snippet table, each
 * owned by a person and either personal or global. CreateNewSnippet and ModifySnippet run
 * CheckSnippetProperties first, which fills ref error or warning strings, and then write the row.
 * Each successful write, including a delete, calls RefreshLastSnippetChange to stamp the change
 * time in the shared config. For non-admins the owner is always replaced by their own person ID,
 * and edits or deletes of another person's snippet are not applied.
 */
using Wasabi;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal class CSnippet
	{
		public int ixSnippet;
		public int ixPerson;
		public string sName;
		public bool fGlobal;
		public string s;
		public string sComment;

		/// <summary>
		/// A fresh instance uses -1 for both IDs and empty strings, and keeps them until Load or
		/// CreateNewSnippet sets them.
		/// </summary>
		internal CSnippet()
		{
			ixSnippet = -1;
			ixPerson = -1;
			sName = "";
			fGlobal = false;
			s = "";
			sComment = "";
		}

		/// <summary>
		/// Returns false and leaves the fields unchanged when no undeleted row has this ID. Null
		/// columns become empty strings or 0.
		/// </summary>
		internal bool Load(int ixSnippet)
		{
			CCmd scmd = null;
			RecordSet rs = null;
			bool fResult = false;

			fResult = false;

			if (!Information.IsNumeric(ixSnippet)) return fResult;
			scmd = __Global.__Current.GetCmd(
				"SELECT * " +
				"  FROM Snippet " +
				"  WHERE ixSnippet = ? " +
				"  AND fDeleted = 0 ",
				"I");
			scmd.SetParam(1, ixSnippet);

			rs = scmd.Execute();
			if (!rs.EOF)
			{
				sName = __Global.__Current.NullToBlank(rs.Fields["sName"]);
				fGlobal = __Global.__Current.NullToZero(rs.Fields["fGlobal"]) != 0;
				ixPerson = __Global.__Current.NullToZero(rs.Fields["ixPerson"]);
				s = __Global.__Current.NullToBlank(rs.Fields["s"]);
				sComment = __Global.__Current.NullToBlank(rs.Fields["sComment"]);
				fResult = true;
			}
			__Global.__Current.CloseRS(ref rs);

			return fResult;
		}

		public bool CreateNewSnippet(string sName, int ixPerson, bool fGlobal, string s, string sComment, 
			ref string errName, ref string errGlobal, ref string errText, ref string errComment, ref string warnName)
		{
			RecordSet rs = null;
			bool fResult = false;

			if (!__Global.__Current.IsAdmin())
				ixPerson = __Global.__Current.GetPersonID();

			fResult = false;
			// Passes -1 as the ID to exclude from the duplicate-name checks, since no row exists
			// yet.
			if (!CheckSnippetProperties(-1, sName, fGlobal, s, sComment, ref errName, ref errGlobal, ref errText, ref errComment, ref warnName)) 
				return fResult;

			rs = __Global.__Current.GetRS();
			// Filtering on ixSnippet = 0 opens an updatable keyset for AddNew without loading
			// existing rows.
			rs.Open("SELECT * FROM Snippet WHERE ixSnippet = 0", __Global.__Current.dbGlobal, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic);
			rs.AddNew();
			sName = Strings.Left(sName, __Global.__Current.GetFieldSize(rs, "sName"));
			rs.Fields["sName"].Value = sName;
			rs.Fields["fGlobal"].Value = __Global.__Current.IntFromBool(fGlobal);
			rs.Fields["ixPerson"].Value = ixPerson;
			rs.Fields["s"].Value = s;
			rs.Fields["sComment"].Value = sComment;
			rs.Fields["fDeleted"].Value = 0;
			__Global.__Current.UpdateRS(rs);
			// After the insert, the generated ID is read back into this instance's ixSnippet.
			ixSnippet = __Global.__Current.GetJustInsertedIx(rs, "ixSnippet");
			__Global.__Current.CloseRS(ref rs);

			RefreshLastSnippetChange();

			fResult = true;
			return fResult;
		}

		public bool ModifySnippet(int ixSnippet, string sName, int ixPerson, bool fGlobal, string s, string sComment, 
			ref string errName, ref string errGlobal, ref string errText, ref string errComment, ref string warnName)
		{
			CCmd scmd = null;
			RecordSet rs = null;
			bool fResult = false;

			fResult = false;
			
			if (!__Global.__Current.IsAdmin())
				ixPerson = __Global.__Current.GetPersonID();

			if (!CheckSnippetProperties(ixSnippet, sName, fGlobal, s, sComment, ref errName, ref errGlobal, ref errText, ref errComment, ref warnName)) 
				return fResult;
			scmd = __Global.__Current.GetCmd(
				"SELECT * " +
				"  FROM Snippet " +
				"  WHERE ixSnippet = ?", 
				"I");
			scmd.SetParam(1, ixSnippet);
			rs = scmd.ExecuteKeyset();

			// There are three outcomes. No row gives false. A row owned by someone else, when the
			// caller is not an admin, is left untouched and gives false. Otherwise every editable
			// column is overwritten.
			if ((ixSnippet > -1) && (rs.EOF))
			{
				fResult = false;
				__Global.__Current.CloseRS(ref rs);
			}
			else if ((((int) rs.Fields["ixPerson"].Value) != __Global.__Current.GetPersonID()) && (!__Global.__Current.IsAdmin()))
			{
				__Global.__Current.CloseRS(ref rs);
			}
			else
			{
				sName = Strings.Left(sName, __Global.__Current.GetFieldSize(rs, "sName"));
				rs.Fields["sName"].Value = sName;
				rs.Fields["fGlobal"].Value = __Global.__Current.IntFromBool(fGlobal);
				// Admins can reassign the owner here; for everyone else ixPerson was already
				// forced to their own ID.
				rs.Fields["ixPerson"].Value = ixPerson;
				rs.Fields["s"].Value = s;
				rs.Fields["sComment"].Value = sComment;
				__Global.__Current.UpdateRS(rs);
				__Global.__Current.CloseRS(ref rs);

				RefreshLastSnippetChange();

				fResult = true;
			}
			
			return fResult;

		}

		public bool DeleteSnippet(int ixSnippet)
		{
			CCmd scmd = null;
			RecordSet rs = null;
			bool fResult = false;

			fResult = true;

			scmd = __Global.__Current.GetCmd(
				"SELECT * " +
				"  FROM Snippet " +
				"  WHERE ixSnippet = ?",
				"I");
			scmd.SetParam(1, ixSnippet);
			rs = scmd.ExecuteKeyset();
			if (rs.EOF)
			{
				fResult = false;
				__Global.__Current.CloseRS(ref rs);
			}
			else if ((((int) rs.Fields["ixPerson"].Value) != __Global.__Current.GetPersonID()) && (!__Global.__Current.IsAdmin()))
			{
				__Global.__Current.CloseRS(ref rs);
			}
			else
			{
				// Deletion only sets fDeleted. Load, the duplicate-name checks and the list
				// queries then stop seeing the row, though it stays in the table.
				rs.Fields["fDeleted"].Value = 1;
				__Global.__Current.UpdateRS(rs);
				__Global.__Current.CloseRS(ref rs);

				RefreshLastSnippetChange();
			}

			return fResult;
		}

		/// <summary>
		/// Checks run in this order and stop at the first failure, setting only that error string:
		/// global flag by a non-admin, name length from 1 to 16, name characters, name clashes,
		/// text length from 1 to 32000, comment length up to 80. Returns true only if every check
		/// passes.
		/// </summary>
		public bool CheckSnippetProperties(int ixSnippet, string sName, bool fGlobal, string s, string sComment,
			ref string errName, ref string errGlobal, ref string errText, ref string errComment, ref string warnName)
		{
			RegExp re = null;
			CCmd scmd = null;
			RecordSet rs = null;
			bool fResult = false;
			
			fResult = false;

			if (fGlobal && !__Global.__Current.IsAdmin())
				errGlobal = __Global.__Current.FB_ONLY_ADMINS_CAN_CREATE_GLOBAL_SNIPPETS;
			else if (Strings.Len(sName) < 1)
				errName = __Global.__Current.FB_SNIPPET_NAME_BLANK;
			else if (Strings.Len(sName) > 16)
				errName = __Global.__Current.FB_SNIPPET_NAME_TOO_LONG;
			else
			{
				re = new RegExp((string) null);
				// Any character other than a letter, digit, underscore or slash fails, so
				// "mail/sig" passes and "mail sig" fails.
				re.Pattern = "[^\\w\\/]";
				if (re.Test(sName))
				{
					errName = __Global.__Current.FB_SNIPPET_NAME_CONTAINS_DISALLOWED_CHARS;
				}
				else
				{
					scmd = __Global.__Current.GetCmd(
						" SELECT ixSnippet " +
						"   FROM Snippet " +
						"   WHERE sName = ? " +
						"   AND fGlobal = 1 " +
						"   AND ixSnippet <> ? " +
						"   AND fDeleted = 0",
						"SI");
					scmd.SetParam(1, sName);
					scmd.SetParam(2, ixSnippet);
					rs = scmd.Execute();
					// A clash with an undeleted global snippet of the same name is an error for a
					// new global snippet. For a personal one it only sets warnName, and the
					// snippet can still pass.
					if (!rs.EOF)
					{
						if (fGlobal) { errName = __Global.__Current.FB_SNIPPET_NAME_EXISTS; return fResult; }
						else warnName = __Global.__Current.Swap1(__Global.__Current.FB_SNIPPET_SAME_AS_GLOBAL, sName);
					}
					__Global.__Current.CloseRS(ref rs);

					if (!fGlobal)
					{
						// A personal name must be unique among the current user's own undeleted
						// personal snippets. This check uses the current user's ID, not the
						// ixPerson argument.
						scmd = __Global.__Current.GetCmd(
							" SELECT ixSnippet " +
							"   FROM Snippet " +
							"   WHERE sName = ? " +
							"   AND ixPerson = ? " +
							"   AND ixSnippet <> ? " +
							"   AND fGlobal <> 1 " +
							"   AND fDeleted = 0",
							"SII");
						scmd.SetParam(1, sName);
						scmd.SetParam(2, __Global.__Current.GetPersonID());
						scmd.SetParam(3, ixSnippet);
						rs = scmd.Execute();
						if (!rs.EOF)
						{
							errName = __Global.__Current.FB_SNIPPET_NAME_EXISTS; return fResult;
						}
						__Global.__Current.CloseRS(ref rs);					
					}
					

					if (Strings.Len(s) < 1)
						errText = __Global.__Current.FB_SNIPPET_TEXT_BLANK;
					else if (Strings.Len(s) > 32000)
						errText = __Global.__Current.FB_SNIPPET_TEXT_TOO_LONG;
					else if (Strings.Len(sComment) > 80)
						errComment = __Global.__Current.FB_SNIPPET_COMMENT_TOO_LONG;
					else fResult = true;
				}
			}
			return fResult;
		}

		public void RefreshLastSnippetChange()
		{
			CSetting config = null;

			// Updates the in-memory timestamp and stores it as a setting, so code that reads
			// dtLastSnippetChange can tell that snippets changed.
			__Global.__Current.g_config.dtLastSnippetChange = Dates.UTCNow();
			config = new CSetting();
			config.WriteDate("dtLastSnippetChange", __Global.__Current.g_config.dtLastSnippetChange, CacheClear.None);
		}

	}
}

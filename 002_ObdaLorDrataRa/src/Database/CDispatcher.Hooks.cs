using System;
using System.Collections;
using Wasabi.Runtime;
using RecordSet = Wasabi.Runtime.ADO.RecordSet;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Fill routines of the Version table and of the Bug columns added by upgrades. The case
	/// columns are rebuilt from the case's events (BugEvent, whose sVerb starts with the kind of
	/// event, see CBugEvent.EventType).
	/// </summary>
	internal partial class CDispatcher
	{
		/// <summary>
		/// The Version table holds one row; a new table gets it with version 0.
		/// </summary>
		internal void PopulateVersion()
		{
			if (g.GetCmd("SELECT COUNT(*) FROM Version").ExecuteScalarInt32(0) == 0)
			{
				g.GetCmd("INSERT INTO Version (ixVersion) VALUES (0)").ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Sets Bug.sColumn, for cases having an event whose verb starts with sVerbPrefix ("" for
		/// any), to sEventColumn of the latest such event.
		/// </summary>
		private void BackfillBugFromLatestEvent(string sColumn, string sEventColumn, string sVerbPrefix)
		{
			string sMatch = " FROM BugEvent be2 WHERE be2.ixBug = Bug.ixBug AND be2.sVerb LIKE ?";
			CCmd cmd = g.GetCmd("UPDATE Bug SET " + sColumn + " = (SELECT be." + sEventColumn + " FROM BugEvent be WHERE be.ixBugEvent = (SELECT MAX(be2.ixBugEvent)" + sMatch + ")) WHERE EXISTS (SELECT 1" + sMatch + ")", "SS");
			cmd.SetParam(1, sVerbPrefix + "%");
			cmd.SetParam(2, sVerbPrefix + "%");
			cmd.ExecuteNonQuery();
		}

		internal void StartBackfillBugIxPersonResolvedBy()
		{
			BackfillBugFromLatestEvent("ixPersonResolvedBy", "ixPerson", "Resolved");
		}

		internal void StartBackfillBugIxPersonClosedBy()
		{
			BackfillBugFromLatestEvent("ixPersonClosedBy", "ixPerson", "Closed");
		}

		internal void StartBackfillBugIxPersonLastEditedBy()
		{
			BackfillBugFromLatestEvent("ixPersonLastEditedBy", "ixPerson", "");
		}

		internal void BackfillBugDtResolved()
		{
			BackfillBugFromLatestEvent("dtResolved", "dt", "Resolved");
		}

		internal void BackfillBugDtClosed()
		{
			BackfillBugFromLatestEvent("dtClosed", "dt", "Closed");
		}

		internal void PopulateBugIxBugEventLatest()
		{
			BackfillBugFromLatestEvent("ixBugEventLatest", "ixBugEvent", "");
		}

		/// <summary>
		/// Once time has been spent on a case its original estimate is locked.
		/// </summary>
		internal void BackfillBugFEstLocked()
		{
			g.g_SQLRunner.RunSQL("UPDATE Bug SET fEstLocked = 1 WHERE hrsElapsed > 0");
		}

		/// <summary>
		/// hrsElapsedExtra takes the part of hrsElapsed that no time interval accounts for.
		/// </summary>
		internal void BackfillBugHrsElapsedExtra()
		{
			ArrayList listBug = new ArrayList();
			ArrayList listHrs = new ArrayList();
			RecordSet rs = null;
			CCmd cmd;
			try
			{
				rs = g.GetCmd("SELECT ixBug, hrsElapsed FROM Bug WHERE hrsElapsed > 0").Execute();
				while (!rs.EOF)
				{
					listBug.Add(g.NullToZero(rs["ixBug"]));
					listHrs.Add(g.NullToZeroDbl(rs["hrsElapsed"]));
					rs.MoveNext();
				}
			}
			finally
			{
				g.CloseRS(ref rs);
			}
			for (int i = 0; i < listBug.Count; i++)
			{
				cmd = g.GetCmd("UPDATE Bug SET hrsElapsedExtra = ? WHERE ixBug = ?", "FI");
				cmd.SetParam(1, System.Math.Max(0, (double)listHrs[i] - IntervalHours((int)listBug[i])));
				cmd.SetParam(2, listBug[i]);
				cmd.ExecuteNonQuery();
			}
		}

		private static double IntervalHours(int ixBug)
		{
			RecordSet rs = null;
			double hrs = 0;
			CCmd cmd = g.GetCmd("SELECT dtStart, dtEnd FROM TimeInterval WHERE ixBug = ? AND fDeleted = 0 AND dtEnd IS NOT NULL", "I");
			cmd.SetParam(1, ixBug);
			try
			{
				rs = cmd.Execute();
				while (!rs.EOF)
				{
					hrs += (g.NullToInvalidDate(rs["dtEnd"]) - g.NullToInvalidDate(rs["dtStart"])).TotalHours;
					rs.MoveNext();
				}
			}
			finally
			{
				g.CloseRS(ref rs);
			}
			return hrs;
		}

		/// <summary>
		/// Points each case at its latest event with a note and keeps the note's first 255
		/// characters as the summary.
		/// </summary>
		internal void PopulateBugIxLatestTextSummary()
		{
			ArrayList listBug = new ArrayList();
			RecordSet rs = null;
			CBugEvent evt;
			CCmd cmd;
			try
			{
				rs = g.GetCmd("SELECT ixBug FROM Bug").Execute();
				while (!rs.EOF)
				{
					listBug.Add(g.NullToZero(rs["ixBug"]));
					rs.MoveNext();
				}
			}
			finally
			{
				g.CloseRS(ref rs);
			}
			foreach (int ixBug in listBug)
			{
				evt = new CBugEvent();
				evt.ListNow("BugEvent.ixBugEvent DESC", "BugEvent.ixBug = @ixBug", new Database.CNamedQueryParam[] { new Database.CNamedQueryParam("ixBug", ixBug, "I") });
				while (evt.MoveNext())
				{
					if (evt.s.Trim().Length > 0)
					{
						cmd = g.GetCmd("UPDATE Bug SET ixBugEventLatestText = ?, sLatestTextSummary = ? WHERE ixBug = ?", "ISI");
						cmd.SetParam(1, evt.ixBugEvent);
						cmd.SetParam(2, evt.s.Length > 255 ? evt.s.Substring(0, 255) : evt.s);
						cmd.SetParam(3, ixBug);
						cmd.ExecuteNonQuery();
						while (evt.MoveNext())
						{
						}
					}
				}
			}
		}
	}
}

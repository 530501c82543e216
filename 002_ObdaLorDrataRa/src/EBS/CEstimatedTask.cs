/*
 * Loads open tasks that have estimates and turns them into 50 simulated totals of remaining work.
 * AllTasks runs the query, and TasksFromRS builds one task per row and then closes the recordset.
 * For every simulation slot, WorkingHoursSims draws a ratio per task from that estimator's ratio
 * array and adds the resulting remaining hours into the slot.
 */
namespace ObdaLor.DrataRa.EBS
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;

	using ObdaLor.Core;
	using System.Collections;

	[Serializable]
	internal class CEstimatedTask
		{
			public int ixPersonEstimator;
			public int ixPersonDeveloper;
			public double hrsEst;
			public double hrsElapsed;
			public int ixBug;
			public int ixProject;
			public int ixFixFor;
			public int ixPriority;

			/// <summary>
			/// Without a row, the hour fields start at 0 and the bug, project, FixFor and priority
			/// indexes start at -1.
			/// </summary>
			internal CEstimatedTask([Optional]RecordSet rs)
			{
				hrsEst = 0.0D;
				hrsElapsed = 0.0D;
				ixBug = -1;
				ixProject = -1;
				ixFixFor = -1;
				ixPriority = -1;
				if (rs != null)
				{
					LoadFromRS(rs);
				}
			}

			public void LoadFromRS(RecordSet rs)
			{
				ixPersonEstimator = __Global.__Current.NullToZero(rs["ixPersonEstimator"]);
				ixPersonDeveloper = (int)rs["ixPersonAssignedTo"].Value;
				ixBug = (int)rs["ixBug"].Value;
				ixProject = (int)rs["ixProject"].Value;
				ixFixFor = (int)rs["ixFixFor"].Value;
				ixPriority = (int)rs["ixPriority"].Value;
				// An estimator index below 1 falls back to the assigned person. The other columns
				// are read with direct casts rather than conversions, so they must already come
				// back as int or double.
				if (ixPersonEstimator < 1)
				{
					ixPersonEstimator = ixPersonDeveloper;
				}
				hrsEst = (double)rs["hrsCurrEst"].Value;
				hrsElapsed = (double)rs["hrsElapsed"].Value;
			}

			public static double[] WorkingHoursSims(CEstimatedTask[] rgTask)
			{
				double[] functionReturnValue = null;
				CEstimatedTask task;
				System.Collections.IEnumerator en;
				double[] dblRatio;
				double[] rgSims1 = new double[50];
				int i;
				int IHigh;
				double r;
				double rU;
				double thisRatio;
				double remainingWork;

				en = ((System.Collections.IEnumerable)rgTask).GetEnumerator();
				while (en.MoveNext())
				{
					task = (CEstimatedTask)en.Current;
					dblRatio = (double[])(__Global.__Current.GetEstimator(task.ixPersonEstimator).GetRgDblRatio(task.hrsEst));
					if (task.ixBug >= 0)
					{
						// Reseeds the generator from the bug number modulo 1097. A task with a
						// negative bug index keeps drawing from the previous state.
						Wasabi.Runtime.Math.Randomize((double)((int)((int)task.ixBug % 1097)));
					}

					// seed the sequence, put in some hours
					int start = Information.LBound(rgSims1, null);
					int end = Information.UBound(rgSims1, null);
					int inc = 1;
					
					
					for (i = start; i <= end; i += inc)
					{
						// Picks a random position along the ratio array and blends the two
						// neighbouring entries, weighting the lower one by the fractional part.
						// E.g. with upper bound 4 and a draw of 0.6: r = 2.4, IHigh = 2, rU = 0.4,
						// so thisRatio = 0.4·dblRatio[2] + 0.6·dblRatio[3]. A position equal to
						// the upper bound uses that last entry alone.
						r = ((double)(Wasabi.Runtime.Math.Rnd())) * Information.UBound(dblRatio, null);
						IHigh = Conversion.Int(r);
						rU = r - IHigh;
						if (IHigh == Information.UBound(dblRatio, null))
						{
							thisRatio = (double)dblRatio[IHigh];
						}
						else
						{
							thisRatio = ((double)dblRatio[IHigh] * rU) + ((double)dblRatio[IHigh + 1] * (1.0D - rU));
						}

						// Remaining work is the scaled estimate minus the hours already spent,
						// floored at 0. With 10 h estimated and 4 h elapsed, a ratio of 1.2 adds 8
						// h, while a ratio of 0.3 adds nothing.
						remainingWork = (thisRatio * task.hrsEst) - task.hrsElapsed;
						rgSims1[i] = rgSims1[i] + ((remainingWork < 0) ? 0 : remainingWork);
					}

				}
				// Reseeds from the timer so that later draws do not continue from the last task's
				// bug-based seed.
				Wasabi.Runtime.Math.Randomize(Dates.Timer());
				functionReturnValue = rgSims1;
				return functionReturnValue;
			}

			public static CEstimatedTask[] TasksFromRS(RecordSet rs)
			{
				CEstimatedTask[] functionReturnValue = null;
				List<CEstimatedTask> ayTasks = new List<CEstimatedTask>();

				while (!rs.EOF)
				{
					ayTasks.Add(new CEstimatedTask(rs));
					rs.MoveNext();
				}
				__Global.__Current.CloseRS(ref rs);
				functionReturnValue = (CEstimatedTask[]) Arrays.ArrayFromICollectionCEstimatedTask(ayTasks);
				return functionReturnValue;
			}

			public static CEstimatedTask[] AllTasks()
			{
				CEstimatedTask[] functionReturnValue = null;
				CCmd cmd;
				RecordSet rs;
				CEstimatedTask[] rgTasks;

				// Rows whose FixFor has no date sort last, because the IIF yields 1 for them and 0
				// otherwise. After that, rows are ordered by FixFor date, FixFor index, assignee
				// and priority.
				cmd = __Global.__Current.GetCmd(" SELECT Bug.ixBug AS ixBug" + ", Bug.ixPersonEstimator AS ixPersonEstimator" + ", Bug.ixPersonAssignedTo AS ixPersonAssignedTo" + ", Bug.hrsCurrEst AS hrsCurrEst" + ", Bug.hrsElapsed AS hrsElapsed" + ", Bug.ixProject AS ixProject" + ", Bug.ixFixFor AS ixFixFor" + ", Bug.ixPriority AS ixPriority" + " FROM ((Bug" + " INNER JOIN FixFor ON FixFor.ixFixFor = Bug.ixFixFor)" + " INNER JOIN Status" + " ON Status.ixStatus = Bug.ixStatus)" + " WHERE FixFor.fDeleted = 0" + " AND FixFor.fInactive = 0" + " AND Bug.ixPersonAssignedTo > 0" + " AND Bug.fOpen = 1" + " AND Bug.hrsCurrEst > 0" + " AND Status.fResolved = 0" + " ORDER BY " + __Global.__Current.GetSqlIIF("FixFor.dt IS NULL", "1", "0") + ", FixFor.dt, FixFor.ixFixFor, Bug.ixPersonAssignedTo, Bug.ixPriority ", "");
				rs = cmd.Execute();
				rgTasks = TasksFromRS(rs);
				__Global.__Current.CloseRS(ref rs);
				functionReturnValue = rgTasks;
				return functionReturnValue;
			}
		}
}

namespace ObdaLor.DrataRa.EBS
{
	using System.Collections.Generic;

	/// <summary>
	/// The hours of work left before a milestone ships, in each simulated outcome: its own
	/// estimated cases when fThisFixForOnly, otherwise also the cases its developers have to
	/// finish first, in the order they work.
	/// </summary>
	public class CHoursRemainingReport
	{
		public double[] rghr = new double[0];

		internal CHoursRemainingReport(int ixFixFor, int ixPriority, bool fThisFixForOnly)
		{
			List<CEstimatedTask> listTasks = new List<CEstimatedTask>(), listOwn = new List<CEstimatedTask>();
			HashSet<int> setPeople = new HashSet<int>();
			int iLast = -1;
			foreach (CEstimatedTask task in CEstimatedTask.AllTasks())
			{
				if (task.ixPriority > ixPriority)
					continue;
				listTasks.Add(task);
				if (task.ixFixFor == ixFixFor)
				{
					setPeople.Add(task.ixPersonDeveloper);
					listOwn.Add(task);
					iLast = listTasks.Count - 1;
				}
			}
			if (!fThisFixForOnly)
			{
				listOwn.Clear();
				for (int i = 0; i <= iLast; i++)
					if (setPeople.Contains(listTasks[i].ixPersonDeveloper))
						listOwn.Add(listTasks[i]);
			}
			if (listOwn.Count > 0)
				rghr = CEstimatedTask.WorkingHoursSims(listOwn.ToArray());
		}

		public double hrLow()
		{
			return rghr.Length == 0 ? 0 : CPercentile.Of(rghr, CPercentile.Low);
		}

		public double hrMid()
		{
			return rghr.Length == 0 ? 0 : CPercentile.Of(rghr, CPercentile.Mid);
		}

		public double hrHigh()
		{
			return rghr.Length == 0 ? 0 : CPercentile.Of(rghr, CPercentile.High);
		}
	}
}

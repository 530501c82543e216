namespace ObdaLor.DrataRa.EBS
{
	using System.Collections.Generic;
	using Wasabi.Runtime;
	using Wasabi.Runtime.ADO;

	/// <summary>
	/// One estimator's record: how the time their finished cases took compares with their
	/// original estimates. Each ratio (elapsed / estimate) is a possible outcome for one of their
	/// open estimates.
	/// </summary>
	public class CEstimator
	{
		/// <summary>Closed estimates read, newest first.</summary>
		private const int kcHistory = 200;
		/// <summary>
		/// With fewer estimates than this, or fewer of a similar size, the record is padded with
		/// these ratios of a typical new estimator, who mostly underestimates.
		/// </summary>
		private const int kcMinHistory = 6;
		private static readonly double[] rgdblDefault = { 0.6, 0.8, 1.0, 1.0, 1.2, 1.4, 1.7, 2.0, 2.5, 3.5 };

		private int ixPerson;
		private CHistoricalEstimate[] rgHistoricalEst;

		/// <summary>rgHistoricalEst, when given, stands for the record in the database.</summary>
		internal CEstimator(int ixPerson, CHistoricalEstimate[] rgHistoricalEst = null)
		{
			this.ixPerson = ixPerson;
			this.rgHistoricalEst = rgHistoricalEst;
		}

		/// <summary>Closed cases this person estimated, with an estimate and time spent.</summary>
		internal CHistoricalEstimate[] GetRgHistoricalEst()
		{
			List<CHistoricalEstimate> list;
			RecordSet rs;
			if (rgHistoricalEst != null)
				return rgHistoricalEst;
			list = new List<CHistoricalEstimate>();
			CCmd cmd = __Global.__Current.GetCmd("SELECT ixBug, hrsOrigEst, hrsElapsed FROM Bug WHERE fOpen = 0 AND hrsOrigEst > 0 AND hrsElapsed > 0"
				+ " AND (ixPersonEstimator = ? OR (ixPersonEstimator = 0 AND ixPersonResolvedBy = ?)) ORDER BY dtClosed DESC", "II");
			cmd.SetParam(1, ixPerson);
			cmd.SetParam(2, ixPerson);
			rs = cmd.Execute();
			for (; !rs.EOF && list.Count < kcHistory; rs.MoveNext())
				list.Add(new CHistoricalEstimate(rs));
			__Global.__Current.CloseRS(ref rs);
			rgHistoricalEst = list.ToArray();
			return rgHistoricalEst;
		}

		/// <summary>
		/// The sorted ratios an estimate of hrsEst may turn out with: those of past estimates
		/// within a factor of four of it, or all of them when there are too few such.
		/// </summary>
		internal double[] GetRgDblRatio(double hrsEst)
		{
			List<double> listAll = new List<double>(), listNear = new List<double>();
			foreach (CHistoricalEstimate est in GetRgHistoricalEst())
			{
				listAll.Add(est.Ratio());
				if (est.hrsEst * 4 >= hrsEst && est.hrsEst <= hrsEst * 4)
					listNear.Add(est.Ratio());
			}
			List<double> list = listNear.Count >= kcMinHistory ? listNear : listAll;
			if (list.Count < kcMinHistory)
				list.AddRange(rgdblDefault);
			list.Sort();
			return list.ToArray();
		}

		/// <summary>A filter listing the closed cases this person resolved, where the record comes from.</summary>
		internal static CFilter FilterEstHistory(int ixPerson)
		{
			CFilter filter = new CFilter();
			filter.fOpenBugs = false;
			filter.fClosedBugs = true;
			filter.ixPersonResolvedBy = ixPerson;
			return filter;
		}
	}

	/// <summary>The share of simulations at or below each of the three reported points.</summary>
	internal static class CPercentile
	{
		internal const double Low = 0.05, Mid = 0.5, High = 0.95;

		internal static T Of<T>(T[] rg, double nShare)
		{
			T[] rgSorted = (T[])rg.Clone();
			System.Array.Sort(rgSorted);
			return rgSorted[(int)System.Math.Round(nShare * (rgSorted.Length - 1))];
		}
	}
}

namespace ObdaLor.DrataRa
{
	using System.Collections.Generic;
	using ObdaLor.DrataRa.EBS;
	using Wasabi.Runtime;

	internal partial class __Global
	{
		private Dictionary<int, CEstimator> g_dictEstimator;

		internal CEstimator GetEstimator(int ixPerson)
		{
			CEstimator estimator;
			if (g_dictEstimator == null)
				g_dictEstimator = new Dictionary<int, CEstimator>();
			if (!g_dictEstimator.TryGetValue(ixPerson, out estimator))
				g_dictEstimator[ixPerson] = estimator = new CEstimator(ixPerson);
			return estimator;
		}

		/// <summary>The simulations of the hour dt falls in, kept in the fragment cache.</summary>
		internal CSimulation[] AllSimsCache(int ixPriority, System.DateTime dt)
		{
			object o = null;
			string sParams = MD5Hash(ixPriority + ":" + dt.Ticks);
			if (g_oFragmentCache != null && g_oFragmentCache.Retrieve("AllSimsCache", sParams, ref o, (int)CacheFormat.Memory, false))
				return (CSimulation[])o;
			CSimulation[] rgsim = RawAllSimsCache(ixPriority, dt);
			if (g_oFragmentCache != null)
				g_oFragmentCache.Store("AllSimsCache", sParams, rgsim, "Bug,FixFor,WorkingSchedule,ProjectPercentTime,Holiday,Person", (int)CacheFormat.Memory, false);
			return rgsim;
		}

		/// <summary>
		/// Simulates each developer working through their open estimated cases of priority
		/// ixPriority or better, milestone after milestone in the order of AllTasks, from dt on.
		/// One CSimulation per developer and milestone holds 50 outcomes: remaining hours and the
		/// date they are done by the developer's working schedule; a milestone with a later
		/// start date waits for it.
		/// </summary>
		internal CSimulation[] RawAllSimsCache(int ixPriority, System.DateTime dt)
		{
			List<CSimulation> listSim = new List<CSimulation>();
			Dictionary<int, List<CEstimatedTask>> dictByPerson = new Dictionary<int, List<CEstimatedTask>>();
			List<int> listPeople = new List<int>();
			foreach (CEstimatedTask task in CEstimatedTask.AllTasks())
			{
				if (task.ixPriority > ixPriority)
					continue;
				if (!dictByPerson.ContainsKey(task.ixPersonDeveloper))
				{
					dictByPerson[task.ixPersonDeveloper] = new List<CEstimatedTask>();
					listPeople.Add(task.ixPersonDeveloper);
				}
				dictByPerson[task.ixPersonDeveloper].Add(task);
			}
			foreach (int ixPerson in listPeople)
			{
				List<CEstimatedTask> listTasks = dictByPerson[ixPerson];
				CWorkingSchedule ws = new CWorkingSchedule();
				ws.Load(ixPerson);
				CHoliday[] rgHoliday = HolidaysOf(ixPerson);
				WasabiDictionary<int> dictPercent = CProjectPercentTime.GetDictPercentTime(ixPerson);
				double[] rghrSoFar = new double[50];
				System.DateTime[] rgdtSoFar = new System.DateTime[50];
				for (int i = 0; i < 50; i++)
					rgdtSoFar[i] = dt;
				for (int iTask = 0; iTask < listTasks.Count; )
				{
					int ixFixFor = listTasks[iTask].ixFixFor;
					List<CEstimatedTask> listFixFor = new List<CEstimatedTask>();
					for (; iTask < listTasks.Count && listTasks[iTask].ixFixFor == ixFixFor; iTask++)
						listFixFor.Add(listTasks[iTask]);
					listSim.Add(Simulate(ixFixFor, ixPerson, ws, dictPercent, rgHoliday, listFixFor.ToArray(), rgdtSoFar));
				}
			}
			return listSim.ToArray();
		}

		private CHoliday[] HolidaysOf(int ixPerson)
		{
			List<CHoliday> list = new List<CHoliday>();
			Wasabi.Runtime.ADO.RecordSet rs = new CHolidayList().ListUpcomingHolidays(ixPerson);
			for (; !rs.EOF; rs.MoveNext())
				list.Add(new CHoliday(null, rs));
			CloseRS(ref rs);
			return list.ToArray();
		}

		/// <summary>
		/// One milestone's outcomes for a developer, who starts each outcome where the previous
		/// milestone's same outcome ended (rgdtSoFar, moved on to this one's ends). Each case's
		/// hours take the person's percent of time for its project (dictPercent), where one is
		/// set, else the share for all other projects.
		/// </summary>
		private CSimulation Simulate(int ixFixFor, int ixPerson, CWorkingSchedule ws, WasabiDictionary<int> dictPercent, CHoliday[] rgHoliday, CEstimatedTask[] rgtask, System.DateTime[] rgdtSoFar)
		{
			double[] rghr = CEstimatedTask.WorkingHoursSims(rgtask), rghrAtShare = new double[rghr.Length];
			double nShare = 1;
			foreach (CEstimatedTask task in rgtask)
			{
				string sProject = Conversion.CStr(task.ixProject);
				double nShareTask = (dictPercent.Exists(sProject) ? dictPercent[sProject] : ws.nPercentTimeAllOtherProjects) / 100.0;
				double[] rghrTask = CEstimatedTask.WorkingHoursSims(new CEstimatedTask[] { task });
				for (int i = 0; i < rghr.Length; i++)
					rghrAtShare[i] += rghrTask[i] / nShareTask;
				nShare = System.Math.Min(nShare, nShareTask);
			}
			CSetCWarning setwarning = new CSetCWarning();
			CDelay[] rgdelay = new CDelay[rghr.Length];
			System.DateTime[] rgdtEnd = new System.DateTime[rghr.Length];
			CFixFor fixfor = GetCachedFixFor(ixFixFor);
			bool fWorks = ws.HoursPerDay() > 0 && System.Array.IndexOf(ws.rgWorkdays, true) >= 0;
			int cZeros = 0;
			if (!fWorks)
				setwarning.Add(new CWarning(WarningReason.NoWorkingTime, ixPerson));
			else if (nShare <= 0)
				setwarning.Add(new CWarning(WarningReason.NoTimeAllocated, ixPerson));
			for (int i = 0; i < rghr.Length; i++)
			{
				System.DateTime dtStart = rgdtSoFar[i];
				rgdelay[i] = new CDelay(dtStart, DelayReason.NoDelay, 0);
				if (fixfor != null && fixfor.dtStart > dtStart)
				{
					rgdelay[i] = new CDelay(fixfor.dtStart, DelayReason.HardStartDate, ixFixFor);
					dtStart = fixfor.dtStart;
				}
				if (rghr[i] == 0)
					cZeros++;
				if (!fWorks || nShare <= 0)
					rgdtEnd[i] = Information.vbInvalidDate;
				else
				{
					rgdtEnd[i] = ws.DtFromRelativeHrs(rghrAtShare[i], dtStart, rgHoliday);
					rgdtSoFar[i] = rgdtEnd[i];
					if (rgdtEnd[i] > dtStart.AddYears(10))
						setwarning.Add(new CWarning(WarningReason.DistantFuture, ixPerson));
				}
			}
			if (cZeros * 2 > rghr.Length)
				setwarning.Add(new CWarning(WarningReason.MostlyZeros, ixPerson));
			return new CSimulation(ixFixFor, ixPerson, 0, rghr, rgdelay, rgdtEnd, setwarning);
		}
	}
}

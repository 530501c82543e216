namespace ObdaLor.DrataRa.EBS
{
	using System.Collections.Generic;

	/// <summary>
	/// For each developer with work in a milestone, everything they are simulated to work
	/// through up to and including it, milestone by milestone, as of dtCalc.
	/// </summary>
	public class CUserTimelineReport
	{
		public CSimulationTimeline[] rgtimeline;
		public CSetCWarning setwarning = new CSetCWarning();

		internal CUserTimelineReport(int ixFixFor, int ixPriority, System.DateTime dtCalc)
		{
			Dictionary<int, List<CSimulation>> dictSims = new Dictionary<int, List<CSimulation>>();
			HashSet<int> setDone = new HashSet<int>(), setInFixFor = new HashSet<int>();
			List<CSimulationTimeline> list = new List<CSimulationTimeline>();
			CSimulation[] rgsimAll = __Global.__Current.AllSims(ixPriority, dtCalc);
			foreach (CSimulation sim in rgsimAll)
				if (sim.ixFixFor == ixFixFor)
					setInFixFor.Add(sim.ixPerson);
			foreach (CSimulation sim in rgsimAll)
			{
				if (!setInFixFor.Contains(sim.ixPerson) || setDone.Contains(sim.ixPerson))
					continue;
				if (!dictSims.ContainsKey(sim.ixPerson))
					dictSims[sim.ixPerson] = new List<CSimulation>();
				dictSims[sim.ixPerson].Add(sim);
				setwarning = setwarning.SetUnion(sim.setwarning);
				if (sim.ixFixFor == ixFixFor)
				{
					setDone.Add(sim.ixPerson);
					list.Add(new CSimulationTimeline(sim.ixPerson, sim.ixProjectPercentTime, dictSims[sim.ixPerson].ToArray()));
				}
			}
			rgtimeline = list.ToArray();
		}
	}
}

/*
 * Gathers from the shared simulations for ixPriority and dtCalc every developer's simulation of
 * one milestone, valid or not, and unions all their warnings into setwarning.
 */
namespace ObdaLor.DrataRa.EBS
{
	using System.Collections.Generic;

	/// <summary>Each developer's simulated outcomes for one milestone, as of dtCalc.</summary>
	public class CUserShipDateReport
	{
		public CSimulation[] rgsim;
		public CSetCWarning setwarning = new CSetCWarning();

		internal CUserShipDateReport(int ixFixFor, int ixPriority, System.DateTime dtCalc)
		{
			List<CSimulation> list = new List<CSimulation>();
			foreach (CSimulation sim in __Global.__Current.AllSims(ixPriority, dtCalc))
			{
				if (sim.ixFixFor != ixFixFor)
					continue;
				list.Add(sim);
				setwarning = setwarning.SetUnion(sim.setwarning);
			}
			rgsim = list.ToArray();
		}
	}
}

namespace ObdaLor.DrataRa.EBS
{
	using System.Collections.Generic;
	using Wasabi.Runtime;

	/// <summary>
	/// When a milestone ships, as of dtCalc: in each simulated outcome, the date its last
	/// developer finishes. Empty when no estimated work is left.
	/// </summary>
	public class CShipDateReport
	{
		public System.DateTime[] rgdt;
		public CSetCWarning setwarning = new CSetCWarning();

		internal CShipDateReport(int ixFixFor, int ixPriority, System.DateTime dtCalc)
		{
			List<CSimulation> list = new List<CSimulation>();
			foreach (CSimulation sim in __Global.__Current.AllSims(ixPriority, dtCalc))
			{
				if (sim.ixFixFor != ixFixFor)
					continue;
				setwarning = setwarning.SetUnion(sim.setwarning);
				if (sim.fValid)
					list.Add(sim);
			}
			rgdt = new System.DateTime[list.Count == 0 ? 0 : list[0].rgdtEnd.Length];
			for (int i = 0; i < rgdt.Length; i++)
			{
				rgdt[i] = dtCalc;
				foreach (CSimulation sim in list)
					if (sim.rgdtEnd[i] > rgdt[i])
						rgdt[i] = sim.rgdtEnd[i];
			}
		}

		public System.DateTime dtLow()
		{
			return CPercentile.Of(rgdt, CPercentile.Low);
		}

		public System.DateTime dtMid()
		{
			return CPercentile.Of(rgdt, CPercentile.Mid);
		}

		public System.DateTime dtHigh()
		{
			return CPercentile.Of(rgdt, CPercentile.High);
		}
	}
}

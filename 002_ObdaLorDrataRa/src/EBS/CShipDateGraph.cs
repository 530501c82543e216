/*
 * Builds the XML descriptions of three ship date charts from simulation outcomes, using the chart
 * helpers on __Global.__Current. Each XMLGraph builds an x axis, a y axis and a data set as
 * strings, then wraps them with the same display settings in "<array><obj>…</obj></array>".
 * CShipDateGraph turns outcome dates into a cumulative probability curve. CPastShipDateGraph plots
 * earlier forecasts against the dates they were made. CUserShipDateGraph draws one row per
 * simulation of a CUserShipDateReport.
 */
namespace ObdaLor.DrataRa.EBS
{
	using System.Collections.Generic;
	using Wasabi.Runtime;

	/// <summary>
	/// How likely a milestone is to ship by each date: the share of simulated outcomes done by
	/// then, against the ship date axis.
	/// </summary>
	internal sealed class CShipDateGraph
	{
		internal string XMLGraph(System.DateTime[] rgdt, System.DateTime dtOfficial)
		{
			__Global g = __Global.__Current;
			// The clone leaves the caller's array in its order. After sorting, the i-th date is
			// where (i + 1) / n of the outcomes are done: with 50 dates, the tenth (i = 9) plots
			// at 20%, and the last at 100%.
			System.DateTime[] rgdtSorted = (System.DateTime[])rgdt.Clone();
			List<string> listPts = new List<string>();
			System.Array.Sort(rgdtSorted);
			for (int i = 0; i < rgdtSorted.Length; i++)
				listPts.Add("<obj><num name='x'>" + g.EscapeForSerialization(g.CTZmsSinceEpochFromUTC(rgdtSorted[i])) + "</num><num name='y'>" + g.EscapeForSerialization(100.0 * (i + 1) / rgdtSorted.Length) + "</num></obj>");
			// The axis reaches to the latest outcome. With no outcomes, vbInvalidDate is passed in
			// its place.
			string sXAxis = g.XMLShipDateXAxis(rgdtSorted.Length == 0 ? Information.vbInvalidDate : rgdtSorted[rgdtSorted.Length - 1], dtOfficial, null);
			string sYAxis = "<obj name='oYAxis'>" + g.XMLPercentAxis(g.FB_PROBABILITY, g.FB_PERCENT_PROBABILITY) + "</obj>";
			string sData = "<obj name='rgDataSet'><obj name='" + g.FB_SHIP_DATE + "'>" + g.XMLScatterPlotData(string.Join("", listPts),
				"line", null, new CDisplayStyle { nSize = 2, nColor = 0x2c7bb6, nAlpha = 100 }, new CDisplayStyle { fVisible = false }) + "</obj></obj>";
			return "<array><obj>" + sXAxis + sYAxis + sData + g.XMLShowAll(true) + g.XMLPadding(10, 10, 10, 10) + g.XMLNormalMouseover() + "</obj></array>";
		}
	}

	/// <summary>How a milestone's forecast ship dates (low, mid, high, official) moved over time.</summary>
	internal sealed class CPastShipDateGraph
	{
		internal string XMLGraph(WasabiDictionary<CPoint[]> dictPts)
		{
			__Global g = __Global.__Current;
			// The bounds start inverted and go by ref to StretchYValBounds and then PadBounds,
			// which set the date range of the y axis.
			double nLower = double.MaxValue, nUpper = double.MinValue;
			g.StretchYValBounds(dictPts, ref nLower, ref nUpper);
			g.PadBounds(ref nLower, ref nUpper, null, null);
			string sXAxis = g.XMLCalcDateXAxis(dictPts, null, null);
			string sYAxis = "<obj name='oYAxis'>" + g.XMLDateAxis(nLower, nUpper, g.FB_SHIP_DATE, g.FB_SHIP_DATE + ":") + "</obj>";
			string sData = g.XMLConfidenceHistoryData(dictPts, new Wasabi.Runtime.Functional.Function<CPoint[], string, string, CDisplayStyle, CDisplayStyle, CDisplayStyle, string>(new CBurnDownGraph().XMLLine), null, 0x2c7bb6, 0x83b1d4);
			return "<array><obj>" + sXAxis + sYAxis + sData + g.XMLShowAll(true) + g.XMLPadding(10, 10, 10, 10) + g.XMLNormalMouseover() + "</obj></array>";
		}
	}

	/// <summary>
	/// Each developer's range of finish dates for a milestone: one row per developer, points
	/// at every seventh sorted outcome with their share of outcomes as the depth.
	/// </summary>
	internal sealed class CUserShipDateGraph
	{
		private CUserShipDateReport report;
		private CFixFor fixfor;

		internal CUserShipDateGraph(CUserShipDateReport report, int ixFixFor)
		{
			this.report = report;
			// This is null when the milestone does not load. XMLGraph then passes vbInvalidDate as
			// the official date.
			this.fixfor = __Global.__Current.GetCachedFixFor(ixFixFor);
		}

		internal string XMLGraph(ref int nPxHeight)
		{
			__Global g = __Global.__Current;
			List<CGraphLabel> listLabels = new List<CGraphLabel>();
			List<string> listPts = new List<string>();
			System.DateTime dtUpper = Information.vbInvalidDate;
			foreach (CSimulation sim in report.rgsim)
			{
				CGraphFormat[] rgformat = null;
				// The label is added before the fValid check, so a developer whose simulation is
				// not valid still gets a row, only with no points.
				string sPerson = g.PersonProjectPercentLabel(sim.ixPerson, sim.ixProjectPercentTime, report.setwarning, ref rgformat);
				listLabels.Add(g.PersonGraphLabel(sim.ixPerson, sim.ixProjectPercentTime, report.setwarning));
				if (!sim.fValid)
					continue;
				System.DateTime[] rgdt = sim.rgdtEndSorted;
				// dtUpper keeps the latest last sorted date of the valid simulations, for the axis
				// end. vbInvalidDate means none has been seen yet.
				if (dtUpper == Information.vbInvalidDate || rgdt[rgdt.Length - 1] > dtUpper)
					dtUpper = rgdt[rgdt.Length - 1];
				// With 50 sorted outcomes, i runs 0, 7, … 49, which gives eight points. z = i / 49
				// runs from 0 to 1. A single outcome takes z = 1 so there is no division by zero.
				for (int i = 0; i < rgdt.Length; i += 7)
					listPts.Add("<obj><num name='x'>" + g.EscapeForSerialization(g.CTZmsSinceEpochFromUTC(rgdt[i])) + "</num><str name='y'>" + g.XMLCData(sPerson) + "</str><num name='z'>" + g.EscapeForSerialization(rgdt.Length == 1 ? 1.0 : (double)i / (rgdt.Length - 1)) + "</num></obj>");
			}
			listLabels.Sort();
			listLabels.Reverse();
			string sXAxis = g.XMLShipDateXAxis(dtUpper, fixfor == null ? Information.vbInvalidDate : fixfor.dt, null);
			// nPxHeight goes by ref to the person axis, and its value comes back to the caller
			// through this method's own ref parameter.
			string sYAxis = g.XMLPersonYAxis(listLabels.ToArray(), ref nPxHeight, null, null);
			string sData = "<obj name='rgDataSet'><obj name='" + g.FB_SHIP_DATE + "'>" + g.XMLScatterPlotData(string.Join("", listPts),
				"point", null, null, new CDisplayStyle { sType = "circle", nSize = 5, nColor = 0xd7191c, nAlpha = 100 }) + "</obj></obj>";
			return "<array><obj>" + sXAxis + sYAxis + sData + g.XMLShowAll(true) + g.XMLPadding(10, 10, 10, 10) + g.XMLNormalMouseover() + "</obj></array>";
		}
	}
}

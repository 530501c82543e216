using System.Globalization;
using Wasabi.Runtime;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
	// The parts of the schedule graphs drawn around the graph itself.
	internal partial class __Global : GlobalBase
	{
		/// <summary>
		/// How the graph writes numbers on its axes, in the user's notation.
		/// </summary>
		internal string XMLNumericAxisLocalization()
		{
			NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
			return XMLString("sDecimalSeparator", nfi.NumberDecimalSeparator) + XMLString("sThousandsSeparator", nfi.NumberGroupSeparator);
		}

		/// <summary>
		/// A square of colour nColor (0xRRGGBB) for a legend.
		/// </summary>
		[Picture]
		internal void DetailGraphSquare(int nColor)
		{
			Response.Write("<div class=\"detailGraphLegendSquare\" style=\"background-color: #" + nColor.ToString("x6") + ";\"></div>");
		}

		/// <summary>
		/// The legend under the graphs of each person: for the timeline (fTimeline) the colours
		/// of work on this milestone, on another of the project and on another project
		/// (CUserTimelineGraph); for the ship dates the red of those who will not finish. The
		/// graph's warnings (sHTMLWarnings) follow.
		/// </summary>
		[Picture]
		internal void DetailGraphLegend(bool fTimeline, string sHTMLWarnings)
		{
			Function<int, string, string> fxCell = new Lambda_DetailGraphLegend_90().__Create(this);
			Response.Write("<table class=\"detailGraphLegend\"><tr><td class=\"borderCell\"><table><tr>");
			if (fTimeline)
			{
				Response.Write(fxCell(0x2c7bb6, FB_FIX_FOR) + fxCell(0xabd7e7, FB_ANOTHER_MILESTONE) + fxCell(0xfdae61, FB_PROJECT));
			}
			else
			{
				Response.Write(fxCell(0xd7191c, FB_GRAPH_NOTE_WONT_FINISH));
			}
			Response.Write("</tr></table></td></tr></table>");
			Response.Write(sHTMLWarnings);
		}
	}
}

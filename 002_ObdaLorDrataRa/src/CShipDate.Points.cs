namespace ObdaLor.DrataRa
{
	/// <summary>
	/// A ship date as graph values: dates in milliseconds since 1970 in the viewer's zone.
	/// </summary>
	internal partial class CShipDate
	{
		/// <summary>When the dates were worked out (the graph's x axis).</summary>
		internal double dt { get { return __Global.__Current.CTZmsSinceEpochFromUTC(dtCalc); } }

		internal double nShipDateLow { get { return __Global.__Current.CTZmsSinceEpochFromUTC(dtLow); } }
		internal double nShipDateMid { get { return __Global.__Current.CTZmsSinceEpochFromUTC(dtMid); } }
		internal double nShipDateHigh { get { return __Global.__Current.CTZmsSinceEpochFromUTC(dtHigh); } }

		/// <summary>The official date in ticks (callers divide by Dates.MS_TICKS).</summary>
		internal double dtTimeOfficial { get { return __Global.__Current.CTZmsSinceEpochFromUTC(dtOfficial) * Wasabi.Runtime.Dates.MS_TICKS; } }

		/// <summary>Hours left on this milestone alone.</summary>
		internal double nHoursRemainLow { get { return hrsLowThis; } }
		internal double nHoursRemainMid { get { return hrsMidThis; } }
		internal double nHoursRemainHigh { get { return hrsHighThis; } }
	}

	internal partial class __Global
	{
		internal void CShipDate_was()
		{
		}
	}
}

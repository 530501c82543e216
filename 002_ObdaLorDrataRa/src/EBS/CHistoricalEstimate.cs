/*
 * Holds one bug's original estimate and elapsed hours, read from a recordset row with converting
 * casts.
 */
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.Core;

namespace ObdaLor.DrataRa.EBS
{

	internal class CHistoricalEstimate
	{
		public double hrsEst;
		public double hrsElapsed;
		public int ixBug;

		internal CHistoricalEstimate([Optional]RecordSet rs)
		{
			hrsEst = 0.0D;
			hrsElapsed = 0.0D;
			ixBug = 0;

			if (rs != null)
			{
				LoadFromRS(rs);
			}
		}

		internal void LoadFromRS(RecordSet rs)
		{
			hrsEst = Conversion.CDbl(rs["hrsOrigEst"].Value);
			hrsElapsed = Conversion.CDbl(rs["hrsElapsed"].Value);
			ixBug = Conversion.CLng(rs["ixBug"].Value);
		}

		/// <summary>
		/// Elapsed hours over the original estimate, e.g. 6 h spent on a 4 h estimate gives 1.5.
		/// </summary>
		public double Ratio()
		{
			return hrsElapsed / hrsEst;
		}
	}
}

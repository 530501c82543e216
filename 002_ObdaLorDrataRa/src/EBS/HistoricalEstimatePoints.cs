namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		/// <summary>Past estimates as points: the estimate across, the time it took up, as the scatter plot shows them.</summary>
		internal CPoint[] MapHistEstToPoint(EBS.CHistoricalEstimate[] rghe)
		{
			CPoint[] rgpt = new CPoint[rghe.Length];
			for (int i = 0; i < rghe.Length; i++)
			{
				rgpt[i] = new CPoint(rghe[i].hrsEst, rghe[i].hrsElapsed);
			}
			return rgpt;
		}
	}
}

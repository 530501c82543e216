namespace ObdaLor.DrataRa
{
	/// <summary>The stored values of a milestone's flags.</summary>
	internal static class TFixFor
	{
		// fInactive of an inactive milestone (true stored as 1).
		public const int FIX_FOR_INACTIVE = 1;
	}
}

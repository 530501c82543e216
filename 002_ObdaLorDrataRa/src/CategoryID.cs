namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The keys of the standard categories (PopulateCategory inserts them in this order).
	/// </summary>
	internal enum CategoryID
	{
		Inquiry = 3
	}
}

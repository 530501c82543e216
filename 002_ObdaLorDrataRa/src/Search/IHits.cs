namespace ObdaLor.Search.Interfaces
{
	/// <summary>
	/// The ids a full-text search found, best first.
	/// </summary>
	public interface IHits
	{
		int Count { get; }

		/// <summary>The id of the ix'th hit, or -1 past the last one.</summary>
		int this[int ix] { get; }
	}
}

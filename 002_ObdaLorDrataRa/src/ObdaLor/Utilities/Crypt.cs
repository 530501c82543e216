namespace ObdaLor.Utilities
{
	/// <summary>
	/// The utilities' crypto object. DrataRa only makes one (testFogUtil checks that every
	/// utility object can be created); no member of it is called.
	/// </summary>
	public class Crypt
	{
	}
}

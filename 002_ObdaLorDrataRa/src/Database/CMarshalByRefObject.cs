using System;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Base of the records and APIs handed to plugins: they cross into a plugin's AppDomain by
	/// reference, so every call runs on the one object in DrataRa's domain.
	/// </summary>
	public abstract class CMarshalByRefObject : MarshalByRefObject
	{
	}
}

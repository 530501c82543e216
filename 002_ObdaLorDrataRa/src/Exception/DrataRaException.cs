/*
 * Exception base for this assembly's errors: its non-serialization constructors are internal, so
 * other assemblies can catch it but cannot create it.
 */
using System;
using System.Runtime.Serialization;

namespace ObdaLor.DrataRa.Exception
{
	[Serializable()]
	public class DrataRaException: ApplicationException
	{
		internal DrataRaException() : base() {}
		internal DrataRaException(string sMessage): base(sMessage) {}
		internal DrataRaException(string sMessage, System.Exception exInner): base(sMessage, exInner) {}
		/// <summary>
		/// Needed so a serialized instance can be rebuilt by the runtime's deserializer.
		/// </summary>
		protected DrataRaException(SerializationInfo info, StreamingContext context): base(info, context) {}

	}
}

/*
 * Derives from DrataRaException, so a handler catching DrataRaException also catches this; it too
 * can only be created inside this assembly.
 */
using System;
using System.Runtime.Serialization;

namespace ObdaLor.DrataRa.Exception
{
	[Serializable()]
	public class DrataRaSecurityException: DrataRaException
	{
		internal DrataRaSecurityException() : base() {}
		internal DrataRaSecurityException(string sMessage): base(sMessage) {}
		protected DrataRaSecurityException(SerializationInfo info, StreamingContext context): base(info, context) {}
	}
}

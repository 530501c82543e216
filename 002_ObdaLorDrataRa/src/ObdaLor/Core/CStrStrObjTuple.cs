/*
 * Serializable holder of two strings and one object, whose public fields stay writable after
 * construction.
 */
using System;

namespace ObdaLor.Core
{
	[Serializable()]
	public class CStrStrObjTuple
	{
		public string sFirst;
		public string sSecond;
		public object oThird;

		public CStrStrObjTuple(string sFirst, string sSecond, object oThird)
		{
			this.sFirst = sFirst;
			this.sSecond = sSecond;
			this.oThird = oThird;
		}
	}
}

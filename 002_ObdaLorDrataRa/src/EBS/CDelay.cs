/*
 * Holds one delay record (a date, a reason and a FixFor index) and writes it as a <delay> XML
 * element to the current response. Delays are ordered by date alone through CompareTo. Max uses
 * that order to pick the later of two delays, and Array.Sort uses it when CSimulation sorts its
 * delays. The internal and parameterless serializers both forward to the explicit interface
 * method, with null meaning every field.
 */
namespace ObdaLor.DrataRa.EBS
{
    using System;
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;
    using ObdaLor.Core;

    [Serializable()]
    [CodeGenerator("xmlserializable", "delay")]
        public class CDelay: System.IComparable
        , IXmlSerializable

    {
    		
			// These are field names.

		[ConvertToProperty()]
        private DateTime m_dt;
        public DateTime dt
        {
            get
            {
                return m_dt;
            }
            set
            {
                m_dt = value;
            }
        }
		[ConvertToProperty()]
        [XmlSerializedWithCStr()]
        private DelayReason m_nReason;
        public DelayReason nReason
        {
            get
            {
                return m_nReason;
            }
            set
            {
                m_nReason = value;
            }
        }
		[ConvertToProperty()]
        private int m_ixFixForDelaying;
        public int ixFixForDelaying
        {
            get
            {
                return m_ixFixForDelaying;
            }
            set
            {
                m_ixFixForDelaying = value;
            }
        }
		internal CDelay(DateTime dt, DelayReason nReason, int ixFixForDelaying)
		{
			this.dt = dt;
			this.nReason = nReason;
			this.ixFixForDelaying = ixFixForDelaying;
		}

		/// <summary>
		/// Compares by dt only, so two delays on the same date return 0 whatever their reason or
		/// FixFor index. The argument must be a non-null CDelay: the cast throws for other types,
		/// and reading d.dt throws for null.
		/// </summary>
		public int CompareTo(object o)
		{
			int CompareTo = 0;
			CDelay d = (CDelay)o;
			if (dt == d.dt)
			{
				CompareTo = 0;
			}
			else if (dt < d.dt)
			{
				CompareTo = -1;
			}
			else
				CompareTo = 1;
			return CompareTo;
		}
		/// <summary>
		/// This function is deprecated.  Use a struct of the type to be serialized
		/// and the serialization wizard instead.
		/// </summary>
		/// <param name="rgFieldNames"></param>
		/// <remarks>
		/// Only data members should be serialized in the actual value.
		/// </remarks>
		[Picture()]
		internal void XmlSerialize([Optional]string[] rgFieldNames)
		{
            // The full serializer is an explicit interface implementation, so it can only be
            // reached through an interface-typed reference; this cast is how the internal overload
            // calls it.
            IXmlSerializable icompat = (IXmlSerializable)this;
            icompat.XmlSerialize(rgFieldNames);
		}
        void IXmlSerializable.XmlSerialize() { XmlSerialize(null); }
		/// <summary>
		/// This impliments <see cref="IXmlSerializable"/> for CDelay.
		/// </summary>
		/// <param name="rgFieldNames"></param>
		/// <remarks>
		/// Serialized as:
		/// <delay>
		///		<dt>date</dt>
		///		<reason>int</reason>
		///		<ixFixForDelaying>int</ixFixForDelaying>
		/// </delay>
		///
		/// </remarks>
		[Picture()]
		void IXmlSerializable.XmlSerialize([Optional] string[] rgFieldNames)
		{
			if (null == rgFieldNames)
			{
				rgFieldNames =  null;
			}
			
			if (rgFieldNames == null)
			{
				rgFieldNames = new string[] { "dt", "nReason", "ixFixForDelaying"};
			}
			__Global.__Current.Response.Write("<delay>");
			
			// Records each name once it has been written, so a name repeated in the list is output
			// only once, and names the switch does not match write nothing. Fields appear in the
			// caller's order, e.g. {"nReason","dt","nReason"} writes nReason and then dt.
			Wasabi.Runtime.WasabiDictionary<bool> has = new Wasabi.Runtime.WasabiDictionary<bool>();
			foreach (string sFieldName in rgFieldNames)
			{
				if (!has[sFieldName])
				{
					has[sFieldName] = true;
					
					// build the code to output per-class
					switch (sFieldName)
					{
						case "dt":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("dt",   (object)dt));
							break;
						case "nReason":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("nReason", Conversion.CStr(nReason)));
							break;
						case "ixFixForDelaying":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixFixForDelaying",   (object)ixFixForDelaying));
							break;
					}
				}
			}
			__Global.__Current.Response.Write("</delay>");
		}
		/// <summary>
		/// Ties go to delay1, since CompareTo returns 0 and 0 &gt;= 0. delay1 must not be null.
		/// </summary>
		public static CDelay Max(CDelay delay1, CDelay delay2)
		{
			return (delay1.CompareTo(delay2) >= 0) ? delay1 : delay2;
		}
	}
}

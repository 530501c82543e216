/*
 * Packages one simulation result for a FixFor and a person: hour figures, delays, end dates and
 * warnings. It also holds date-sorted copies of the delays and end dates and a validity flag. The
 * constructor stores the caller's arrays, builds the sorted copies and derives fValid from the
 * unsorted end dates. The setters do not recompute any of these, so they stay as set at
 * construction unless assigned directly. The object is written as a <simulation> element to the
 * current response, through the same field-list serializer that CDelay uses.
 */
namespace ObdaLor.DrataRa.EBS
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;
    using ObdaLor.Core;

    [Serializable()]
    [CodeGenerator("xmlserializable", "simulation")]
        public class CSimulation
        : IXmlSerializable
    {
		// These are field names.

		[ConvertToProperty()]
        private int m_ixFixFor;
        public int ixFixFor
        {
            get
            {
                return m_ixFixFor;
            }
            set
            {
                m_ixFixFor = value;
            }
        }
		[ConvertToProperty()]
        private int m_ixPerson;
        public int ixPerson
        {
            get
            {
                return m_ixPerson;
            }
            set
            {
                m_ixPerson = value;
            }
        }
		[ConvertToProperty()]
        private int m_ixProjectPercentTime;
        public int ixProjectPercentTime
		{
			get
			{
                return m_ixProjectPercentTime;
			}
			set
			{
                m_ixProjectPercentTime = value;
			}
		}
		[ConvertToProperty()]
        private CDelay[] m_rgdelay;
        public CDelay[] rgdelay
		{
			get
			{
                return m_rgdelay;
			}
			set
			{
                m_rgdelay = value;
			}
		}
		[ConvertToProperty()]
        private DateTime[] m_rgdtEnd;
        public DateTime[] rgdtEnd
		{
			get
			{
                return m_rgdtEnd;
			}
			set
			{
                m_rgdtEnd = value;
			}
		}
		[ConvertToProperty()]
        private double[] m_rghr;
        public double[] rghr
		{
			get
			{
                return m_rghr;
			}
			set
			{
                m_rghr = value;
			}
		}
		[ConvertToProperty()]
        private CSetCWarning m_setwarning;
        public CSetCWarning setwarning
		{
			get
			{
                return m_setwarning;
			}
			set
			{
                m_setwarning = value;
			}
		}
		[ConvertToProperty()]
        private CDelay[] m_rgdelaySorted;
        public CDelay[] rgdelaySorted
		{
			get
			{
                return m_rgdelaySorted;
			}
			set
			{
                m_rgdelaySorted = value;
			}
		}
		[ConvertToProperty()]
        private DateTime[] m_rgdtEndSorted;
        public DateTime[] rgdtEndSorted
		{
			get
			{
                return m_rgdtEndSorted;
			}
			set
			{
                m_rgdtEndSorted = value;
			}
		}
		[ConvertToProperty()]
        private bool m_fValid;
        public bool fValid
		{
			get
			{
                return m_fValid;
			}
			set
			{
                m_fValid = value;
			}
		}


        internal CSimulation(int ixFixFor, int ixPerson, int ixProjectPercentTime, double[] rghr, CDelay[] rgdelay, DateTime[] rgdtEnd, CSetCWarning setwarning)
        {
            // The parameters below replace these empty defaults. The arrays are stored by
            // reference, so later changes by the caller show up in rgdelay, rgdtEnd and rghr but
            // not in the sorted copies.
            m_rgdelay = new CDelay[0];
            m_rgdtEnd = new DateTime[0];
            m_rghr = new double[0];
            m_rgdelaySorted = new CDelay[0];
            m_rgdtEndSorted = new DateTime[0];

			this.ixFixFor = ixFixFor;
			this.ixPerson = ixPerson;
			this.ixProjectPercentTime = ixProjectPercentTime;
			this.rghr = rghr;
			this.rgdelay = rgdelay;
			this.rgdtEnd = rgdtEnd;
			this.setwarning = setwarning;

			// Each sorted array is sized one past the source's upper bound, that is, to its
			// length. It is then filled by copy and sorted in place: end dates ascending, and
			// delays by CDelay.CompareTo, which looks at the date alone. Delays on the same date
			// therefore end up in no defined order among themselves.
			rgdtEndSorted = new DateTime[1 + Information.UBound(this.rgdtEnd, null)];
			rgdelaySorted = new CDelay[1 + Information.UBound(this.rgdelay, null)];
			this.rgdtEnd.CopyTo(rgdtEndSorted, 0);
			this.rgdelay.CopyTo(rgdelaySorted, 0);
            Array.Sort<DateTime>(rgdtEndSorted);
            Array.Sort<CDelay>(rgdelaySorted);
        
			// fValid needs a non-empty end-date list whose first unsorted entry is not
			// vbInvalidDate; later entries are not checked. E.g. {} and {invalid, d} give false,
			// while {d, invalid} gives true.
			fValid = (Information.LBound(this.rgdtEnd, null) <= Information.UBound(this.rgdtEnd, null) && this.rgdtEnd[Information.LBound(rgdtEnd, null)] != Information.vbInvalidDate);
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
            // Goes through the interface because the full serializer is an explicit
            // implementation.
            IXmlSerializable icompat = (IXmlSerializable)this;
            icompat.XmlSerialize(rgFieldNames);
		}
        void IXmlSerializable.XmlSerialize() { XmlSerialize(null); }
		/// <summary>
		/// This impliments <see cref="IXmlSerializable"/> for CSimulation.
		/// </summary>
		/// <param name="rgFieldNames"></param>
		/// <remarks>
		/// Serialized as:
		/// <simulation>
		///		<ixFixFor>int</ixFixFor>
		///		<ixPerson>int</ixPerson>
		///		<ixProjectPercentTime>int</ixProjectPercentTime>
		///		<rgdelay>delay[]</rgdelay>
		///		<rgdtEnd>date[]</rgdtEnd>
		///		<rghr>double[]</rghr>
		///		<setwarning>set</setwarning>
		///		<rgdelaySorted>delay[]</rgdelaySorted>
		///		<rgdtEndSorted>date[]</rgdtEndSorted>
		///		<fValid>bool</fValid>
		/// </simulation>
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
				// Null means all ten fields, in declaration order.
				rgFieldNames = new string[] { "ixFixFor", "ixPerson", "ixProjectPercentTime", "rgdelay", "rgdtEnd", "rghr", "setwarning", "rgdelaySorted", "rgdtEndSorted", "fValid"};
			}
			__Global.__Current.Response.Write("<simulation>");
			
			Wasabi.Runtime.WasabiDictionary<bool> has = new Wasabi.Runtime.WasabiDictionary<bool>();
			// Duplicate names are written once and unknown names are skipped. Array fields and
			// setwarning are handed whole to XmlEscapeForSerialization, while the scalar fields
			// are boxed as object.
			foreach (string sFieldName in rgFieldNames)
			{
				if (!has[sFieldName])
				{
					has[sFieldName] = true;
					
					// build the code to output per-class
					switch (sFieldName)
					{
						case "ixFixFor":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixFixFor",   (object)ixFixFor));
							break;
						case "ixPerson":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixPerson",   (object)ixPerson));
							break;
						case "ixProjectPercentTime":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixProjectPercentTime",   (object)ixProjectPercentTime));
							break;
						case "rgdelay":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("rgdelay",   rgdelay));
							break;
						case "rgdtEnd":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("rgdtEnd",   rgdtEnd));
							break;
						case "rghr":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("rghr",   rghr));
							break;
						case "setwarning":
							// A null setwarning is passed as it is; the constructor does not
							// replace it with an empty set.
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("setwarning",   setwarning));
							break;
						case "rgdelaySorted":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("rgdelaySorted",   rgdelaySorted));
							break;
						case "rgdtEndSorted":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("rgdtEndSorted",   rgdtEndSorted));
							break;
						case "fValid":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("fValid",   (object)fValid));
							break;
					}
				}
			}
			__Global.__Current.Response.Write("</simulation>");
		}
	}
}

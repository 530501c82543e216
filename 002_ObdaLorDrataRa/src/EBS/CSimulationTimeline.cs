namespace ObdaLor.DrataRa.EBS
{
	using System;
	using System.Runtime.InteropServices;
    using Wasabi.Runtime;
    using ObdaLor.Core;

    /// <summary>
    /// The simulations for one person and one project percentage, written as a simulationTimeline
    /// element.
    /// </summary>
    [Serializable()]
    [CodeGenerator("xmlserializable", "simulationTimeline")]
        public class CSimulationTimeline
        : IXmlSerializable
    {
		// These are field names.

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
        private CSimulation[] m_rgsim;
		public CSimulation[] rgsim
		{
			get
			{
                return m_rgsim;
			}
			set
			{
                m_rgsim = value;
			}
		}

        internal CSimulationTimeline(int ixPerson, int ixProjectPercentTime, CSimulation[] rgsim)
        {
            // The empty array is replaced by the argument, so a null rgsim leaves the property
            // null.
            m_rgsim = new CSimulation[0];
			this.ixPerson = ixPerson;
			this.ixProjectPercentTime = ixProjectPercentTime;
			this.rgsim = rgsim;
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
            IXmlSerializable icompat = (IXmlSerializable)this;
            icompat.XmlSerialize(rgFieldNames);
		}
        void IXmlSerializable.XmlSerialize() { XmlSerialize(null); }
		/// <summary>
		/// This impliments <see cref="IXmlSerializable"/> for CSimulationTimeline.
		/// </summary>
		/// <param name="rgFieldNames"></param>
		/// <remarks>
		/// Serialized as:
		/// <simulationTimeline>
		///		<ixPerson>int</ixPerson>
		///		<ixProjectPercentTime>int</ixProjectPercentTime>
		///		<rgsim>simulation[]</rgsim>
		/// </simulationTimeline>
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
				// No field list means the person, the percentage and the simulations, in that
				// order.
				rgFieldNames = new string[] { "ixPerson", "ixProjectPercentTime", "rgsim"};
			}
			__Global.__Current.Response.Write("<simulationTimeline>");
			
			Wasabi.Runtime.WasabiDictionary<bool> has = new Wasabi.Runtime.WasabiDictionary<bool>();
			foreach (string sFieldName in rgFieldNames)
			{
				// A field named more than once is written once, keeping the element well formed
				// for readers expecting unique children.
				if (!has[sFieldName])
				{
					has[sFieldName] = true;
					
					// build the code to output per-class
					switch (sFieldName)
					{
						case "ixPerson":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixPerson",   (object)ixPerson));
							break;
						case "ixProjectPercentTime":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixProjectPercentTime",   (object)ixProjectPercentTime));
							break;
						case "rgsim":
							// The simulation array is written as one field; each element
							// serializes by its own rules.
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("rgsim",   rgsim));
							break;
					}
				}
			}
			__Global.__Current.Response.Write("</simulationTimeline>");
		}
	}
}

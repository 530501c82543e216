/*
 * Represents one warning as a reason for a person and, optionally, a project, with equality
 * defined over exactly those three values so that CSetCWarning can remove duplicates. A missing
 * project becomes 0, so a warning built without a project equals one built with project 0. It
 * serializes as an <ebsWarning> element, with the reason written through CStr.
 */
namespace ObdaLor.DrataRa.EBS
{
	using System;
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;
    using ObdaLor.Core;

    [Serializable()]
    [CodeGenerator("xmlserializable", "ebsWarning")]
        public class CWarning
        : IXmlSerializable
	{
		// These are field names.

		[ConvertToProperty()]
        [XmlSerializedWithCStr()]
        private WarningReason m_nReason;
        public WarningReason nReason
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
        private int m_ixProject;
        public int ixProject
        {
            get
            {
                return m_ixProject;
            }
            set
            {
                m_ixProject = value;
            }
        }

		// Constructors

		public CWarning(WarningReason nReason, int ixPerson)
			: this(nReason, ixPerson, null)
		{
		}

		public CWarning(WarningReason nReason, int ixPerson, [Optional] int? ixProject)
		{
			// Null, whether from the two-argument constructor or an omitted argument, maps to 0.
			if (!ixProject.HasValue)
			{
				ixProject = 0;
			}
			this.nReason = nReason;
			this.ixPerson = ixPerson;
			this.ixProject = ixProject.Value;
		}

		public override int GetHashCode()
		{
			int GetHashCode = 0;
			int iRet = 0;
			// Packs project, person and reason into one int: project 3, person 42 and reason 2
			// give 300000 + 420 + 2 = 300422. Equal warnings always get equal hashes, because all
			// three values feed both this method and Equals. Different warnings can collide once a
			// reason value reaches 10 or a person index reaches 10000.
			iRet = this.ixProject * 100000 + this.ixPerson * 10 + Conversion.CLng(this.nReason);
			GetHashCode = iRet.GetHashCode();
			return GetHashCode;
		}

		public override bool Equals(object o)
		{
			bool Equals = false;
			// The argument must be a non-null CWarning: other types throw on the cast, and null
			// throws when its fields are read.
			CWarning x = (CWarning)o;
			Equals = ixPerson == x.ixPerson && nReason == x.nReason && ixProject == x.ixProject;
			return Equals;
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
		/// This impliments <see cref="IXmlSerializable"/> for CWarning.
		/// </summary>
		/// <param name="rgFieldNames"></param>
		/// <remarks>
		/// Serialized as:
		/// <ebsWarning>
		///		<nReason>int</nReason>
		///		<ixPerson>int</ixPerson>
		///		<ixProject>int</ixProject>
		/// </ebsWarning>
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
				// Null means all three fields in declaration order. Duplicate names are written
				// once, and unknown ones produce nothing.
				rgFieldNames = new string[] { "nReason", "ixPerson", "ixProject"};
			}
			__Global.__Current.Response.Write("<ebsWarning>");
			
			Wasabi.Runtime.WasabiDictionary<bool> has = new Wasabi.Runtime.WasabiDictionary<bool>();
			foreach (string sFieldName in rgFieldNames)
			{
				if (!has[sFieldName])
				{
					has[sFieldName] = true;
					
					// build the code to output per-class
					switch (sFieldName)
					{
						case "nReason":
							// The reason is written as its CStr text rather than as a boxed value,
							// matching the XmlSerializedWithCStr mark on the field.
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("nReason", Conversion.CStr(nReason)));
							break;
						case "ixPerson":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixPerson",   (object)ixPerson));
							break;
						case "ixProject":
							__Global.__Current.Response.Write(__Global.__Current.XmlEscapeForSerialization("ixProject",   (object)ixProject));
							break;
					}
				}
			}
			__Global.__Current.Response.Write("</ebsWarning>");
		}
	}
}

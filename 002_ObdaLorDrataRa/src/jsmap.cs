/*
 * Defines two records that write themselves to the HTTP response as JavaScript object literals: a
 * bug view map with a command, an integer event code and sixteen other text fields, and a bug
 * field map with a name and two type strings. Each public Serialize casts the object to
 * IJSSerializable and calls the explicit interface method, which writes a TypeName entry naming
 * the class and then every field in declaration order, each passed through EscapeForSerialization.
 * CBugViewMap also offers GetField to fetch a field by name.
 */
namespace ObdaLor.DrataRa
{
	using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Wasabi.Runtime;

    #region Standard Wasabi Types
    /// <summary>
    /// Field order matches the constructor, GetField and the written output, so a new field needs
    /// adding in all of them.
    /// </summary>
    [CodeGenerator("Serializable")]
    [CodeGenerator("FieldLookup")]
    internal class CBugViewMap : IJSSerializable
    {    
        public string sCmd;
		public int evt;
		public string sView;
		public string sText;
		public string sEdit;
		public string sEditNoResolve;
		public string sPublicEdit;
		public string sEmail;
		public string sPerson;
		public string sStatus;
		public string sCat;
		public string sSubject;
		public string sTo;
		public string sEvent;
		public string sDups;
		public string sOk;
		public string sFile;
		public string sTags;

        /// <summary>
        /// Takes every field positionally in declaration order; most neighbouring parameters are
        /// strings, so swapping two arguments still compiles.
        /// </summary>
        internal CBugViewMap(string sCmd, int evt, string sView, string sText, string sEdit, string sEditNoResolve, string sPublicEdit, string sEmail, string sPerson, string sStatus, string sCat, string sSubject, string sTo, string sEvent, string sDups, string sOk, string sFile, string sTags)
        {
            this.sCmd = sCmd;
			this.evt = evt;
			this.sView = sView;
			this.sText = sText;
			this.sEdit = sEdit;
			this.sEditNoResolve = sEditNoResolve;
			this.sPublicEdit = sPublicEdit;
			this.sEmail = sEmail;
			this.sPerson = sPerson;
			this.sStatus = sStatus;
			this.sCat = sCat;
			this.sSubject = sSubject;
			this.sTo = sTo;
			this.sEvent = sEvent;
			this.sDups = sDups;
			this.sOk = sOk;
			this.sFile = sFile;
			this.sTags = sTags;
        }

		[Picture]
		internal void Serialize()
		{
			// Going through the interface reference reaches the explicit implementation; calling
			// Serialize on this directly would recurse into this same method.
			IJSSerializable self;
			self = this;
			self.Serialize();
		}

		/// <summary>
		/// Returns a field's value by its exact name; evt is converted with CStr, the rest are
		/// returned as stored.
		/// </summary>
		internal string GetField(string s)
        {
            string result;

            switch(s)
            {
                case "sCmd":
					result = sCmd;
				break;
				case "evt":
					result = Conversion.CStr(evt);
				break;
				case "sView":
					result = sView;
				break;
				case "sText":
					result = sText;
				break;
				case "sEdit":
					result = sEdit;
				break;
				case "sEditNoResolve":
					result = sEditNoResolve;
				break;
				case "sPublicEdit":
					result = sPublicEdit;
				break;
				case "sEmail":
					result = sEmail;
				break;
				case "sPerson":
					result = sPerson;
				break;
				case "sStatus":
					result = sStatus;
				break;
				case "sCat":
					result = sCat;
				break;
				case "sSubject":
					result = sSubject;
				break;
				case "sTo":
					result = sTo;
				break;
				case "sEvent":
					result = sEvent;
				break;
				case "sDups":
					result = sDups;
				break;
				case "sOk":
					result = sOk;
				break;
				case "sFile":
					result = sFile;
				break;
				case "sTags":
					result = sTags;
				break;
				// Unknown names, including differently cased ones, give null rather than throwing.
				default:
                    result = null;
                break;
            }

            return result;
        }
	
		[Picture]
		void IJSSerializable.Serialize()
		{
			// Keys are unquoted, so the output is a JavaScript literal rather than strict JSON;
			// TypeName comes first and names the full class.
			__Global.__Current.Response.Write("{TypeName:'ObdaLor.DrataRa.CBugViewMap'");
// Each key starts with a comma because TypeName already opened the object, so no field needs a
// first-item check.
__Global.__Current.Response.Write(",sCmd:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sCmd));
__Global.__Current.Response.Write(",evt:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(evt));
__Global.__Current.Response.Write(",sView:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sView));
__Global.__Current.Response.Write(",sText:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sText));
__Global.__Current.Response.Write(",sEdit:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sEdit));
__Global.__Current.Response.Write(",sEditNoResolve:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sEditNoResolve));
__Global.__Current.Response.Write(",sPublicEdit:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sPublicEdit));
__Global.__Current.Response.Write(",sEmail:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sEmail));
__Global.__Current.Response.Write(",sPerson:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sPerson));
__Global.__Current.Response.Write(",sStatus:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sStatus));
__Global.__Current.Response.Write(",sCat:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sCat));
__Global.__Current.Response.Write(",sSubject:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sSubject));
__Global.__Current.Response.Write(",sTo:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sTo));
__Global.__Current.Response.Write(",sEvent:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sEvent));
__Global.__Current.Response.Write(",sDups:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sDups));
__Global.__Current.Response.Write(",sOk:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sOk));
__Global.__Current.Response.Write(",sFile:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sFile));
__Global.__Current.Response.Write(",sTags:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sTags));
// This brace ends the literal; any new field must be written before it.
__Global.__Current.Response.Write("}");
		}
    }

	/// <summary>
	/// Unlike CBugViewMap it has no FieldLookup generator and no GetField, so its fields are read
	/// directly or only seen once serialized.
	/// </summary>
	[CodeGenerator("Serializable")]
    internal class CBugFieldMap : IJSSerializable
    {    
        public string sName;
		public string sPublicType;
		public string sType;

        internal CBugFieldMap(string sName, string sPublicType, string sType)
        {
            this.sName = sName;
			this.sPublicType = sPublicType;
			this.sType = sType;
        }

		[Picture]
		internal void Serialize()
		{
			// The same interface detour as in CBugViewMap reaches the explicit method without
			// recursing into this one.
			IJSSerializable self;
			self = this;
			self.Serialize();
		}

		[Picture]
		void IJSSerializable.Serialize()
		{
			// Writes TypeName, then sName, sPublicType and sType in that order, each escaped.
			__Global.__Current.Response.Write("{TypeName:'ObdaLor.DrataRa.CBugFieldMap'");
__Global.__Current.Response.Write(",sName:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sName));
__Global.__Current.Response.Write(",sPublicType:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sPublicType));
__Global.__Current.Response.Write(",sType:");
__Global.__Current.Response.Write(__Global.__Current.EscapeForSerialization(sType));
__Global.__Current.Response.Write("}");
		}
    }	 
	#endregion    
}

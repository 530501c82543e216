/*
 * Holds one named query parameter as a name, a value and a type code; Clone copies the three
 * fields, so both copies share the same value object.
 */
using System;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Api;
using Wasabi.Runtime;
namespace ObdaLor.DrataRa.Database
{
    [Serializable]
    internal class CNamedQueryParam
    {
        public string sName;
        public object value;
        public string sType;
        internal CNamedQueryParam(string sName, object value, string sType)
        {
            this.sName = sName;
            this.value = value;
            this.sType = sType;
        }
        internal CNamedQueryParam Clone()
        {
            return new CNamedQueryParam(this.sName, this.value, this.sType);
        }
    }
}

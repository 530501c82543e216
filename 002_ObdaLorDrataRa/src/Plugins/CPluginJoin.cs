/*
 * Wraps an inner DrataRa.CPluginJoin and reads and writes plugin fields in the inner object's
 * dictionary. Each field is keyed by plugin id and key.
 */
using System;
using Wasabi.Runtime;
using System.Runtime.CompilerServices;

namespace ObdaLor.DrataRa.Plugins
{
  [Serializable]
  [CodeGenerator("proxy", "ObdaLor.DrataRa.CPluginJoin")]
  internal class CPluginJoin
  {
    private WasabiDictionary<object> dict;
    internal DrataRa.CPluginJoin inner;
    
    internal CPluginJoin(DrataRa.CPluginJoin cpluginjoin)
    {
      this.inner = cpluginjoin;
      // InitFields takes the inner object's dictionary, so GetField and SetField work only once
      // this has run.
      this.InitFields();
    }
    
    internal void InitFields()
    {
      this.dict = this.inner.dict;
    }
    
    internal object GetField(string sPluginId, string sKey)
    {
      return this.dict[this.FieldName(sPluginId, sKey)];
    }
    
    /// <summary>
    /// Writes to the dictionary held here first, then passes the same plugin id, key and value on
    /// to the inner object's SetField.
    /// </summary>
    internal void SetField(string sPluginId, string sKey, object vValue)
    {
      this.dict[this.FieldName(sPluginId, sKey)] = vValue;
      this.inner.SetField(sPluginId, sKey, vValue);
    }
    
    /// <summary>
    /// Plugin "Foo" with key "Bar" becomes "plugin_foo_bar", so lookups ignore case.
    /// </summary>
    private string FieldName(string sPluginId, string sKey)
    {
      return Strings.LCase("Plugin_" + sPluginId + "_" + sKey);
    }
  }
}

/*
 * Gives plugins read access to request parameters, uploaded files and a few request flags, passing
 * most calls on to an inner DrataRa.CPluginRequest. The parameter dictionary and prefix are
 * fetched from the inner object the first time the indexer or Contains runs. Every name is then
 * checked against the plugin prefix unless the inner request allows generic parameters. Lookups
 * lowercase the name.
 */
using System;
using System.Collections;
using System.Web;
using Wasabi.Runtime;
using System.Runtime.CompilerServices;

namespace ObdaLor.DrataRa.Plugins
{
  [Serializable]
  [CodeGenerator("proxy", "ObdaLor.DrataRa.CPluginRequest")]
  public class CPluginRequest
  {
    private IDictionary dict;
    
    private string sPrefix;
    
    internal DrataRa.CPluginRequest inner;
    
    /// <summary>
    /// Filled once, on the first read of Keys; later calls return the same array even if the inner
    /// request changes.
    /// </summary>
    private string[] m_cacheKeys;
    
    private bool f_cacheKeys;
    
    internal CPluginRequest(DrataRa.CPluginRequest cpluginrequest)
    {
      this.dict = null;
      this.m_cacheKeys = new string[0];
      this.f_cacheKeys = false;
      this.inner = cpluginrequest;
      this.InitFields();
    }
    
    public string this[string sParam]
    {
      get
      {
        string Return = null;
        // The prefix is loaded together with the dictionary, which is why the name check comes
        // after this step.
        if (this.dict == null)
        {
          this.dict = this.inner.ToDictionary();
          this.sPrefix = this.inner.sPrefix;
        }
        this.AssertSafeParameterName(sParam);
        // Keys are lowercased before lookup, so "Foo" and "foo" read the same entry; a missing
        // name gives null instead of an exception.
        if (this.dict.Contains(Strings.LCase(sParam)))
        {
          Return = Conversion.CStr(this.dict[Strings.LCase(sParam)]);
        }
        else
        {
          Return = null;
        }
        return Return;
      }
    }
    
    public bool IsLocal
    {
      get
      {
        return this.inner.IsLocal;
      }
    }
    
    public string[] Keys
    {
      get
      {
        string[] Return = null;
        if (!this.f_cacheKeys)
        {
          this.m_cacheKeys = this.inner.Keys;
          this.f_cacheKeys = true;
        }
        Return = this.m_cacheKeys;
        return Return;
      }
    }
    
    public bool IsAjax
    {
      get
      {
        return this.inner.IsAjax;
      }
    }
    
    /// <summary>
    /// Throws ArgumentException unless the inner request allows generic plugin parameters.
    /// </summary>
    public string RawPost()
    {
      string Return = null;
      if (this.inner.AllowGenericPluginParameters())
      {
        Return = this.inner.RawPost();
      }
      else
      {
        throw new ArgumentException("RawPost can only be accessed on plugin specific pages.");
      }
      return Return;
    }
    
    public bool Contains(string sParam)
    {
      bool Return = false;
      if (this.dict == null)
      {
        this.dict = this.inner.ToDictionary();
        this.sPrefix = this.inner.sPrefix;
      }
      this.AssertSafeParameterName(sParam);
      Return = this.dict.Contains(Strings.LCase(sParam));
      return Return;
    }
    
    /// <summary>
    /// Checks sParam against sPrefix, so it depends on the prefix already having been loaded by the
    /// indexer or Contains.
    /// </summary>
    internal void AssertSafeParameterName(string sParam)
    {
      if (!this.inner.AllowGenericPluginParameters() && !__Global.__Current.StartsWith(sParam, this.sPrefix))
      {
        throw new ArgumentException("Plugin request parameters must begin with the plugin prefix returned by CPluginApi.PluginPrefix.", "sParam");
      }
    }
    
    private void InitFields()
    {
    }
    
    /// <summary>
    /// Unlike the indexer, this does not check the name against the plugin prefix.
    /// </summary>
    public CPluginPostFile GetFile(string sParam)
    {
      CPluginPostFile postFile = null;
      CPluginPostFile Return = null;
      postFile = this.inner.GetFile(sParam);
      Return = postFile;
      return Return;
    }
  }
}

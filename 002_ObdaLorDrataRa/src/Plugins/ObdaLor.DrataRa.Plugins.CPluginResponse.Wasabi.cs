/*
 * Passes a plugin's response settings and actions on to an inner DrataRa.CPluginResponse. The
 * content type, encoding, redirects and headers are all read or set on the inner object, and
 * nothing is stored in this wrapper.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa.Plugins
{
  [Serializable]
  [CodeGenerator("proxy", "ObdaLor.DrataRa.CPluginResponse")]
  public class CPluginResponse
  {
    internal DrataRa.CPluginResponse inner;
    
    internal CPluginResponse(DrataRa.CPluginResponse cpluginresponse)
    {
      this.inner = cpluginresponse;
      this.InitFields();
    }
    
    public string ContentType
    {
      get
      {
        return this.inner.ContentType;
      }
      set
      {
        this.inner.ContentType = value;
      }
    }
    
    public Encoding ContentEncoding
    {
      get
      {
        return this.inner.ContentEncoding;
      }
      set
      {
        this.inner.ContentEncoding = value;
      }
    }
    
    private void InitFields()
    {
    }
    
    public void Redirect(string sUrl)
    {
      this.inner.Redirect(sUrl);
    }
    
    public void AddHeader(string sName, string sValue)
    {
      this.inner.AddHeader(sName, sValue);
    }
  }
}

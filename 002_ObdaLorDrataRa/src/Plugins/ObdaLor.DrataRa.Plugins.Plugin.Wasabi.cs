/*
 * Abstract base class for plugins. It keeps the CPluginApi given at construction and exposes it to
 * subclasses through the protected api property.
 */
using System;
using Wasabi.Runtime;
using System.Runtime.CompilerServices;

namespace ObdaLor.DrataRa.Plugins
{
  public abstract class Plugin : MarshalByRefObject
  {
    [ConvertToProperty]
    private Api.CPluginApi m_api;
    
    protected Plugin(Api.CPluginApi api)
    {
      this.api = api;
    }
    
    protected Api.CPluginApi api
    {
      get
      {
        return this.m_api;
      }
      set
      {
        this.m_api = value;
      }
    }
  }
}

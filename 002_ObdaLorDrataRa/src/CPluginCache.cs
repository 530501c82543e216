/*
 * Holds one snapshot of the available plugins and hands out plugin objects on demand. CPluginCache
 * keeps the plugin list, a map from full interface names to plugins, and a table of the app
 * domains plugins run in. PluginByIx, PluginById and PluginsForInterface read that snapshot, while
 * GetInstance creates plugin objects through CreateInstance and memoizes them per request.
 * CRefCounter is shared by caches using the same domains: building a cache with a counter
 * increments it, ReleaseAppDomain decrements it, and at zero the collect callback runs once.
 * Several members fill private lazy fields on first use.
 */
using System.Collections;
using ObdaLor.AppDomainTools;
using Wasabi.Runtime;
using Strings = Wasabi.Runtime.Strings;
using System;
using ObdaLor.DrataRa.Api;
using ObdaLor.DrataRa.Plugins.Api;
using ObdaLor.DrataRa.Plugins;
using ObdaLor.Core;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa
{

    // Reference counter to know when to unload an appdomain
    // Always call Decrement when finished with the object, or else the resource will never unload.
    // Always call increment before making the object visible to another context.
    // This is all necessary because wasabi doesn't have try-finally.
    
    internal class CRefCounter
    {
        /// <summary>
        /// Guards c and fCollected so that a decrement reaching zero and a concurrent increment
        /// cannot both proceed.
        /// </summary>
        object oLock;
        /// <summary>
        /// Callback given obj once, when the count first drops back to zero.
        /// </summary>
        Wasabi.Runtime.Functional.Sub<object> fxCollect;
        object obj;
        int c;
        /// <summary>
        /// Once set, the counter is finished: any further Increment or Decrement throws.
        /// </summary>
        bool fCollected;
        
        /// <summary>
        /// The count starts at 0, so the first owner must call Increment before any Decrement.
        /// </summary>
        public CRefCounter(object obj, Wasabi.Runtime.Functional.Sub<object> fxCollect)
        {
            oLock = new object();
            c = 0;
            fCollected = false;
            this.obj = obj;
            this.fxCollect = fxCollect;
        }
        
        
        public void Increment()
        {
            lock (oLock)
            {
                if (fCollected)
                {
                    throw new System.Exception("Attempted to increment reference count on collected resource");
                }
                // Example: two caches sharing one counter each increment, giving 2; the first
                // Decrement leaves 1 and nothing is collected.
                c = c + 1;
            }
        }

        public void Decrement()
        {
            lock (oLock)
            {
                if (fCollected)
                {
                    throw new System.Exception("Attempted to decrement reference count on collected resource");
                }
                // Continuing the example, the second Decrement gives 0, which marks the counter
                // collected and runs the callback.
                c = c - 1;
                if (c == 0)
                {
                    fCollected = true;
                    // Runs while the lock is still held, so every later Increment or Decrement
                    // waits until the callback has returned and then throws.
                    fxCollect(obj);
                }
            }
        }
    }


    // Hold assembly in memory so that plugins live as long as the cache
    internal class CLoadedAssembly
    {
        public ObdaLor.Plugins.PluginAssemblyProxy assemblyProxy;
        public string sAssemblyPath;
        public CLoadedAssembly(ObdaLor.Plugins.PluginAssemblyProxy assemblyProxy, string sAssemblyPath)
        {
            this.assemblyProxy = assemblyProxy;
            this.sAssemblyPath = sAssemblyPath;
        }
    }

    // One cache for many requests.  Represents all the plugins available at a moment in time.
    // Once created, it's immutable.
    internal class CPluginCache
    {
        
        public const string DISABLE_PLUGINS_REGISTRY_KEY = "fDisablePlugins";

        /// <summary>
        /// Every plugin in this snapshot; each lookup method below scans it in order.
        /// </summary>
        CPlugin[] rgPlugin;
        /// <summary>
        /// Keyed by the interface name with its full namespace, as PluginsForInterface builds it.
        /// </summary>
        WasabiDictionary<CPlugin[]> dictInterfaceMap;
        /// <summary>
        /// Maps a plugin's sPluginId to the AppDomain that CreateInstance uses for plugins not run
        /// in the main domain.
        /// </summary>
        Hashtable hashdomainPlugin; // Sponsor the plugin hosts so they don't die because the plugins hold single call references
                                // not nice.
        // reference counter to know when to unload the appdomain.
        CRefCounter refcountAppDomain;
        bool fUploadDirDisabled;
        public string sUploadDirError;

        /// <summary>
        /// Empty cache: no plugins, no domain table and no counter, so ReleaseAppDomain does
        /// nothing for it.
        /// </summary>
        internal CPluginCache()
        {
            rgPlugin = new CPlugin[0];
            rgPlugin = new CPlugin[0];
            dictInterfaceMap = new WasabiDictionary<CPlugin[]>();
            hashdomainPlugin = null;
            refcountAppDomain = null;
            RemotingConfiguration.SetLeaseDefaults();
        }

        /// <summary>
        /// The counter is incremented here, so the shared domains stay loaded until this cache's
        /// ReleaseAppDomain brings the count back down.
        /// </summary>
        internal CPluginCache(CPlugin[] rgPlugin, WasabiDictionary<CPlugin[]> dictInterfaceMap, Hashtable hashdomainPlugin, CRefCounter refcountAppDomain, bool fUploadDirDisabled, string sUploadDirError)
        {
            this.rgPlugin = new CPlugin[0];
            this.rgPlugin = rgPlugin;
            this.dictInterfaceMap = dictInterfaceMap;
            this.hashdomainPlugin = hashdomainPlugin;
            this.refcountAppDomain = refcountAppDomain;
            if (refcountAppDomain != null)
            {
                refcountAppDomain.Increment();
            }
            this.fUploadDirDisabled = fUploadDirDisabled;
            this.sUploadDirError = sUploadDirError;
        }

        /// <summary>
        /// Indexes of plugins whose fEnabled is set, or an empty array while config is unavailable,
        /// failsafe mode is on or plugins are disabled by the special config flag.
        /// </summary>
        internal int[] EnabledPlugins 
        { get {
         
         
         ArrayList arrayPlugin;
         CPlugin plugin;
         IEnumerator iPluginsPlugins;
         int[] there;
         
            if (!this.__EnabledPlugins_rg_inited)
                {
                this.__EnabledPlugins_rg = null;
                this.__EnabledPlugins_rg_inited = true;
                }
            // This check runs on every read and does not touch the stored array, so the stored
            // list comes back into use as soon as the condition clears.
            if (!__Global.__Current.g_config.Available() || __Global.__Current.g_config.fPluginFailsafe || DisabledInRegistry() )
                {
                there = new int[0];
                }
             else
                {
                // Built once per cache from fEnabled as it is at first read; later changes to
                // fEnabled are not seen by this cache.
                if (this.__EnabledPlugins_rg == null)
                    {
                    arrayPlugin = new ArrayList();
                    iPluginsPlugins = this.AllPlugins().GetEnumerator();
                    while (iPluginsPlugins.MoveNext())
                        {
                        plugin = (CPlugin)iPluginsPlugins.Current;
                        if (plugin.fEnabled)
                            {
                            arrayPlugin.Add((int)plugin.ixPlugin);
                            }
                        }
                    this.__EnabledPlugins_rg = Arrays.ArrayFromICollectionInt32(arrayPlugin);
                    }
                there = this.__EnabledPlugins_rg;
                }
            return there;
            }
            
            }
        bool __EnabledPlugins_rg_inited;
       int[] __EnabledPlugins_rg;
 
        

         
        
        /// <summary>
        /// Reports the flag given to the constructor; the default constructor leaves it false.
        /// </summary>
        internal bool UploadDirDisabled()
        {
            return fUploadDirDisabled;
        }


        internal CPlugin[] AllPlugins()
        {
            CPlugin[] there = null;
            
            there = this.rgPlugin;
            return there;
        }

        /// <summary>
        /// True only when sPluginId is among the fixed ids stored below; the table is built on the
        /// first call.
        /// </summary>
        internal bool IsBuiltInPlugin(string sPluginId)
        {
            bool there = false;
            
            if (!this.__IsBuiltInPlugin_dictBuiltInSPluginId_inited)
                {
                this.__IsBuiltInPlugin_dictBuiltInSPluginId = null;
                this.__IsBuiltInPlugin_dictBuiltInSPluginId_inited = true;
                }
            if (this.__IsBuiltInPlugin_dictBuiltInSPluginId == null)
            {
                this.__IsBuiltInPlugin_dictBuiltInSPluginId = new WasabiDictionary<bool>();
                this.__IsBuiltInPlugin_dictBuiltInSPluginId[ "CaseHistory@obdalor.com"] = true;
                this.__IsBuiltInPlugin_dictBuiltInSPluginId[ "CustomFieldBreakdowns@obdalor.com"] = true;
                this.__IsBuiltInPlugin_dictBuiltInSPluginId[ "KilnPlugin@obdalor.com"] = true;
                this.__IsBuiltInPlugin_dictBuiltInSPluginId[ "Reporting@obdalor.com"] = true;
                this.__IsBuiltInPlugin_dictBuiltInSPluginId[ "Reporting-ExtraMetrics@obdalor.com"] = true;
            }
            
            there= __IsBuiltInPlugin_dictBuiltInSPluginId.Exists(sPluginId);
            return there;
        }
        bool __IsBuiltInPlugin_dictBuiltInSPluginId_inited;
        WasabiDictionary<bool> __IsBuiltInPlugin_dictBuiltInSPluginId;
        

        /// <summary>
        /// Linear scan returning the first plugin with this index, or null when none matches.
        /// </summary>
        internal CPlugin PluginByIx(int ixPlugin)
        {
            CPlugin there = null;
            
            IEnumerator iPlugins;
        CPlugin plugin;
            iPlugins = AllPlugins().GetEnumerator();
            while (iPlugins.MoveNext()) {
                 plugin = (CPlugin)iPlugins.Current;
                if (plugin.ixPlugin == ixPlugin)
                {
                    there = plugin;
                    break;
                }
            }

                return there;
        }

        // match by sPluginId, the external id that third-parties will also use.
        internal CPlugin PluginById(string sPluginId)
        {
            CPlugin there = null;
            
            IEnumerator iPlugins;
        CPlugin plugin;
            iPlugins = AllPlugins().GetEnumerator();
            while (iPlugins.MoveNext()) {
                 plugin = (CPlugin)iPlugins.Current;
                // Both sides are lower-cased, so ids that differ only in letter case match; the
                // first match wins, and null comes back when none does.
                if (Strings.LCase(plugin.sPluginId) == Strings.LCase(sPluginId))
                {
                    there = plugin;
                    break;
                }
            }

                return there;
        }

        // update case cache to include results from joined tables for this plugin
        // save calculations in memory.
        internal string[] JoinTablesForPlugin(CPlugin plugin, string sTable, Wasabi.Runtime.Functional.Function<string[]> fxnGetTables)
        {
            string[] there = null;
            
        WasabiDictionary<string[]> dictTables;
        string[] rgTables;
            if (!__JoinTablesForPlugin_dictdictPluginTables_inited)
                {
                this.__JoinTablesForPlugin_dictdictPluginTables = new WasabiDictionary<WasabiDictionary<string[]>>();
                __JoinTablesForPlugin_dictdictPluginTables_inited = true; 
                }
            // The outer key is the plugin index as a string; for example index 3 uses the key "3".
            if (__JoinTablesForPlugin_dictdictPluginTables.Exists( Conversion.CStr( plugin.ixPlugin) ))
            {
                dictTables = __JoinTablesForPlugin_dictdictPluginTables[ Conversion.CStr( plugin.ixPlugin)] ;
            
            }
            else
            {
                dictTables = new WasabiDictionary<string[]>();
                __JoinTablesForPlugin_dictdictPluginTables[ Conversion.CStr( plugin.ixPlugin)] = dictTables;
            }
            
            // For example, the first call for plugin 3 and table sTable runs fxnGetTables and
            // stores the result; a second call with the same pair skips it.
            if (dictTables.Exists(sTable))
            {
                rgTables = dictTables[sTable];
            }
            else
            {
                rgTables = fxnGetTables();
                dictTables[sTable] = rgTables;
            }
            there =  rgTables;
            return there;
        }
        bool __JoinTablesForPlugin_dictdictPluginTables_inited;
        WasabiDictionary<WasabiDictionary<string[]>> __JoinTablesForPlugin_dictdictPluginTables;
        

        /// <summary>
        /// Takes a short interface name, adds the namespace prefix, keeps the mapped plugins whose
        /// Instance is not null, and returns them ordered by sPluginId.
        /// </summary>
        internal CPlugin[] PluginsForInterface(string sInterfaceName)
        {
            CPlugin[] there = null;
            
        string sInterfaceNameWithNamespace;
            CPlugin[] rgPlugin;
            SortedList sortedPlugins;
            CPlugin plugin;
            sInterfaceNameWithNamespace = "ObdaLor.DrataRa.Plugins.Interfaces." + sInterfaceName;
            if (dictInterfaceMap.Exists(sInterfaceNameWithNamespace))
            {
                // An unknown interface name gives an empty array rather than null.
                rgPlugin = Arrays.FilterCPlugin( dictInterfaceMap[sInterfaceNameWithNamespace], new Lambda_PluginsForInterface_8().__Create(this));
            }
            else
            {
                rgPlugin = new CPlugin[0];
            }
            
            
            // SortedList orders its keys with the default comparer, and Add throws on a repeated
            // or null sPluginId.
            sortedPlugins = new SortedList(rgPlugin.GetLength(0));
            IEnumerator iListRgPlugin = ((IEnumerable)rgPlugin).GetEnumerator();
            while (iListRgPlugin.MoveNext()) {
                plugin = (CPlugin)iListRgPlugin.Current;
                sortedPlugins.Add(plugin.sPluginId, plugin);
            }

            // Writes the sorted values back over the filtered array; for ids "b" then "a" the
            // array ends as the "a" plugin, then the "b" plugin.
            sortedPlugins.GetValueList().CopyTo(rgPlugin, 0);

            there = rgPlugin;
            return there;
        }
        
        // There are some concurrency issues here, but I can't lock on a remote object, so I'm not going to worry
        // about it for now.
        internal Plugin GetInstance(int ixPlugin, string sType )
        {
            Plugin there = null;
            if ( !this.__GetInstance_dictPluginInstance_inited )
                {
                this.__GetInstance_dictPluginInstance = new WasabiDictionary<Plugin>();
                this.__GetInstance_dictPluginInstance_inited = true; 
                } 
            // One cache serves every request (CPluginModule), but an instance's API keeps what it
            // read of its request, so within a request the instances are the request's own.
            WasabiDictionary<Plugin> dictInstance = this.__GetInstance_dictPluginInstance;
            // Inside a web request the memo lives in the request's Items keyed by this cache; with
            // no request the field dictionary above serves every caller.
            System.Web.HttpContext ctx = System.Web.HttpContext.Current;
            if (ctx != null)
            {
                if (ctx.Items[this] == null) ctx.Items[this] = new WasabiDictionary<Plugin>();
                dictInstance = (WasabiDictionary<Plugin>)ctx.Items[this];
            }
            // Compares with null rather than calling Exists, so an entry holding null from a
            // failed creation is attempted again on the next call.
            if (dictInstance[ Conversion.CStr( ixPlugin)] == null)
            {
                try
                {
                    dictInstance[ Conversion.CStr( ixPlugin)] = this.CreateInstance(ixPlugin, sType);
                }
                catch (System.Runtime.Remoting.RemotingException )
                {
                    // A RemotingException is retried once; an exception from the second attempt
                    // propagates to the caller.
                    dictInstance[ Conversion.CStr( ixPlugin)] = this.CreateInstance(ixPlugin, sType);
                }
            }

            
            
            
            there = dictInstance[ Conversion.CStr( ixPlugin)];
            return there;
        }
        bool __GetInstance_dictPluginInstance_inited;
        WasabiDictionary<Plugin> __GetInstance_dictPluginInstance;
 
        
        // Create instance and put in back in cache.  Insitantiation can duplicate work, but cache will always have something
        // to note that instantiation fails.
        // This can cause us to hose out our connections, but I still prefer it.
        Plugin CreateInstance(int ixPlugin, string sType)
        {
            Plugin there = null;
            
        ObdaLor.DrataRa.Api.CPluginApi pluginapi;
            object pluginapiRemote;
            bool fRunInAppDomainOfDrataRa;
            Plugin instanceLocal;
            AppDomain appdomain;
            System.Runtime.Remoting.Lifetime.ILease lease;
            if (__Global.__Current.StartedByPage("diagnostics") || __Global.__Current.g_config.fPluginFailsafe || DisabledInRegistry())
            {
                there = null;
            }
            else
            {
                // The plugin receives the wrapping API object as its single constructor argument.
                pluginapi = new ObdaLor.DrataRa.Api.CPluginApi(ixPlugin, (CPlugin)null);
                pluginapiRemote = new ObdaLor.DrataRa.Plugins.Api.CPluginApi(pluginapi);
                fRunInAppDomainOfDrataRa = this.PluginByIx(ixPlugin).fRunInDrataRaAppDomain;
                try
                {
                    if (fRunInAppDomainOfDrataRa)
                    {
                        appdomain = AppDomain.CurrentDomain;
                    }
                    else
                    { //look up existing appdomain
                        // Plugins not marked to run in the main domain are built in the domain
                        // stored for their sPluginId.
                        appdomain = (AppDomain)hashdomainPlugin[this.PluginByIx(ixPlugin).sPluginId];
                    }
                    // Builds sType from the plugin's assembly in the chosen domain and unwraps it
                    // here, passing the current domain's Evidence.
                    instanceLocal = (ObdaLor.DrataRa.Plugins.Plugin)appdomain.CreateInstanceAndUnwrap(this.PluginByIx(ixPlugin).sAssemblyName, sType, false, System.Reflection.BindingFlags.Default, null, new object[] { pluginapiRemote }, null, null, AppDomain.CurrentDomain.Evidence);

                }
                catch (System.Exception e)
                {
                    // Any failure yields null and is recorded both in PluginErrors and as the
                    // plugin's sErrLoad message.
                    instanceLocal = null;
                    PluginErrors.Add(e, this.PluginByIx(ixPlugin));
                    this.PluginByIx(ixPlugin).sErrLoad = e.Message;
                }
                
                // Only objects in another domain are reached through remoting, so only their
                // lifetime lease is registered with the sponsor.
                if (instanceLocal != null && !fRunInAppDomainOfDrataRa)
                {
                    lease = (System.Runtime.Remoting.Lifetime.ILease)instanceLocal.GetLifetimeService();
                    __Global.__Current.RemotingSponsor().Register(lease);
                }
                
                there = instanceLocal;
            }
            return there;
        }
        
        // before unloading this appdomain
        internal void ReleaseAppDomain()
        {
         
            if (this.refcountAppDomain != null)
            {
                this.refcountAppDomain.Decrement();
            }
        }

        /// <summary>
        /// Reads the special config flag named by DISABLE_PLUGINS_REGISTRY_KEY.
        /// </summary>
        internal static bool DisabledInRegistry()
        {
            return __Global.__Current.ReadSpecialConfigFlag(DISABLE_PLUGINS_REGISTRY_KEY);
        }

        internal class Lambda_PluginsForInterface_8 {
          CPluginCache __this;
          internal Wasabi.Runtime.Functional.Function<CPlugin, bool> __Create(CPluginCache __this) {
            this.__this = __this;
            return new Wasabi.Runtime.Functional.Function<CPlugin, bool>(__Run);
          }
          
          /// <summary>
          /// The PluginsForInterface filter: keeps only plugins whose Instance is not null.
          /// </summary>
          bool __Run(CPlugin plugin) {
            bool there = false;
            there = plugin.Instance != null;
            return there;
          }
        }
    }
}

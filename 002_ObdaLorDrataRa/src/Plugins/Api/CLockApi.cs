/*
 * Gives a plugin named locks by forwarding to CLock. Before each call it puts
 * __Global.__Current.PluginPrefix(ixPlugin) in front of the lock name, so two plugins that use the
 * same name still get different locks.
 */
using System;
using System.Runtime.InteropServices;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Api;
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime;
namespace ObdaLor.DrataRa.Plugins.Api
{
    [CodeGenerator("pluginapi")]
    public class CLockApi: CMarshalByRefObject
    {
        private int ixPlugin;
        private CPlugin plugin;
        internal CLockApi()
        {
            ixPlugin = - 1;
            plugin = null;
        }
        /// <summary>
        /// When no plugin object is passed, it is looked up by index in the plugin cache.
        /// </summary>
        internal CLockApi(int ixPlugin, [Optional] CPlugin plugin)
        {
            if (null == plugin)
            {
                plugin = __Global.__Current.PluginCache(null, null).PluginByIx(ixPlugin);
            }
            this.ixPlugin = ixPlugin;
            this.plugin = plugin;
        }
        public string GetLock(string sLock, int cSecondsValid, ref bool fBrokeLock, bool fForceTake)
        {
            return CLock.GetLock(__Global.__Current.PluginPrefix(ixPlugin) + sLock, cSecondsValid, ref fBrokeLock, fForceTake);
        }
        public string GetLock(string sLock, int cSecondsValid, ref bool fBrokeLock)
        {
            // This overload passes null for the force-take argument.
            return CLock.GetLock(__Global.__Current.PluginPrefix(ixPlugin) + sLock, cSecondsValid, ref fBrokeLock, null);
        }
        public string GetLockOrSpin(string sLock, int cSecondsValid, ref bool fBrokeLock, int cSecondsSpin)
        {
            return CLock.GetLockOrSpin(__Global.__Current.PluginPrefix(ixPlugin) + sLock, cSecondsValid, ref fBrokeLock, cSecondsSpin);
        }
        public void ReleaseLock(string sLock, string sKey)
        {
            // The name is prefixed here just as in GetLock, so callers release with the same
            // unprefixed name they locked with.
            CLock.ReleaseLock(__Global.__Current.PluginPrefix(ixPlugin) + sLock, sKey);
        }
    }
}

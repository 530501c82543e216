using System.Runtime.InteropServices;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Plugins.Entity;
using System.Security.Permissions;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to the elements related to plugin areas within DrataRa
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("apiget", "Area")]
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    [Wasabi.Runtime.CodeGeneratorAttribute("apinew", "Area,AreaQuery")]
    public class CAreaApi : CMarshalByRefObject
    {
        // attributes
        private int ixPlugin;
        // To avoid deadlocking on the plugin cache lock, we keep a direct reference to the plugin.  This is
        // okay since I don't think we support unloading of plugins, and if we supported removing plugins,
        // we'd want to tear down those objects.
        private CPlugin plugin;

        /// <summary>
        /// This constructor will enable compilation of plugins that reference this class.
        /// It essentially hides the constructor from external code.  Be aware that calling
        /// anything int his class will cause an exception because it does not have a valid
        /// plugin reference.
        /// </summary>
        internal CAreaApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin, so any member that
            // reads the plugin fails.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CAreaApi(int ixPlugin, [Optional] CPlugin plugin)
        {
            // When the caller passes no plugin, it is looked up in the plugin cache once, here,
            // and kept. Later calls never take the cache lock again.
            if (plugin == null)
            {
                plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
            }

            this.ixPlugin = ixPlugin;
            this.plugin = plugin;
        }

        /// <summary>
        /// Generate a new (empty) Area object.
        /// </summary>
        /// <returns>An empty Area object</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CArea NewArea()
        {
            ObdaLor.DrataRa.Plugins.Entity.CArea area = null;
            // The runtime context is restored before a new entity is built, so the object is
            // created against the current request.
            __Global.__Current.RestoreContext();
            area = CArea.WrapWithProxy(new CArea());
            return area;
        }

        /// <summary>
        /// Create a new Area query object.
        /// </summary>
        /// <returns>An empty AreaQuery object</returns>
        public ObdaLor.DrataRa.Database.Entity.CAreaQuery NewAreaQuery()
        {
            ObdaLor.DrataRa.Database.Entity.CAreaQuery areaQuery = null;
            __Global.__Current.RestoreContext();
            areaQuery = new ObdaLor.DrataRa.Database.Entity.CAreaQuery();
            return areaQuery;
        }

        /// <summary>
        /// Return an Area with the given ID, or null if it does not exist.
        /// </summary>
        /// <param name="ixArea">ID of the area to load</param>
        /// <returns>A fully populated Area object</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CArea GetArea(int ixArea)
        {
            CArea area = null;
            ObdaLor.DrataRa.Plugins.Entity.CArea proxiedArea = null;
            __Global.__Current.RestoreContext();
            // Ids below 1 never reach the database and give null, the same as an id that does not
            // exist.
            if (ixArea < 1)
            {
                proxiedArea = null;
            }
            else
            {
                area = new CArea();
                // A failed load leaves proxiedArea null. The caller gets null, not an empty area.
                if (area.Load(ixArea))
                {
                    // Only the proxy leaves this class. The plugin never holds the raw entity.
                    proxiedArea = CArea.WrapWithProxy(area);
                }
            }
            return proxiedArea;
        }
    }
}

using System.Runtime.InteropServices;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to the elements related to plugin categories within DrataRa
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("apiget", "Category")]
    [Wasabi.Runtime.CodeGeneratorAttribute("exposerestapimembers")]
    [Wasabi.Runtime.CodeGeneratorAttribute("apinew", "Category,CategoryQuery")]
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    public class CCategoryApi : CMarshalByRefObject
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
        internal CCategoryApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin, so any member that
            // reads the plugin fails.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CCategoryApi(int ixPlugin, [Optional] CPlugin plugin)
        {
            if (plugin == null)
            {
                // When no plugin is passed, it is looked up once in the plugin cache and kept, so
                // later calls avoid the cache lock.
                plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
            }

            this.ixPlugin = ixPlugin;
            this.plugin = plugin;
        }

        /// <summary>
        /// This method fetches the default category
        /// </summary>
        /// <returns></returns>
        public ObdaLor.DrataRa.Plugins.Entity.CCategory GetDefaultCategory()
        {
            // Unlike the other getters here, this one does not restore the context first. Its
            // result is wrapped without a null check.
            CCategory _cCategory = CCategory.DefaultCategory();
            ObdaLor.DrataRa.Plugins.Entity.CCategory _proxiedCCategory = CCategory.WrapWithProxy(_cCategory);
            return _proxiedCCategory;
        }

        /// <summary>
        /// Generate a new (empty) Category object.
        /// </summary>
        /// <returns>An empty Category object</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CCategory NewCategory()
        {
            ObdaLor.DrataRa.Plugins.Entity.CCategory category = null;
            // The context is restored before the entity is built.
            __Global.__Current.RestoreContext();
            category = CCategory.WrapWithProxy(new CCategory());
            return category;
        }

        /// <summary>
        /// Create a new Category query object.
        /// </summary>
        /// <returns>An empty CategoryQuery object</returns>
        public ObdaLor.DrataRa.Database.Entity.CCategoryQuery NewCategoryQuery()
        {
            ObdaLor.DrataRa.Database.Entity.CCategoryQuery categoryQuery = null;
            __Global.__Current.RestoreContext();
            categoryQuery = new ObdaLor.DrataRa.Database.Entity.CCategoryQuery();
            return categoryQuery;

        }

        /// <summary>
        /// Return a Category with the given ID, or null if it does not exist.
        /// </summary>
        /// <param name="ixCategory">ID of the category to load</param>
        /// <returns>A fully populated Category object</returns>
        public ObdaLor.DrataRa.Plugins.Entity.CCategory GetCategory(int ixCategory)
        {
            CCategory category = null;
            ObdaLor.DrataRa.Plugins.Entity.CCategory proxiedCategory = null;

            __Global.__Current.RestoreContext();
            // Ids below 1 give null. A category that is not found also gives null, not an empty
            // object.
            if (ixCategory < 1)
            {
                proxiedCategory = null;
            }
            else
            {
                category = new CCategory();

                if (category.Load(ixCategory))
                {
                    proxiedCategory = CCategory.WrapWithProxy(category);
                }
            }

            return proxiedCategory;
        }


    }
}

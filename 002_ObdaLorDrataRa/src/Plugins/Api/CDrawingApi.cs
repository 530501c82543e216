using System.Runtime.InteropServices;

using ObdaLor.Utilities;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes a drawing api to DrataRa
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    public class CDrawingApi : CMarshalByRefObject
    {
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
        internal CDrawingApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CDrawingApi(int ixPlugin, [Optional] CPlugin plugin)
        {
            if (plugin == null)
            {
                // When no plugin is passed, it is looked up once in the plugin cache and kept.
                plugin = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
            }

            this.ixPlugin = ixPlugin;
            this.plugin = plugin;
        }

        /// <summary>
        /// Returns true or false depending upon if text/image conversion is being used and allowed
        /// </summary>
        public bool IsTextToImageEnabled()
        {
            return __Global.__Current.TextToImageEnabled();
        }

        /// <summary>
        /// Makes an image out of text.
        /// </summary>
        /// <param name="sText">The text to transform into an image.</param>
        public byte[] TextToImage(string sText)
        {
            // This does not check IsTextToImageEnabled; callers are expected to check it
            // themselves.
            return DrawingUtil.TextToImage(sText);
        }
    }
}

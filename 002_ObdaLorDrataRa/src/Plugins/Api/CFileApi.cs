using System.Text;
using System.Runtime.InteropServices;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to the elements related to plugin files within DrataRa
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    public class CFileApi : CMarshalByRefObject    {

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
        internal CFileApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin, so the file permission
            // cannot be built.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CFileApi(int ixPlugin, [Optional] CPlugin plugin)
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
        /// Reads all of the bytes from the given path.  This method is useful for loading plugin content, such as images.
        /// </summary>
        /// <param name="sPath">The path to the file to read from</param>
        /// <returns>An array of bytes containing all file contents</returns>
        public byte[] ReadAllBytes(string sPath)
        {
            byte[] fileBytes = null;

            // Only read access to the plugin's cache directory is asserted. A path that resolves
            // outside that directory is not covered by this assert.
            FileIOPerm().Assert();

            // The path is resolved through the plugin, so callers pass paths relative to the
            // plugin's files.
            fileBytes = System.IO.File.ReadAllBytes(plugin.FilePath(sPath));

            return fileBytes;
        }

        /// <summary>
        /// Opens a file, reads all lines of the file, and then closes the file.
        /// </summary>
        /// <param name="sPath">The path to the UTF8 encoded file to open for reading.</param>
        /// <returns> A string containing all lines of the file.</returns>
        public string ReadAllText(string sPath)
        {
            // A null encoding makes ReadAllText use its default detection, which reads UTF-8
            // files.
            return ReadAllText(sPath, null);
        }

        /// <summary>
        /// Opens a file, reads all lines of the file, and then closes the file.
        /// </summary>
        /// <param name="sPath">The path to the file to open for reading.</param>
        /// <param name="encoding">The encoding type to use when reading the file.</param>
        /// <returns> A string containing all lines of the file.</returns>
        public string ReadAllText(string sPath, [Optional] System.Text.Encoding encoding)
        {
            string returnvalue = null;

            if (null == encoding)
                encoding = null;

            FileIOPerm().Assert();
            // The encoding argument is given to ReadAllText only when one was supplied.
            if (encoding == null)
            {
                returnvalue = System.IO.File.ReadAllText(plugin.FilePath(sPath));
            }
            else
            {
                returnvalue = System.IO.File.ReadAllText(plugin.FilePath(sPath), encoding);
            }

            return returnvalue;
        }

        private System.Security.Permissions.FileIOPermission FileIOPerm()
        {
            System.Security.Permissions.FileIOPermission _FileIOPermission = null;
            // Read access only, over the single cache directory of this plugin.
            int _AccessObject = (int)System.Security.Permissions.FileIOPermissionAccess.Read;
            string[] _FilePathArray = new string[] {plugin.CacheDirectory };
            _FileIOPermission = new System.Security.Permissions.FileIOPermission((System.Security.Permissions.FileIOPermissionAccess)_AccessObject, _FilePathArray);
            return _FileIOPermission;
        }
    }
}

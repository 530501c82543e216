using System.Runtime.InteropServices;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Api
{
    /// <summary>
    /// A class that exposes access to the elements related to plugin attachments within DrataRa
    /// </summary>
    [Wasabi.Runtime.CodeGeneratorAttribute("pluginapi")]
    [Wasabi.Runtime.CodeGeneratorAttribute("apiget", "Attachment")]
    [Wasabi.Runtime.CodeGeneratorAttribute("apinew", "AttachmentQuery")]
    public class CAttachmentApi : CMarshalByRefObject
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
        internal CAttachmentApi()
        {
            // The placeholder state: ixPlugin is -1 and there is no plugin, so any member that
            // reads the plugin fails.
            this.ixPlugin = -1;
            this.plugin = null;
        }

        internal CAttachmentApi(int ixPlugin, [Optional] CPlugin plugin)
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
        /// Stores the posted bytes under the posted file name, then reloads the new row. It returns
        /// null if storing gives no positive id or the reload fails.
        /// </summary>
        public ObdaLor.DrataRa.Plugins.Entity.CAttachment UploadAttachment(CPluginPostFile post) {
        CAttachment att = null;
        int ixNewAttachment = 0;
        ObdaLor.DrataRa.Plugins.Entity.CAttachment returnvalue = null;

        __Global.__Current.RestoreContext();
        att = new CAttachment();
        ixNewAttachment = att.StoreAttachmentInDB(post.rgbData, post.sFileName);
        // Load is tried only for a positive new id; a zero or negative id counts as a failed
        // store.
        if ((ixNewAttachment > 0) && att.Load(ixNewAttachment))
        {
            returnvalue = CAttachment.WrapWithProxy(att);
        }

        else returnvalue = null;
        return returnvalue;
    }
    
    /// <summary>
     ///  Return an attachment with the given ID, or null if it does not exist.
     /// </summary>
     /// <param name="ixAttachment">ID of the attachment to load</param>
     /// <returns>A fully populated Attachment object</returns>
    public ObdaLor.DrataRa.Plugins.Entity.CAttachment GetAttachment(int ixAttachment) {
        CAttachment attachment = null;
        ObdaLor.DrataRa.Plugins.Entity.CAttachment returnvalue = null;

        __Global.__Current.RestoreContext();
        // Ids below 1 give null without touching the database.
        if (ixAttachment < 1)
        {
          returnvalue = null;
        }

        else {
          attachment = new CAttachment();
          if (attachment.Load(ixAttachment))
          {
            returnvalue = CAttachment.WrapWithProxy(attachment);
          }
      }

      return returnvalue;
    }
    
    /// <summary>
     /// Create a new Attachment query object.
     /// </summary>
     /// <returns>An empty AttachmentQuery object</returns>
    public ObdaLor.DrataRa.Database.Entity.CAttachmentQuery NewAttachmentQuery() {
        ObdaLor.DrataRa.Database.Entity.CAttachmentQuery attachmentQuery = null;

        __Global.__Current.RestoreContext();
        attachmentQuery = new ObdaLor.DrataRa.Database.Entity.CAttachmentQuery();
        return attachmentQuery;

    }

}
}

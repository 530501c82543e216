using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Search;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.UI.Dialog;
using ObdaLor.DrataRa.Plugins.Api;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
    /// <summary>
    /// Interface for admin menu plugin.
    /// </summary>
    public interface IPluginAdminMenu
    {
        /// <summary>
        /// Returns the links this plugin adds to the admin menu.
        /// </summary>
        CNavMenuLink[] AdminMenuLinks();
    }
}

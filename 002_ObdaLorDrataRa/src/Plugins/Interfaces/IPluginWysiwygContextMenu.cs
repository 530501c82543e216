/*
 * Declares context-menu hooks for plugin elements in a wiki page being edited. The interface and
 * each member are marked Obsolete, so referencing them raises a build warning, not an error, since
 * no error flag is passed.
 */
using System;
using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  /// <summary>
  /// Interface to allow plugins to provide context menu items for plugin elements
  /// within a wiki page being edited.
  /// </summary>
  [Obsolete("The wiki editor in DrataRa 8 no longer makes use of custom context menus. As a result, any CWysiwygContextMenuLink objects returned by plugins are now ignored.")]
  public interface IPluginWysiwygContextMenu
  {
    [Obsolete("The wiki editor in DrataRa 8 no longer makes use of custom context menus. As a result, any CWysiwygContextMenuLink objects returned by plugins are now ignored.")]
    CWysiwygContextMenuLink[] WysiwygContextMenuLinks();
    /// <summary>
    /// The dialog and callback hooks take the same arguments: a link index, the element's text and
    /// HTML, and whether the dialog was submitted.
    /// </summary>
    [Obsolete("The wiki editor in DrataRa 8 no longer makes use of custom context menus. As a result, any CWysiwygContextMenuLink objects returned by plugins are now ignored.")]
    string WysiwygContextMenuDialogDisplay(int ixLink, string sElementText, string sElementHtml, bool fDialogSubmit);
    [Obsolete("The wiki editor in DrataRa 8 no longer makes use of custom context menus. As a result, any CWysiwygContextMenuLink objects returned by plugins are now ignored.")]
    string WysiwygContextMenuCallback(int ixLink, string sElementText, string sElementHtml, bool fDialogSubmit);
  }
}

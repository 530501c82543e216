/*
 * Returns a string for viewing an existing topic, and dialog items for creating a post, which
 * receives no topic.
 */
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.UI.Dialog;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for discussion topic plugins.
  /// </summary>
  public interface IPluginDiscussTopicDisplay
  {
    string DiscussTopicDisplayPostView(CDiscussTopic topic);
    CDialogItem[] DiscussTopicDisplayPostCreate();
  }

}

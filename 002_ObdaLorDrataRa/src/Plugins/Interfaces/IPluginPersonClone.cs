/*
 * Hooks around cloning, each taking a template person then a target person; only the before hook
 * returns a bool.
 */
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for person clone plugins.
  /// </summary>
  public interface IPluginPersonClone
  {
    bool PersonCloneBefore(CPerson personTemplate, CPerson personTarget);
    void PersonCloneAfter(CPerson personTemplate, CPerson personTarget);
    void PersonCloneRollback(CPerson personTemplate, CPerson personTarget);
  }

}

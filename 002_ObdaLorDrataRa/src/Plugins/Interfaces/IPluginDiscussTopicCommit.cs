/*
 * Hooks around committing a discussion topic; the before hook returns a bool, while the after and
 * rollback hooks return nothing.
 */
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for discussion topic commit plugins.
  /// </summary>
  public interface IPluginDiscussTopicCommit
  {
    bool DiscussTopicCommitBefore(CDiscussTopic discusstopic);
    void DiscussTopicCommitAfter(CDiscussTopic discusstopic);
    void DiscussTopicCommitRollback(CDiscussTopic discusstopic);
  }

}

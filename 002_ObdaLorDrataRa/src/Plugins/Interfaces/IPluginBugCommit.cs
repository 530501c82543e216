/*
 * Hooks around committing a bug. The before and after hooks take the bug, its action, the event
 * and a public flag, while rollback gets no event, and all return nothing.
 */
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for bug commit plugins.
  /// </summary>
  public interface IPluginBugCommit
  {
    void BugCommitBefore(CBug bug, BugAction nBugAction, CBugEvent bugevent, bool fPublic);
    void BugCommitAfter(CBug bug, BugAction nBugAction, CBugEvent bugevent, bool fPublic);
    void BugCommitRollback(CBug bug, BugAction nBugAction, bool fPublic);
  }

}

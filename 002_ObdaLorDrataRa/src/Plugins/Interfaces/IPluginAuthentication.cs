using ObdaLor.DrataRa.Plugins.Entity;

namespace ObdaLor.DrataRa.Plugins.Interfaces
{
  using ObdaLor.DrataRa.Plugins.Entity;
  /// <summary>
  /// Interface for authentication plugins.
  /// </summary>
  public interface IPluginAuthentication
  {
    /// <summary>
    /// Called with the person who is logging on or off.
    /// </summary>
    void Logon(CPerson person);
    void Logoff(CPerson person);
  }

}

/*
 * Supplies one fixed user name and password as the credential for every host, port and
 * authentication type it is asked about.
 */
using System.Net;

namespace Wasabi.Runtime.Mail {
  internal class CCredentialsByHost : ICredentialsByHost {
    private string userName;
    private string password;
    public CCredentialsByHost(string userName, string password) {
      this.userName = userName;
      this.password = password;
    }
    public NetworkCredential GetCredential(string host, int port, string authenticationType) {
      return new NetworkCredential(userName,password);
    }
  }
}

/*
 * Routes SMTP settings and sending to one of two clients, chosen once in the constructor: the .NET
 * SmtpClient when native is true, otherwise the Wasabi.Mail client. Only the chosen client is
 * created, so the other field stays null, and every member checks the native flag to reach the
 * live one. DeliveryMethod, EnableSsl, PickupDirectoryLocation and Credentials are passed through
 * unchanged in both directions. Send removes a fixed set of standard headers before handing the
 * message on.
 */
using System.Net;
using System.Net.Mail;

namespace Wasabi.Runtime.Mail {
  public class SmtpWrapper {
    private SmtpClient nativeClient;
    private Wasabi.Mail.SmtpClient wasabiClient;
    private bool native;

    public SmtpWrapper(string server, int port, bool native) {
      this.native = native;
      if (native)
        nativeClient = new SmtpClient(server, port);
      else
        wasabiClient = new Wasabi.Mail.SmtpClient(server, port);
    }
    public SmtpDeliveryMethod DeliveryMethod {
      get {
        return native ? nativeClient.DeliveryMethod : wasabiClient.DeliveryMethod;
      }
      set {
        if (native)
          nativeClient.DeliveryMethod = value;
        else
          wasabiClient.DeliveryMethod = value;
      }
    }
    public bool EnableSsl {
      get {
        return native ? nativeClient.EnableSsl : wasabiClient.EnableSsl;
      }
      set {
        if (native)
          nativeClient.EnableSsl = value;
        else
          wasabiClient.EnableSsl = value;
      }
    }
    public string PickupDirectoryLocation {
      get {
        return native ? nativeClient.PickupDirectoryLocation : wasabiClient.PickupDirectoryLocation;
      }
      set {
        if (native)
          nativeClient.PickupDirectoryLocation = value;
        else
          wasabiClient.PickupDirectoryLocation = value;
      }
    }
    public void Send(Wasabi.Mail.MailMessage message) {
      // A parsed mail (the queued ones) holds these in Headers as well as in its fields; Mono's
      // client and MimeKit would write both, so, as .NET's client does, the fields win.
      foreach (string sName in new string[] { "Bcc", "Cc", "Date", "From", "Importance", "Priority", "Reply-To", "Sender", "Subject", "To", "X-Priority" })
        ((MailMessage)message).Headers.Remove(sName);
      // The headers are removed before the branch, so both clients get the same message; the
      // native client receives it cast to System.Net.Mail.MailMessage, and the Wasabi client
      // receives it unchanged.
      if (native)
        nativeClient.Send((MailMessage)message);
      else
        wasabiClient.Send(message);
    }
    public ICredentialsByHost Credentials {
      get {
        return native ? nativeClient.Credentials : wasabiClient.Credentials;
      }
      set {
        if (native)
          nativeClient.Credentials = value;
        else
          wasabiClient.Credentials = value;
      }
    }
  }
}

/*
 * Contract for a mail-retrieval client that logs in and out, counts, walks, fetches and deletes
 * numbered messages, and exposes its TLS protocol, server certificate, timeout and a trace hook.
 */
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace Wasabi.Runtime.Mail
{
    public interface IMailClient
    {

        int Count { get; }

        bool HasMessages { get; }

        int GetNext();

        void Delete(int msgid);

        string FetchSource(int i);

        string FetchSourcePreview(int i, int? preview);

        string GetUidl(int msgid);

        void Login();

        void Logout();

        SslProtocols Protocol { get; set; }

        X509Certificate RemoteCertificate { get; }

        int Timeout { get; set; }

        void Trace(string result, bool send, bool receive, string sendPrompt, string receivePrompt);

    }

}

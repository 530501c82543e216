using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Authentication;
using System.Net.Sockets;
using System.Net;
using System.Runtime.InteropServices;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Wasabi.Runtime.Mail {
    // ReSharper disable once InconsistentNaming
    /// <summary>
    /// Implements an IMAP email client.
    /// </summary>
    public sealed class ImapClient : IMailClient {
        /// <summary>
        /// <para>The underlying socket stream.</para>
        /// </summary>
        private Stream netStream;
        /// <summary>
        /// <para>Used for reading from netStream.</para>
        /// </summary>
        private TextReader reader;
        /// <summary>
        /// <para>Used for writing to netStream.</para>
        /// </summary>
        private TextWriter writer;
        /// <summary>
        /// <para>Optional, if set a log file is created for later debugging.</para>
        /// </summary>
        private MailClientTracer tracer;
        /// <summary>
        /// <para>Written ,in front of the output if tracer is set.</para>
        /// </summary>
        private string sendPrefix;
        /// <summary>
        /// <para>Written ,in front of the input if tracer is set.</para>
        /// </summary>
        private string recvPrefix;
        /// <summary>
        /// <para>Email server.</para>
        /// </summary>
        private string server;
        /// <summary>
        /// <para>Email login name.</para>
        /// </summary>
        private string username;
        /// <summary>
        /// <para>Email login password.</para>
        /// </summary>
        private string password;
        /// <summary>
        /// <para>Connection port.</para>
        /// </summary>
        private int port;
        /// <summary>
        /// <para>Protocol.</para>
        /// </summary>
        private SslProtocols protocol = SslProtocols.Default;
        /// <summary>
        /// <para>Connection timeout.</para>
        /// </summary>
        private int timeout = 30000;
        /// <summary>
        /// When true, Delete also sets the \Deleted flag; otherwise it only marks the message
        /// \Seen.
        /// </summary>
        private bool deleteMsgs = false;
        /// <summary>
        ///  IMAP command prefix counter.
        /// </summary>
        private int cmdnum;
        /// <summary>
        /// <para>Queue of unread messages.</para>
        /// </summary>
        private Queue<int> unseen;

        private X509Certificate _remoteCertificate;

        /// <summary>
        /// Initializes a new IMAP client
        /// </summary>
        public ImapClient(string server, string username, string password, int port, bool deleteMsgs) {
            this.server = server;
            this.username = username;
            this.password = password ?? "";
            // Zero means port 143 is used.
            if (port == 0)
                port = 143;
            this.port = port;
            // Only port 993 turns on SSL by default. Setting Protocol before Login can override
            // this choice.
            this.protocol = this.port == 993 ? SslProtocols.Default : SslProtocols.None;
            this.deleteMsgs = deleteMsgs;
        }

        /// <summary>
        /// Gets the X509 server certificate.
        /// </summary>
        public X509Certificate RemoteCertificate {
            get { return _remoteCertificate; }
        }

        /// <summary>
        /// <para>Deletes a message.</para>
        /// </summary>
        public void Delete(int msgid) {
            string flags = "\\Seen";
            if (deleteMsgs)
                flags = "\\Seen \\Deleted";
            // STORE with .SILENT asks the server not to echo the updated flags. Nothing here
            // expunges, so \Deleted messages stay in the mailbox.
            DoCmd(String.Format("STORE {0} +FLAGS.SILENT ({1})", msgid, flags));
        }

        /// <summary>
        /// <para>Gets the unique ID of a message.</para>
        /// </summary>
        /// <param name="msgid">id of message</param>
        /// <returns>unique ID of a message</returns>
        public string GetUidl(int msgid) {
            var output = DoCmd("FETCH " + msgid + " UID");
            if (output.Count == 0) return "";
            string str = output[0];
            // Looks for the text after "UID " in the first untagged line and takes the run of
            // digits that follows.
            var ind = str.IndexOf("UID ");
            if (ind == -1) return "";
            ind += 4;
            int ind2 = ind;
            while (char.IsDigit(str[ind2])) ind2++;
            return str.Substring(ind, ind2 - ind);
        }

        /// <summary>
        /// <para>Whether or not the client has unread messages.</para>
        /// </summary>
        public bool HasMessages {
            get {
                // False before Login has run, because unseen is only created by GetUnseen.
                return unseen != null && unseen.Count > 0;
            }
        }

        /// <summary>
        /// <para>Returns the ID of the next unread messages from the client.</para>
        /// </summary>
        /// <returns>The next unread message from the client, or zero if it's failed.</returns>
        public int GetNext() {
            // Zero is returned when the queue is empty; it cannot be a real message number, since
            // IMAP sequence numbers start at 1.
            if (unseen == null || unseen.Count == 0) return 0;
            return unseen.Dequeue();
        }

        private Stream WrapWithSSL(Stream stream, SslProtocols proto) {
            if (tracer != null)
                tracer.Trace(String.Format("!!! Authenticating SSL"));

            try {
                var sslstream = new SslStream(stream, false, ValidateServerCertificate);
                // Revocation is not checked. Certificate acceptance depends on
                // ValidateServerCertificate.
                sslstream.AuthenticateAsClient(server, null, proto, false);
                return sslstream;
            }
            catch (Exception err) {
                if (tracer != null) {
                    tracer.Trace("!!! Exception during SSL auth: " + err.ToString());
                }
                throw;
            }
        }

        /// <summary>
        ///     Logs the user in and connects to the mail box.
        /// </summary>
        /// <exception cref="InvalidCredentialException">
        ///     Thrown when the login failed.
        /// </exception>
        public void Login() {
            // Backslashes are escaped before quotes. In the reverse order, the backslash added for
            // a quote would be doubled again. The field itself is overwritten, so a second Login
            // escapes the password twice.
            password = password
                .Replace("\\", "\\\\")
                .Replace("\"", "\\\"");
            string user = (username ?? "")
                .Replace("\\", "\\\\")
                .Replace("\"", "\\\"");

            if (tracer != null)
                tracer.Trace(String.Format("!!! Looking up {0}", server));

            IPAddress[] addresses;
            try {
                // A literal IP address skips the DNS lookup; only a parse failure falls back to
                // the lookup.
                var addr = IPAddress.Parse(server);
                addresses = new[] { addr };
            }
            catch (FormatException) {
                IPHostEntry ent = null;
                ent = Dns.GetHostEntry(server);
                addresses = ent.AddressList;
            }

            if (tracer != null)
                tracer.Trace(String.Format("!!! Connecting to {0} on port {1}", addresses[0], port));

            Socket sck = new Socket(addresses[0].AddressFamily, SocketType.Stream, ProtocolType.Tcp);

            sck.SendTimeout = timeout;
            sck.ReceiveTimeout = timeout;

            // BeginConnect is given the whole address list, but the socket was created for the
            // first address's family, and the log only shows that first address.
            IAsyncResult result = sck.BeginConnect(addresses, port, null, null);
            // The wait is bounded by timeout. On expiry the socket is closed and the connect is
            // given up.
            bool success = result.AsyncWaitHandle.WaitOne(timeout, true);

            if (!success) {
                sck.Close();
                throw new Exception("Unable to connect to server");
            }

            netStream = new NetworkStream(sck, FileAccess.ReadWrite, true);

            if (protocol != SslProtocols.None) {
                // This passes the Protocol property, which has the same value as the field it was
                // checked against.
                netStream = WrapWithSSL(netStream, Protocol);
            }

            // Both directions use code page 1252, so every byte value maps to a character.
            reader = new StreamReader(netStream, Encoding.GetEncoding(1252));
            writer = new StreamWriter(netStream, Encoding.GetEncoding(1252));

            if (tracer != null)
                tracer.Trace(String.Format("!!! Starting IMAP conversation"));

            #region Initial Greeting
            string outp = reader.ReadLine();
            if (!outp.StartsWith("* OK", StringComparison.InvariantCultureIgnoreCase)) {
                throw new Exception("Bad IMAP greeting: " + outp);
            }
            // The greeting does not always advertise capabilities, so CAPABILITY is sent only when
            // they are missing.
            if (outp.IndexOf("CAPABILITY", StringComparison.InvariantCultureIgnoreCase) == -1) {
                outp = DoCmd("CAPABILITY")[0];
            }
            // The test is "> 0", so a match at index 0 is not caught. A capability line starts
            // with "*", which keeps that index from occurring.
            if (outp.IndexOf("LOGINDISABLED", StringComparison.InvariantCultureIgnoreCase) > 0) {
                throw new Exception("IMAP LOGIN command disabled");
            }
            #endregion

            DoCmd(String.Format("LOGIN \"{0}\" \"{1}\"", user, password));
            DoCmd("SELECT INBOX");
            GetUnseen();
        }

        private void GetUnseen() {
            var res = DoCmd("SEARCH UNSEEN");
            unseen = new Queue<int>();
            foreach (var str in res) {
                var pts = str.Split(' ');
                // A "* SEARCH n n ..." line holds the message numbers from index 2 on. This
                // assumes every untagged line returned here is a SEARCH line.
                for (int i = 2; i < pts.Length; i++) {
                    unseen.Enqueue(int.Parse(pts[i]));
                }
            }
        }

        private List<string> DoCmd(string cmd) {
            // Each command gets a unique tag, which is how its tagged completion line is
            // recognised.
            var prefix = "fbtok" + cmdnum++;

            writer.Write(prefix + " ");
            writer.Write(cmd);
            writer.Write("\r\n");
            writer.Flush();

            var ret = new List<string>();

            // RULE: IMAP server MUST echo the command prefix
            while (true) {
                string outp = reader.ReadLine();

                if (outp.StartsWith(prefix)) {
                    if (outp.StartsWith(prefix + " OK", StringComparison.InvariantCultureIgnoreCase))
                        break;
                    else
                        throw new Exception("IMAP error: " + outp);
                }

                ret.Add(outp);
            }

            return ret;
        }

        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
            // A copy of the certificate is kept for RemoteCertificate, even when validation fails.
            _remoteCertificate = new X509Certificate(certificate.GetRawCertData());
            // Only a certificate with no policy errors is accepted.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        ///     Logs the user out and disconnects from the mail box.
        /// </summary>
        public void Logout() {
            try {
                DoCmd("CLOSE");
                DoCmd("LOGOUT");
            }
            finally {
                // The stream is closed even if CLOSE or LOGOUT fails. netStream is not reset to
                // null, so AssertClosed still treats the client as open afterwards.
                netStream.Close();
            }
        }

        /// <summary>
        ///     Enables logging of the IMAP conversation into a file.
        /// </summary>
        /// <param name="result">
        ///     The file to create.
        /// </param>
        /// <param name="send">
        ///     Whether Wasabi should save client to server conversation.
        ///     (Send Client Request = TRUE)
        /// </param>
        /// <param name="receive">
        ///     Whether Wasabi should save server to client conversation.
        ///     (Receive Server Response = TRUE)
        /// </param>
        /// <param name="sendPrompt">
        ///     Prefix the client request.
        /// </param>
        /// <param name="receivePrompt">
        ///     Prefix the server response.
        /// </param>
        public void Trace(string result, bool send, bool receive, string sendPrompt, string receivePrompt) {
            if (send && sendPrompt == null)
                throw new ArgumentNullException("sendPrompt");
            if (receive && receivePrompt == null)
                throw new ArgumentNullException("receivePrompt");

            // Any existing trace file is replaced rather than appended to.
            if (File.Exists(result))
                File.Delete(result);

            tracer = new MailClientTracer(result);

            // A null prefix switches off tracing for that direction.
            this.sendPrefix = send ? sendPrompt : null;
            this.recvPrefix = receive ? receivePrompt : null;
        }

        /// <summary>
        /// <para>How many messages the client has.</para>
        /// </summary>
        public int Count {
            get {
                // Throws if read before Login, because unseen is still null.
                return unseen.Count;
            }
        }

        private string FetchMessage(int num, string amount) {
            var msg = DoCmd(String.Format("FETCH {0} BODY.PEEK[{1}]", num, amount));
            var sb = new StringBuilder();
            // Drops the first line (the "* n FETCH" line) and the last line (the closing
            // parenthesis), keeping only the literal's content.
            for (int i = 1; i < msg.Count - 1; i++) {
                sb.AppendLine(msg[i]);
            }
            msg = null;
            return sb.ToString();
        }

        /// <summary>
        ///     Returns (up to) the first N bytes of a message.
        /// </summary>
        public string FetchSourcePreview(int num, [Optional]int? preview) {
            // Always requests a partial body of 2000 bytes; the preview argument is not used.
            return FetchMessage(num, "2000");
        }

        /// <summary>
        ///     Returns the message headers and body.
        /// </summary>
        public string FetchSource(int num) {
            // An empty section, BODY.PEEK[], fetches the whole message. PEEK leaves the \Seen flag
            // unchanged.
            return FetchMessage(num, "");
        }

        /// <summary>
        ///     Gets or sets connection timeout.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///     Thrown when the client is open.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     Thrown when the value is less than or equal to zero.
        /// </exception>
        public int Timeout {
            get {
                return timeout;
            }
            set {
                // Only allowed before Login has opened the stream.
                AssertClosed();
                Assert(value > 0, value, "value");
                timeout = value;
            }
        }

        /// <summary>
        ///     Gets or sets the security protocol used to communicate with
        ///     the server.h
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///     Thrown when the client is open.
        /// </exception>
        public SslProtocols Protocol {
            get {
                return protocol;
            }
            set {
                AssertClosed();
                protocol = value;
            }
        }

        /// <summary>
        ///     Asserts that the client is closed (offline).
        /// </summary>
        private void AssertClosed() {
            if (netStream != null)
                throw new InvalidOperationException(
                    "Operation cannot be performed on an open connection");
        }

        /// <summary>
        ///     Returns an argument outside the allowed range.
        /// </summary>
        private void Assert(bool condition, object value, string paramName) {
            if (!condition)
                throw new ArgumentOutOfRangeException(paramName);
        }
    }


}

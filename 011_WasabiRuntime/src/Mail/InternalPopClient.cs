using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Wasabi.Runtime.Mail {
    /// <summary>
    ///     Provides external access to the POP3 command set.
    /// </summary>
    internal sealed class InternalPopClient : IDisposable {
        /// <summary>
        ///     The underlying socket stream.
        /// </summary>
        private Stream stream;
        /// <summary>
        ///     Used for reading from <c>stream</c>.
        /// </summary>
        private StreamReader reader;
        /// <summary>
        ///     Used for writing to <c>stream</c>.
        /// </summary>
        private StreamWriter writer;
        /// <summary>
        ///     Whether or not to trace the client.
        /// </summary>
        private MailClientTracer tracer;
        /// <summary>
        ///     Written in front of outgoing commands.
        /// </summary>
        private string sendPrefix;
        /// <summary>
        ///     Written in front of incoming responses.
        /// </summary>
        private string recvPrefix;
        /// <summary>
        /// The greeting given when a connection to the server was established.
        /// </summary>
        private string firstResponse;

        /// <summary>
        ///     Initializes a new default POP3 client.
        /// </summary>
        public InternalPopClient(Stream stream, MailClientTracer tracer, string sendPrefix, string recvPrefix) {
            this.stream = stream;
            // Replies are decoded as Windows-1252 so that any byte survives, while commands are
            // written as ASCII.
            this.reader = new StreamReader(stream, Encoding.GetEncoding("Windows-1252"));
            this.writer = new StreamWriter(stream, Encoding.ASCII);
            this.tracer = tracer;
            this.sendPrefix = sendPrefix;
            this.recvPrefix = recvPrefix;

            // The greeting is read in the constructor. A -ERR or a missing greeting makes
            // construction throw.
            this.firstResponse = InternalReadResponse();
        }

        /// <summary>
        /// Sends a command with arguments to the server. Does not expect a
        /// response.
        /// </summary>
        private void SendCommand(string cmd, params string[] args) {
            writer.Write(cmd);
            foreach (string arg in args) {
                writer.Write(" ");
                writer.Write(arg);
            }

            writer.Write("\r\n");
            writer.Flush();

            if (tracer != null && sendPrefix != null)
                tracer.Trace(sendPrefix + " " + cmd + " " + (cmd == "PASS" ? "********" : String.Join(" ", args)));
        }

        /// <summary>
        ///     Reads a single server response and returns everything after
        ///     the server line prefix.
        /// </summary>
        private string InternalReadResponse() {
            string result = reader.ReadLine();
            // The line is traced before the null check, so a closed connection shows up in the
            // trace as an empty entry.
            if (tracer != null && recvPrefix != null)
                tracer.Trace(recvPrefix + " " + result);
            if (result == null)
                throw new InvalidDataException("The server did not respond.");
            if (result.StartsWith("+OK"))
                return result.Substring(Math.Min(result.Length, 4));
            else if (result.StartsWith("-ERR"))
                throw new InvalidDataException(result.Substring(Math.Min(result.Length, 5)));
            else
                throw new InvalidDataException("The server gave an unexpected response: " + result);
        }

        /// <summary> Parses a response line according to a template. </summary>
        /// <param name="response"> The response line to parse. 
        ///     May be prefixed with additional whitespace. </param>
        /// <param name="types"> 
        ///     A character string specifying the variable types.
        ///     The length of this string must be equal to the number of 
        ///     resulting objects.
        ///     Allowed characters are:
        ///     - 'I' = Integer
        ///     - 'S' = String
        /// </param>
        /// <returns> The individually parsed objects. </returns>
        private object[] InternalParseResponse(string response, string types) {
            var ret = new object[types.Length];

            string[] parts = response.Trim().Split(' ');
            // An exact count is required, so extra values in a reply throw just as missing ones
            // do.
            if (parts.Length != types.Length)
                throw new InvalidDataException(
                    "Not enough values in the response: expected " + types.Length + ", " + response);

            for (int i = 0; i < parts.Length; i++) {
                switch (types[i]) {
                    // Signed integers. Used for message numbers, total sizes.
                    case 'I':
                        ret[i] = int.Parse(parts[i]);
                        break;
                    // Strings. Used for UIDs.
                    case 'S':
                        ret[i] = parts[i];
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }

            return ret;
        }

        private string GetTypes<T>() {
            if (typeof(T) == typeof(string))
                return "S";
            else if (typeof(T) == typeof(int))
                return "I";
            else
                throw new NotSupportedException();
        }

        /// <summary>
        ///     Asserts that a response was precent. Throws
        ///     <see cref="System.IO.InvalidDataException" />
        ///     when the server did not respond.
        /// </summary>
        private void AssertResponse() {
            InternalReadResponse();
        }

        /// <summary> 
        ///     Reads the client request response and 
        ///     parses the part after the response.
        /// </summary>
        private object[] InternalReadAndParseResponse(string types) {
            return InternalParseResponse(InternalReadResponse(), types);
        }

        private T ReadAndParseResponse<T>() {
            // Only the first value is returned, but the reply must still contain exactly one.
            return (T)(InternalReadAndParseResponse(GetTypes<T>())[0]);
        }

        private void ReadAndParseResponse<T, U>(out T t, out U u) {
            var ret = InternalReadAndParseResponse(GetTypes<T>() + GetTypes<U>());
            t = (T)ret[0];
            u = (U)ret[1];
        }

        /// <summary>
        ///     Reads a multiline message. The final dot is not
        ///     part of the return string.
        /// </summary>
        private string ReadMessage() {
            var sb = new StringBuilder();

            while (true) {
                string result = reader.ReadLine();
                if (tracer != null && recvPrefix != null)
                    tracer.Trace(recvPrefix + " " + result);
                // A lone "." ends the multi-line reply. A null line here, meaning the connection
                // closed, would throw before that check.
                if (result == ".")
                    break;

                // Byte-stuffed lines, beginning with .
                // should have the . removed.
                if (result.Length > 0 && result[0] == '.')
                    result = result.Substring(1);
                sb.AppendLine(result);
            }

            return sb.ToString();
        }

        /// <summary>
        ///     Reads a multiline response where the lines are in the format of
        ///     number, separator, value. If the object before the separator
        ///     is understood as field number/message number, and the object
        ///     after the separator is understood as the value the field should be
        ///     set to/the UIDL.
        /// </summary>
        private Dictionary<T, U> ReadPairs<T, U>() {
            var ret = new Dictionary<T, U>();

            while (true) {
                string result = reader.ReadLine();
                if (tracer != null && recvPrefix != null)
                    tracer.Trace(recvPrefix + " " + result);
                if (result == ".")
                    break;
                var val = InternalParseResponse(result, GetTypes<T>() + GetTypes<U>());
                // A key that appears twice makes Dictionary.Add throw.
                ret.Add((T)val[0], (U)val[1]);
            }

            return ret;
        }

        /// <summary>
        ///     Terminates the connection.
        /// </summary>
        public void QUIT() {
            // No reply is read; the caller is expected to dispose of the stream afterwards.
            SendCommand("QUIT");
        }

        /// <summary>
        ///     Retrieves the mailbox status.
        /// </summary>
        /// <param name="messages">
        ///     The number of messages in the mailbox.
        /// </param>
        /// <param name="totalSize">
        ///     The total mailbox size in bytes.
        /// </param>
        public void STAT(out int messages, out int totalSize) {
            SendCommand("STAT");
            ReadAndParseResponse(out messages, out totalSize);
        }

        /// <summary>
        ///     Lists all messages in the mailbox and their
        ///     respective sizes in bytes.
        /// </summary>
        /// <returns>
        ///     A dictionary containing message number keys
        ///     and size values.
        /// </returns>
        public Dictionary<int, int> LIST() {
            SendCommand("LIST");
            AssertResponse();
            return ReadPairs<int, int>();
        }

        /// <summary>
        ///     Returns the source of the <paramref name="i" />th message
        ///     in the mailbox.
        /// </summary>
        public string RETR(int i) {
            SendCommand("RETR", i.ToString());
            AssertResponse();
            return ReadMessage();
        }

        /// <summary>
        ///     Does nothing. Used for keeping the connection alive and clearing traces.
        /// </summary>
        public void NOOP() {
            SendCommand("NOOP");
            AssertResponse();
        }

        /// <summary>
        ///     Marks <paramref name="i" />th message in the mailbox as deleted.
        ///     Visibility of deleted messages is implementation dependent. 
        ///     Changes to the mailbox are NOT applied unless you disconnect
        ///     gracefully (via QUIT).
        /// </summary>
        public void DELE(int i) {
            SendCommand("DELE", i.ToString());
            AssertResponse();
        }

        /// <summary>
        ///     Removes the deleted flag from all messages in the mailbox.
        /// </summary>
        public void RSET() {
            SendCommand("RSET");
            AssertResponse();
        }

        /// <summary>
        ///     Retrieves the message header and the first 
        ///     <paramref name="preview" /> lines from the body.
        /// </summary>
        public string TOP(int i, int preview) {
            SendCommand("TOP", i.ToString(), preview.ToString());
            AssertResponse();
            return ReadMessage();
        }

        /// <summary>
        ///     Retrieves the message digest (explained in the RFC in full) 
        ///     of every message. Message numbers whose messages are marked
        ///     as deleted are not returned.
        /// </summary>
        public Dictionary<int, string> UIDL() {
            SendCommand("UIDL");
            AssertResponse();
            return ReadPairs<int, string>();
        }

        /// <summary>
        ///     Equivalent to <see cref="UIDL" />, but only returns the digest
        ///     for one message.
        /// </summary>
        public void UIDL(int i, out string uidl) {
            SendCommand("UIDL", i.ToString());
            // The message number echoed by the server overwrites i, so i is discarded.
            ReadAndParseResponse(out i, out uidl);
        }

        /// <summary>
        ///     Identifies the username to use for authentication.
        /// </summary>
        /// <remarks>
        ///     Should be the first AUTH-state command sent.
        ///     (Unless the implementation flags the operation
        ///     as not important, like the NOOP command).
        /// </remarks>
        public void USER(string user) {
            SendCommand("USER", user);
            AssertResponse();
        }

        /// <summary>
        ///     Identifies the password to use for authentication.
        /// </summary>
        public void PASS(string password) {
            SendCommand("PASS", password);
            AssertResponse();
        }

        public void Dispose() {
            if (stream != null)
                stream.Dispose();

            // Setting stream to null makes a second Dispose call do nothing.
            stream = null;
        }
    }
}

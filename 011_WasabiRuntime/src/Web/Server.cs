/*
 * Gives scripts an ASP-style Server object that forwards every call to one of two private back
 * ends, chosen at construction. With an HttpContext it uses WebServer, which wraps
 * HttpServerUtility and keeps an error that scripts can set. WebServer also rewrites the ASP.NET
 * encoders' output so escaping and hex case follow the Wasabi rules. Without a context it uses
 * LocalServer, which resolves MapPath against the process's current directory and throws
 * NotImplementedException for everything else.
 */
using System;
using System.Web;
using System.IO;

namespace Wasabi.Runtime.Web
{
    public sealed class Server
    {
        IServer inner;

        /// <summary>
        /// A null context selects LocalServer, so only MapPath works on the resulting object.
        /// </summary>
        internal Server(HttpContext context)
        {
            if (context != null)
                inner = new WebServer(context);
            else
                inner = new LocalServer();
        }

        /// <summary>
        /// Always throws; the exception text says calls are expected to be removed before run time.
        /// </summary>
        public object CreateObject(string progid)
        {
            throw new NotImplementedException("The typechecker should remove calls to this method");
        }

        public string MachineName { get { return inner.MachineName; } }

        /// <summary>
        /// Both get and set pass straight to the back end; on LocalServer both throw.
        /// </summary>
        public int ScriptTimeout { get { return inner.ScriptTimeout; } set { inner.ScriptTimeout = value; } }

        public void ClearError()
        {
            inner.ClearError();
        }

        /// <summary>
        /// On WebServer this only stores the exception; GetLastError returns it ahead of ASP.NET's
        /// own error until ClearError.
        /// </summary>
        public void SetLastError(Exception ex)
        {
            inner.SetLastError(ex);
        }

        public Exception GetLastError()
        {
            return inner.GetLastError();
        }

        public void Execute(string path)
        {
            inner.Execute(path);
        }

        public string HtmlDecode(string s)
        {
            return inner.HtmlDecode(s);
        }

        public string HtmlEncode(string s)
        {
            return inner.HtmlEncode(s);
        }

        public string MapPath(string path)
        {
            return inner.MapPath(path);
        }

        public void Transfer(string path)
        {
            inner.Transfer(path);
        }

        public void TransferRequest(string path)
        {
            inner.TransferRequest(path);
        }

        public string UrlDecode(string s)
        {
            return inner.UrlDecode(s);
        }

        public string UrlEncode(string s)
        {
            return inner.UrlEncode(s);
        }

        public string UrlPathEncode(string s)
        {
            return inner.UrlPathEncode(s);
        }

        /// <summary>
        /// The members Server forwards; implemented by WebServer and LocalServer.
        /// </summary>
        interface IServer
        {
            string MachineName { get; }
            int ScriptTimeout { get; set; }
            void ClearError();
            void SetLastError(Exception ex);
            Exception GetLastError();
            void Execute(string path);
            string HtmlDecode(string s);
            string HtmlEncode(string s);
            string MapPath(string path);
            void Transfer(string path);
            void TransferRequest(string path);
            string UrlDecode(string s);
            string UrlEncode(string s);
            string UrlPathEncode(string s);
        }

        sealed class WebServer : IServer
        {
            HttpServerUtility server;

            /// <summary>
            /// Set through SetLastError and reset by ClearError. While it is non-null, GetLastError returns it instead
            /// of the ASP.NET error.
            /// </summary>
            Exception lastError;

            internal WebServer(HttpContext context)
            {
                // Only the HttpServerUtility is kept, not the context.
                server = context.Server;
            }

            public object CreateObject(string progid)
            {
                throw new NotImplementedException("The typechecker should remove calls to this method");
            }

            public string MachineName
            {
                get { return server.MachineName; }
            }

            public int ScriptTimeout
            {
                get { return server.ScriptTimeout; }
                set { server.ScriptTimeout = value; }
            }

            public void ClearError()
            {
                // Clears both the script-set error and ASP.NET's own, so GetLastError afterwards
                // returns neither.
                lastError = null;
                server.ClearError();
            }

            public void SetLastError(Exception ex)
            {
                lastError = ex;
            }

            public Exception GetLastError()
            {
                //return the error we may have created ourselves,
                //otherwise use the server utility method
                return lastError ?? server.GetLastError();
            }

            public void Execute(string path)
            {
                server.Execute(path);
            }

            public string HtmlDecode(string s)
            {
                return server.HtmlDecode(s);
            }

            public string HtmlEncode(string s)
            {
                return server.HtmlEncode(s);
            }

            /// <summary>
            /// Every path resolves against server.MapPath("."), the current request's directory.
            /// Examples: "." becomes "" and maps to that directory itself. "./img/a.png" loses its
            /// dot, then its leading slash, and maps to img/a.png below it. "/x" also loses its
            /// slash, so it lands under the current directory, not the site root. "../x" keeps both
            /// dots and is joined unchanged.
            /// </summary>
            public string MapPath(string path)
            {
                if (path == ".") path = "";
                if (path.Length > 1 && path[0] == '.' && path[1] != '.') path = path.Substring(1);
                // Backslashes become the platform separator, so sub\file and sub/file both work;
                // on Windows the separator is already a backslash and nothing changes.
                path = path.Replace('\\', Path.DirectorySeparatorChar);
                // Leading slashes and backslashes are trimmed because Path.Combine would otherwise
                // treat a rooted second part as the whole result.
                return Path.Combine(server.MapPath("."), path.TrimStart("\\/".ToCharArray()));
            }

            public void Transfer(string path)
            {
                server.Transfer(path);
            }

            public void TransferRequest(string path)
            {
                server.TransferRequest(path);
            }

            public string UrlDecode(string s)
            {
                return server.UrlDecode(s);
            }

            /// <summary>
            /// ASP.NET's encoder writes hex digits in lower case, turns a space into '+', and
            /// leaves characters such as !*()_-. unencoded. The loop below escapes those characters
            /// and upper-cases hex digits after a percent sign. Example: "a_b é" comes back from
            /// ASP.NET as "a_b+%c3%a9" and leaves here as "a%5Fb+%C3%A9".
            /// </summary>
            public string UrlEncode(string s)
            {
                string result = server.UrlEncode(s);

                // Null or empty results are returned unchanged.
                if (string.IsNullOrEmpty(result))
                    return result;

                //we need to match the Wasabi Server.UrlEncode's odd way of encoding
                //unusual characters

                var Sb = new System.Text.StringBuilder();

                for (int i = 0; i < result.Length; i++)
                {
                    char c = result[i];
                    switch (c)
                    {
                        case '!':
                            Sb.Append("%21");
                            break;
                        case '*':
                            Sb.Append("%2A");
                            break;
                        case '(':
                            Sb.Append("%28");
                            break;
                        case ')':
                            Sb.Append("%29");
                            break;
                        case '_':
                            Sb.Append("%5F");
                            break;
                        case '-':
                            Sb.Append("%2D");
                            break;
                        case '.':
                            Sb.Append("%2E");
                            break;
                        case '\'':
                            Sb.Append("%27");
                            break;
                        case '+':
                        case ',':
                            if (i - 1 > 0 && result[i - 1] == '%' || i - 2 > 0 && result[i - 2] == '%')
                                c = char.ToUpperInvariant(c);
                            Sb.Append(c);
                            break;
                        default:
                            // Only the two characters after a percent sign are hex digits of an
                            // escape, so only those are upper-cased; the 'a' in "%20a" is three
                            // places on and stays lower case.
                            if (c >= 'a' && c <= 'f')
                                if (i - 1 >= 0 && result[i - 1] == '%' || i - 2 >= 0 && result[i - 2] == '%')
                                    c = char.ToUpperInvariant(c);
                            Sb.Append(c);
                            break;
                    }
                }

                return Sb.ToString();
            }

            /// <summary>
            /// Example: "a%b c?x y" splits into path "a%b c" and query "x y". The path splits at
            /// the percent sign into "a" and "b c", giving "a%25b%20c". The query is then appended
            /// with only its spaces escaped, for "a%25b%20c?x%20y".
            /// </summary>
            public string UrlPathEncode(string s)
            {
                if (string.IsNullOrEmpty(s))
                    return s;

                //split off (and later restore) any query string
                //(matches Wasabi behavior, which never encodes queries)
                var query = s.Split('?');
                string path;
                if (query.Length == 0)
                    path = s;
                else
                    path = query[0];

                //HttpServerUtility refuses to encode a percent (%) sign (but not
                //if it is followed by an encoded character).  Instead, split and
                //re-encode the string, to replicate the Wasabi behavior
                System.Text.StringBuilder Sb = new System.Text.StringBuilder();
                // Every percent sign is written as %25 between encoded pieces, so an escape
                // already present is encoded again: "%20" becomes "%2520".
                string[] parts = path.Split(new char[] { '%' });
                bool first = true;
                foreach (string part in parts)
                {
                    if (!first) Sb.Append("%25");
                    Sb.Append(server.UrlPathEncode(part));
                    first = false;
                }

                //Wasabi escaped a few more characters than ASP.NET does; do those here
                string result = Sb.ToString();
                Sb = new System.Text.StringBuilder();
                // Escapes characters that ASP.NET's path encoder leaves alone, and upper-cases hex
                // digits after a percent sign the same way UrlEncode does.
                for (int i = 0; i < result.Length; i++)
                {
                    char c = result[i];
                    switch (c)
                    {
                        case '"':
                            Sb.Append("%22");
                            break;
                        case '\'':
                            Sb.Append("%27");
                            break;
                        case '(':
                            Sb.Append("%28");
                            break;
                        case ')':
                            Sb.Append("%29");
                            break;
                        case ',':
                            Sb.Append("%2C");
                            break;
                        case ';':
                            Sb.Append("%3B");
                            break;
                        case '<':
                            Sb.Append("%3C");
                            break;
                        case '=':
                            Sb.Append("%3D");
                            break;
                        case '>':
                            Sb.Append("%3E");
                            break;
                        case '[':
                            Sb.Append("%5B");
                            break;
                        case '\\':
                            Sb.Append("%5C");
                            break;
                        case ']':
                            Sb.Append("%5D");
                            break;
                        case '^':
                            Sb.Append("%5E");
                            break;
                        case '`':
                            Sb.Append("%60");
                            break;
                        case '{':
                            Sb.Append("%7B");
                            break;
                        case '|':
                            Sb.Append("%7C");
                            break;
                        case '}':
                            Sb.Append("%7D");
                            break;
                        default:
                            //check for hex characters (a-f); they need to be made uppercase
                            if (c >= 'a' && c <= 'f')
                                if (i - 1 >= 0 && result[i - 1] == '%' || i - 2 >= 0 && result[i - 2] == '%')
                                    c = char.ToUpperInvariant(c);
                            Sb.Append(c);
                            break;
                    }
                }

                //restore query string if it existed
                for (int i = 1; i < query.Length; i++)
                {
                    // Each later piece of the split is rejoined with '?', so "a?b?c" keeps both
                    // question marks and only spaces in b and c are escaped.
                    Sb.Append("?");
                    Sb.Append(query[i].Replace(" ", "%20"));
                }

                return Sb.ToString();
            }
        }

        /// <summary>
        /// Used when Server has no HttpContext; every member other than MapPath throws
        /// NotImplementedException.
        /// </summary>
        sealed class LocalServer : IServer
        {
            string IServer.MachineName
            {
                get { throw new NotImplementedException(); }
            }

            int IServer.ScriptTimeout
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            void IServer.ClearError()
            {
                throw new NotImplementedException();
            }

            void IServer.SetLastError(Exception ex)
            {
                throw new NotImplementedException();
            }

            Exception IServer.GetLastError()
            {
                throw new NotImplementedException();
            }

            void IServer.Execute(string path)
            {
                throw new NotImplementedException();
            }

            string IServer.HtmlDecode(string s)
            {
                throw new NotImplementedException();
            }

            string IServer.HtmlEncode(string s)
            {
                throw new NotImplementedException();
            }

            string IServer.MapPath(string path)
            {
                // Backslashes become the platform separator, then GetFullPath resolves the result
                // against the process's current directory, so data\x.txt maps to a file under that
                // directory.
                path = path.Replace('\\', Path.DirectorySeparatorChar);
                return Path.GetFullPath(path);
            }

            void IServer.Transfer(string path)
            {
                throw new NotImplementedException();
            }

            void IServer.TransferRequest(string path)
            {
                throw new NotImplementedException();
            }

            string IServer.UrlDecode(string s)
            {
                throw new NotImplementedException();
            }

            string IServer.UrlEncode(string s)
            {
                throw new NotImplementedException();
            }

            string IServer.UrlPathEncode(string s)
            {
                throw new NotImplementedException();
            }
        }
    }
}

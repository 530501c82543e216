/*
 * Script-facing HTTP client registered under the MsXml2.ServerXmlHttp progid. Open builds a fresh
 * HttpWebRequest and drops earlier response state. Send writes any body, then gets the response at
 * once or, in async mode, through a callback. Status, headers, cookies and text are then read from
 * the stored response. Many members use request or response without a null check, so they need
 * Open first and, for response members, a finished Send.
 */
using System;
using System.Net;
using System.IO;

namespace Wasabi.Runtime.Xml
{
    [Global, WasabiAlias("ProgId:MsXml2.ServerXmlHttp")]
    public sealed class ServerXmlHttp
    {
        /// <summary>
        /// Milliseconds, copied into each request by Open, so SetTimeout only affects requests
        /// opened later.
        /// </summary>
        private int msTimeout = 3000;

        /// <summary>
        /// Kept across Open calls: passing null for async leaves the previous mode in place.
        /// </summary>
        private bool async;
        private HttpWebRequest request;
        private HttpWebResponse response;
        private string content;

        public void Abort()
        {
            request.Abort();
        }

        public string GetResponseHeader(string header)
        {
            return response.Headers[header];
        }

        public void SetRequestHeader(string header, string value)
        {
            request.Headers[header] = value;
        }

        public bool AcceptCookies
        {
            get { return request.CookieContainer != null; }
            set
            {
                // Either assigned value only makes sure a container exists; setting false does not
                // remove one.
                if(request.CookieContainer == null)
                    request.CookieContainer = new CookieContainer();
            }
        }

        public CookieCollection ResponseCookies
        {
            get { return response.Cookies; }
        }

        public CookieContainer RequestCookies
        {
            get
            {
                if(request.CookieContainer == null)
                    request.CookieContainer = new CookieContainer();
                return request.CookieContainer;
            }
        }

        public void SetTimeout(int ms)
        {
            msTimeout = ms;
        }

        public void Open(string method, string url, bool? async = null, string username = null, string password = null)
        {
            // Closing the old response releases its connection before a new request replaces it.
            if(response != null)
                response.Close();
            response = null;
            // Clearing the cache makes ResponseText read the new response instead of returning the
            // old body.
            content = null;
            request = (HttpWebRequest) WebRequest.Create(url);
            request.Method = method;
            request.Timeout = msTimeout;
            if(username != null)
                request.Credentials = new NetworkCredential(username, password);
            if(async != null)
                this.async = async.Value;
        }

        /// <summary>
        /// Accepts a server certificate only when the SSL policy check reported no errors.
        /// </summary>
        private static bool CustomValidation(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert,
            System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            return error == System.Net.Security.SslPolicyErrors.None;
        }

        public void Send(string postData = null)
        {
            // An empty GET body is treated as no body, because getting a request stream for a GET
            // throws.
            if(postData != null && postData.Length == 0 && request.Method.ToUpper() == "GET")
                postData = null;

            // The handler is added to the process-wide callback on HTTPS sends; any earlier copy
            // is removed first so only one stays registered.
            if(request.RequestUri.ToString().ToLower().StartsWith("https"))
            {
                ServicePointManager.ServerCertificateValidationCallback -= CustomValidation;
                ServicePointManager.ServerCertificateValidationCallback += CustomValidation;
            }

            if(postData != null)
            {
                // Only POST gets a form content type and an explicit length. The length is the
                // UTF-8 byte count, so "a=é" gives 4 because é takes two bytes, which matches the
                // StreamWriter's default UTF-8 output.
                if(request.Method.ToUpper() == "POST")
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = System.Text.Encoding.UTF8.GetByteCount(postData);
                }

                // Disposing the writer closes the request stream, which must happen before the
                // response is requested.
                using(StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                    writer.Write(postData);
            }

            if(async)
            {
                // Returns at once; response stays null, so ReadyState reads 1 and Status 503 until
                // FinishSend stores one.
                request.BeginGetResponse(FinishSend, null);
            }
            else
            {
                try { response = (HttpWebResponse) request.GetResponse(); }
                catch(WebException e)
                {
                    // HTTP error statuses arrive as WebException. An attached response is kept, so
                    // Status reports for example 404; without one the exception propagates.
                    if(e.Response == null) throw;
                    else response = (HttpWebResponse) e.Response;
                }
            }
        }

        private void FinishSend(IAsyncResult ar)
        {
            // Runs on a callback thread. A failure with no response is dropped, leaving response
            // null.
            try { response = (HttpWebResponse) request.EndGetResponse(ar); }
            catch(WebException e)
            {
                if(e.Response == null) return;
                else response = (HttpWebResponse) e.Response;
            }
        }

        public int ReadyState
        {
            get
            {
                if(request == null) return 0;
                if(response == null) return 1;
                // States 2 and 3 are never reported; any stored response counts as complete.
                return 4;
            }
        }

        public string ResponseText
        {
            get
            {
                if(content == null)
                {
                    // The stream can be read only once, so the body is cached until the next Open.
                    using(StreamReader reader = new StreamReader(response.GetResponseStream()))
                        content = reader.ReadToEnd();
                }
                return content;
            }
        }

        public int Status
        {
            get {
                // 503 stands in whenever no response is stored yet.
                if(response == null) return 503;
                return (int) response.StatusCode;
            }
        }

        public string StatusText
        {
            get {
                if(response == null) return "Unknown";
                // Gives the enum name, such as "NotFound" for 404, not the server's reason phrase.
                return response.StatusCode+"";
            }
        }

        public void WaitForResponse(int ms)
        {
            // Sleeps the full interval even if the response arrives sooner.
            System.Threading.Thread.Sleep(ms);
        }
    }

}

/*
 * Gives script code one request API that works both inside ASP.NET and outside it. The constructor
 * picks an implementation once: WebRequest forwards each member to the HttpRequest of the given
 * HttpContext, while LocalRequest stands in when no HttpContext exists, as in unit tests run
 * without a web server. Every public member of Request just delegates to that chosen
 * implementation, so callers see the same shape in either mode. Request objects are built by
 * Context from its captured HttpContext, which may be null.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Collections.Specialized;
using Wasabi.Runtime;

namespace Wasabi.Runtime.Web
{
    /// <summary>
    /// A wrapper around the ASP.Net Request object
    /// </summary>
    [WasabiAlias("IRequest")]
    [Global()]
    public sealed class Request
    {
        #region Implementation: Plumbing
        /// <summary>
        /// Members both implementations must supply; Request holds one instance of this and
        /// forwards to it.
        /// </summary>
        interface IRequest
        {
            byte[] BinaryRead(int c);

            System.Web.HttpCookieCollection Cookies { get; }

            System.Collections.Specialized.NameValueCollection Form { get; }

            System.Collections.Specialized.NameValueCollection QueryString { get; }

            System.IO.Stream InputStream { get; }

            string QueryStringFull { get; }
            string FormStringFull { get; }
            string this[string key] { get; }

            System.Collections.Specialized.NameValueCollection ServerVariables { get; }
            System.Collections.Specialized.NameValueCollection Headers { get; }

            System.Web.HttpFileCollection Files { get; }

            int TotalBytes { get; }

            System.Uri Url { get; }

            string ApplicationPath { get; }

            bool IsLocal { get; }
        }

        /// <summary>
        /// Set once in the constructor and never replaced, so a Request stays bound to the mode
        /// chosen when it was built.
        /// </summary>
        IRequest inner;
        #endregion

        #region Implementation: WebRequest
        /// <summary>
        /// Thin adapter: each member returns the matching HttpRequest member, so results, including
        /// those for missing keys, are what ASP.NET gives.
        /// </summary>
        sealed class WebRequest : IRequest
        {
            HttpRequest inner;

            public WebRequest(HttpContext context)
            {
                inner = context.Request;
            }

            public byte[] BinaryRead(int c)
            {
                return inner.BinaryRead(c);
            }

            public HttpCookieCollection Cookies
            {
                get { return inner.Cookies; }
            }

            public NameValueCollection Form
            {
                get { return inner.Form; }
            }

            public NameValueCollection QueryString
            {
                get { return inner.QueryString; }
            }

            public Stream InputStream
            {
                get { return inner.InputStream; }
            }

            /// <summary>
            /// Rebuilds the posted form as key=value pairs joined by '&amp;', in the order the Form
            /// collection lists its keys. Keys and values are written as stored, with no URL
            /// encoding; a key with several values appears once with its values comma-joined, as
            /// NameValueCollection returns them. Example: Form a=1, b=2 gives "a=1&amp;b=2"; an
            /// empty form gives an empty string.
            /// </summary>
            public string FormStringFull
            {
                get
                {
                    StringBuilder cur = new StringBuilder();
                    foreach (string key in this.Form.Keys)
                    {
                        // The separator goes only before the second and later pairs, so the result
                        // never starts or ends with '&'.
                        if (cur.Length > 0) { cur.Append("&"); }
                        cur.Append(
                            string.Format(
                                "{0}={1}",
                                key, this.Form[key]));
                    }
                    return cur.ToString();
                }
            }

            public string this[string key]
            {
                get { return inner[key]; }
            }

            public NameValueCollection ServerVariables
            {
                get { return inner.ServerVariables; }
            }

            public NameValueCollection Headers
            {
                get { return inner.Headers; }
            }

            public int TotalBytes
            {
                get { return inner.TotalBytes; }
            }

            public Uri Url
            {
                get { return inner.Url; }
            }

            public string QueryStringFull
            {
                get
                {
                    // Uri.Query keeps its leading '?', so it is trimmed here: "?x=1&y=2" becomes
                    // "x=1&y=2", and a URL with no query gives an empty string. TrimStart removes
                    // every leading '?', not only the first.
                    return inner.Url.Query.TrimStart("?".ToCharArray());
                }
            }

            public HttpFileCollection Files
            {
                get { return inner.Files; }
            }

            public string ApplicationPath
            {
                get { return inner.ApplicationPath; }
            }

            public bool IsLocal
            {
                get { return inner.IsLocal; }
            }
        }
        #endregion

        #region Inmplementation: LocalRequest
        /// <summary>
        /// This implementation is a fake to allow unit tests to work.
        /// </summary>
        sealed class LocalRequest : IRequest
        {
            HttpCookieCollection _cookies;
            NameValueCollection _serverVariables;
            NameValueCollection _headers;
            NameValueCollection _Form;
            NameValueCollection _QueryString;
            Uri _url;

            public LocalRequest()
            {
            }

            public byte[] BinaryRead(int c)
            {
                throw new NotImplementedException();
            }

            public HttpCookieCollection Cookies
            {
                get { return _cookies; }
            }

            public NameValueCollection Form
            {
                get { return _Form; }
            }

            public NameValueCollection QueryString
            {
                get { return _QueryString; }
            }

            public Stream InputStream
            {
                get { throw new NotImplementedException(); }
            }

            public string QueryStringFull
            {
                get { throw new NotImplementedException(); }
            }

            public string FormStringFull
            {
                get
                {
                    // Same joining rule as WebRequest.FormStringFull, applied to the local Form
                    // collection, so both modes format the form identically.
                    StringBuilder cur = new StringBuilder();
                    foreach (string key in this.Form.Keys)
                    {
                        if (cur.Length > 0) { cur.Append("&"); }
                        cur.Append(
                            string.Format(
                                "{0}={1}",
                                key, this.Form[key]));
                    }
                    return cur.ToString();
                }
            }

            public string this[string key]
            {
                get
                {
                    // Form is checked first and QueryString only when Form has no value, so a key
                    // in both resolves to the form value. Example: Form x=1 and QueryString x=2
                    // give "1".
                    string val = _Form[key];
                    if (val == null) { val = _QueryString[key]; }
                    return val;
                }
                set
                {
                    // Writing to both collections means a later get finds the value whichever
                    // collection holds it; the outer Request indexer exposes only the getter.
                    _Form[key] = value;
                    _QueryString[key] = value;
                }
            }

            public NameValueCollection ServerVariables
            {
                get { return _serverVariables; }
            }

            public NameValueCollection Headers
            {
                get { return _headers; }
            }

            public HttpFileCollection Files
            {
                get { throw new NotImplementedException(); }
            }

            public int TotalBytes
            {
                get { throw new NotImplementedException(); }
            }

            public Uri Url
            {
                get { return _url; }
            }

            public string ApplicationPath
            {
                // Reports the site root so path-building code has a base to work from outside a
                // web server.
                get { return @"/"; }
            }

            public bool IsLocal
            {
                get { throw new NotImplementedException(); }
            }
        }
        #endregion

        #region Outers
        internal Request(HttpContext webContext)
        {
            if (webContext != null) {
                inner = new WebRequest(webContext);
            }
            else {
                inner = new LocalRequest();
            }
        }

        /// <summary>
        /// From here on each member forwards to inner unchanged, so the web or local implementation
        /// above decides every result.
        /// </summary>
        public byte[] BinaryRead(int c)
        {
            return inner.BinaryRead(c);
        }

        public HttpCookieCollection Cookies
        {
            get { return inner.Cookies; }
        }

        public NameValueCollection Form
        {
            get { return inner.Form; }
        }

        public NameValueCollection QueryString
        {
            get { return inner.QueryString; }
        }

        public Stream InputStream
        {
            get { return inner.InputStream; }
        }

        public string QueryStringFull
        {
            get { return inner.QueryStringFull; }
        }

        public string FormStringFull
        {
            get { return inner.FormStringFull; }
        }

        /// <summary>
        /// Read-only at this level: only the getter is forwarded, whatever the inner implementation
        /// offers.
        /// </summary>
        public string this[string key]
        {
            get { return inner[key]; }
        }

        public NameValueCollection ServerVariables
        {
            get { return inner.ServerVariables; }
        }

        public NameValueCollection Headers
        {
            get { return inner.Headers; }
        }

        public int TotalBytes
        {
            get { return inner.TotalBytes; }
        }

        public Uri Url
        {
            get { return inner.Url; }
        }

        public HttpFileCollection Files
        {
            get { return inner.Files; }
        }

        public string ApplicationPath
        {
            get { return inner.ApplicationPath; }
        }

        public bool IsLocal
        {
            get { return inner.IsLocal; }
        }
        #endregion
    }
}

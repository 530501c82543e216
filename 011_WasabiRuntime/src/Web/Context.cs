using System;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using Wasabi.Runtime;

namespace Wasabi.Runtime.Web
{
    /// <summary>
    /// Represents the context of the current request.
    /// This is useful as Wasabi has no concept of globals.
    /// </summary>
    public sealed class Context
    {
        /// <summary>
        /// ThreadStatic gives each thread its own slot; on a new thread it starts null and Current
        /// fills it on first read.
        /// </summary>
        [ThreadStatic]
        static Context current;

        internal HttpContext webContext;

        Response response;
        Request request;
        Server server;
        Session session;
        Application application;
        IDictionary items;

        #region Static Members
        /// <summary>
        /// Get the current context.
        /// </summary>
        public static Context Current
        {
            get
            {
                if (current == null) { current = new Context(); }
                return current;
            }
            set { current = value; }
        }
        #endregion

        public Response Response
        {
            // Built on first use, then reused, so repeated reads within one Context return the
            // same wrapper.
            get { return response ?? (response = new Response(webContext)); }
        }

        public Request Request
        {
            get { return request ?? (request = new Request(webContext)); }
        }

        public Server Server
        {
            get { return server ?? (server = new Server(webContext)); }
        }

        public Session Session
        {
            get { return session ?? (session = new Session(webContext)); }
        }

        public Application Application
        {
            get { return application ?? (application = new Application(webContext)); }
        }

        public System.Collections.IDictionary Items
        {
            get { return items; }
        }

        public TraceContext Trace
        {
            get
            {
                // Outside a web request this returns null rather than throwing.
                if (webContext == null) { return null; }
                return webContext.Trace;
            }
        }

        internal Context()
        {
            this.webContext = HttpContext.Current;

            // Items is never null: the request's own Items when there is a web request, otherwise
            // an empty Dictionary<object,object>.
            if (webContext != null) { items = webContext.Items; }
            else { items = new Dictionary<object,object>(); }
}

        internal static void Reset()
        {
            current = null;
        }
    }
}

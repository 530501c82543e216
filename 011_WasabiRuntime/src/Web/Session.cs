using System.Web;
using System.Web.SessionState;
using System.Collections.Generic;
using Wasabi.Runtime;

namespace Wasabi.Runtime.Web
{
    /// <summary>
    /// Wrapper around the built in Asp.Net Session.  As Wasabi does not have globals
    /// use this to interact with asp.net built-ins.
    /// </summary>
    public sealed class Session
    {
        #region Implementation:
        //// Programmer notes
        // This implementation abstracts away the implementation of the Session object.  One implementation
        // is an Asp.Net implementation (i.e. WebSession).  The other implementation is for unit test
        // purposes.  The UnitTestHost turns on and off per unit test debug output.  This is important
        // because unit tests should not depend on a web server to execute.
		interface ISession
		{
			int CodePage { get; set; }
			object this[ string key ] { get; set; }
			string[] Contents { get; }
			string SessionID { get; }
			bool IsNewSession { get; }

			void Abandon();
		}

		ISession inner;

        #region Implementation: WebSession
        sealed class WebSession : ISession
        {
            HttpSessionState session;

            public WebSession(HttpContext context)
            {
                session = context.Session;
            }

            public int CodePage
            {
                get { return session.CodePage; }
                set { session.CodePage = value; }
            }

            public string SessionID
            {
                get { return session.SessionID; }
            }

            public object this[string key]
            {
                // The ASP.NET session returns null for a missing key. LocalSession does the same.
                get { return session[key]; }
                set { session[key] = value; }
            }

            public string[] Contents
            {
                get
                {
                    // Returns a copy of the key names, not the values, despite the property's
                    // name.
                    string[] keys = new string[session.Keys.Count];
                    for (int i = 0; i < session.Keys.Count; i++)
                    {
                        keys[i] = session.Keys[i];
                    }
                    return keys;
                }
            }

            public bool IsNewSession
            {
                get { return session.IsNewSession; }
            }

            public void Abandon()
            {
                session.Abandon();
            }
        }
        #endregion

        #region Implementation: LocalSession
        sealed class LocalSession : ISession
        {
            int codePage;
            Dictionary<string, object> dict;

            public LocalSession()
            {
                dict = new Dictionary<string, object>();
            }

            public int CodePage
            {
                get { return codePage; }
                set { codePage = value; }
            }

            public string SessionID
            {
                // Every local session shares this same constant ID.
                get { return "LocalSession"; }
            }

            public object this[string key]
            {
                // A missing key returns null, as the ASP.NET session does.
                get
                {
                    object value;
                    return dict.TryGetValue(key, out value) ? value : null;
                }
                set { dict[key] = value; }
            }

            public string[] Contents
            {
                get
                {
                    int i = 0;
                    string[] data = new string[dict.Keys.Count];
                    foreach (string k in dict.Keys) { data[i++] = k; }
                    return data;
                }
            }

            public bool IsNewSession
            {
                get { return false; }
            }

            /// <summary>
            /// Leaves the stored values in place, so data survives a call to Abandon in tests.
            /// </summary>
            public void Abandon()
            { }
        }
        #endregion
        #endregion

        #region Outers
        internal Session(HttpContext webContext)
        {
            // Chosen once per Session. A null web context means a unit test without a server, so
            // the in-memory implementation is used.
            if (webContext != null) inner = new WebSession(webContext);
            else inner = new LocalSession();
        }

        public int CodePage {
            get { return inner.CodePage; }
            set { inner.CodePage = value; }
        }

        public string SessionID {
            get { return inner.SessionID; }
        }

        public object this[string key]
        {
            get { return inner[key]; }
            set { inner[key] = value; }
        }

        public string[] Contents {
            get { return inner.Contents; }
        }

        public bool IsNewSession {
            get { return inner.IsNewSession; }
        }

        public void Abandon() {
            inner.Abandon();
        }
        #endregion
    }
}

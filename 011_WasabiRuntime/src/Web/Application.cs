/*
 * Lets runtime code read and write application-wide state the same way with or without a web
 * server. The constructor picks an implementation once: WebApplication forwards to the
 * HttpApplicationState of the given HttpContext, while LocalApplication keeps values in a private
 * dictionary when the context is null. The outer members delegate to that choice, and Context
 * creates one Application lazily for each Context instance.
 */
using System;
using System.Web;
using System.Collections.Generic;
using Wasabi.Runtime;

namespace Wasabi.Runtime.Web
{
    /// <summary>
    /// A wrapper around the ASP.Net application object.  Allows environment agnostic
    /// interactions with the application.
    /// </summary>
    public sealed class Application
    {
        #region Innards
        /// <summary>
        /// Contract both implementations meet; the outer Application calls only through this
        /// interface.
        /// </summary>
        interface IApplication
        {
            object this[string key] { get; set; }
            string[] Keys { get; }

            void Lock();
            void UnLock();

            System.Web.HttpApplicationState Contents { get; }
        }

        IApplication inner;

        #region Implementation: WebApplication
        sealed class WebApplication : IApplication
        {
            System.Web.HttpApplicationState application;

            public WebApplication(System.Web.HttpContext context)
            {
                application = context.Application;
            }

            public object this[string key]
            {
                get { return application[key]; }
                set { application[key] = value; }
            }

            public string[] Keys
            {
                get {
                    // Copies the key names into a fresh array, so the caller gets a snapshot
                    // rather than the live key collection; an empty state yields a zero-length
                    // array.
                    string[] rKeys = new string[application.Keys.Count];
                    for (int i = 0; i < application.Keys.Count; i++)
                    {
                            rKeys[i] = application.Keys[i];
                    }
                    return rKeys;
                }
            }

            public void Lock()
            {
                application.Lock();
            }

            public void UnLock()
            {
                application.UnLock();
            }

            public System.Web.HttpApplicationState Contents
            {
                get { return application.Contents; }
            }
        }
        #endregion

        #region Implementation: LocalApplication
        sealed class LocalApplication : IApplication
        {
            /// <summary>
            /// Values live only in this instance, so state set outside a web request is kept per
            /// Application object.
            /// </summary>
            Dictionary<string, object> data;

            public LocalApplication()
            {
                data = new Dictionary<string, object>();
            }

            public object this[string key]
            {
                get
                {
                    object value;
                    // A missing key yields null instead of the KeyNotFoundException the dictionary
                    // indexer would throw, matching how the ASP.NET application state answers
                    // absent keys.
                    return data.TryGetValue(key, out value) ? value : null;
                }
                set
                {
                    data[key] = value;
                }
            }

            public string[] Keys
            {
                get
                {
                    string[] rKeys = new string[data.Keys.Count];
                    // Snapshot of the keys in the dictionary's enumeration order.
                    data.Keys.CopyTo(rKeys, 0);
                    return rKeys;
                }
            }


            public void Lock()
            {
                throw new NotImplementedException();
            }

            public void UnLock()
            {
                throw new NotImplementedException();
            }

            public System.Web.HttpApplicationState Contents
            {
                get { throw new NotImplementedException(); }
            }
        }
        #endregion
        #endregion
        #region Outers
        public Application(System.Web.HttpContext context)
        {
            // The null test selects the mode; Context passes the HttpContext it captured, which is
            // null outside ASP.NET.
            if (context != null) inner = new WebApplication(context);
            else inner = new LocalApplication();
        }

        public object this[string key]
        {
            get { return inner[key]; }
            set { inner[key] = value; }
        }

        public string[] Keys
        {
            get { return inner.Keys; }
        }

        public void Lock()
        {
            inner.Lock();
        }

        public void UnLock()
        {
            inner.UnLock();
        }

        public System.Web.HttpApplicationState Contents
        {
            get { return inner.Contents; }
        }
        #endregion

    }
}

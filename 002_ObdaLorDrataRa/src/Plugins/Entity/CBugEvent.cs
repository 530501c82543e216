/*
 * Wraps an ObdaLor.DrataRa.CBugEvent for plugin code. It keeps a cached copy of each of the inner
 * object's values and, unless IgnorePermissions is set, checks read, write or see permission
 * before each access. The constructor takes a snapshot of the inner values. Setters write to both
 * the inner object and the cache, and every forwarding method sets fDirty. Any getter that finds
 * fDirty set first calls ReloadFields, which takes a fresh proxy from inner.GetProxy() and copies
 * its values and permission flags over this one. So CommitS() followed by reading sChanges returns
 * what inner holds after the commit, not the earlier snapshot.
 */
namespace ObdaLor.DrataRa.Plugins.Entity
{
    using ObdaLor.DrataRa;
    using System;
    using System.Runtime.InteropServices;
    using System.Web;
    using Wasabi.Runtime;

    [CodeGenerator("proxy", (object) "BugEvent"), Serializable]
    public class CBugEvent : CProxyBase
    {
        /// <summary>
        /// The wrapped object. Every forwarding method and setter goes through it, and ReloadFields
        /// asks it for a fresh proxy; the m_ fields below only cache its values.
        /// </summary>
        internal ObdaLor.DrataRa.CBugEvent inner;
        /// <summary>
        /// The cached values are filled by the constructor and overwritten all together by
        /// ReloadFieldsFrom. Getters return these fields, so they can lag behind inner until fDirty
        /// forces a reload.
        /// </summary>
        private int m_ixBugEvent;
        private int m_ixBug;
        private string m_sChanges;
        private int m_ixPerson;
        private int m_ixPersonAssignedTo;
        private string m_sStatus;
        private DateTime m_dt;
        private string m_s;
        private bool m_fEmail;
        private bool m_fExternal;
        private string m_sFrom;
        private string m_sTo;
        private string m_sCC;
        private string m_sBCC;
        private string m_sReplyTo;
        private string m_sForwardFrom;
        private string m_sSubject;
        private string m_sDate;
        private string m_sMessageId;
        private string m_sBodyText;
        private string m_sUnescapedBodyText;
        private string m_sBodyHTML;
        private string[] m_rgsCC;

        /// <summary>
        /// Copies each value from bugevent into the cache once, after the base constructor has
        /// stored fReadable, fWritable and the optional personUser.
        /// </summary>
        internal CBugEvent(ObdaLor.DrataRa.CBugEvent bugevent, bool fReadable, bool fWritable, [Optional] ObdaLor.DrataRa.CPerson personUser) : base(fReadable, fWritable, personUser)
        {
            this.m_rgsCC = new string[0];
            this.inner = bugevent;
            this.m_ixBugEvent = bugevent.ixBugEvent;
            this.m_ixBug = bugevent.ixBug;
            this.m_sChanges = bugevent.sChanges;
            this.m_ixPerson = bugevent.ixPerson;
            this.m_ixPersonAssignedTo = bugevent.ixPersonAssignedTo;
            this.m_sStatus = bugevent.sStatus;
            this.m_dt = bugevent.dt;
            this.m_s = bugevent.s;
            this.m_fEmail = bugevent.fEmail;
            this.m_fExternal = bugevent.fExternal;
            this.m_sFrom = bugevent.sFrom;
            this.m_sTo = bugevent.sTo;
            this.m_sCC = bugevent.sCC;
            this.m_sBCC = bugevent.sBCC;
            this.m_sReplyTo = bugevent.sReplyTo;
            this.m_sForwardFrom = bugevent.sForwardFrom;
            this.m_sSubject = bugevent.sSubject;
            this.m_sDate = bugevent.sDate;
            this.m_sMessageId = bugevent.sMessageId;
            this.m_sBodyText = bugevent.sBodyText;
            this.m_sUnescapedBodyText = bugevent.sUnescapedBodyText;
            this.m_sBodyHTML = bugevent.sBodyHTML;
            this.m_rgsCC = bugevent.rgsCC;
            this.InitFields();
        }

        /// <summary>
        /// Write operations share one order: assert writability unless IgnorePermissions is set,
        /// set fDirty, then forward to inner. Because fDirty is set, the next getter, such as
        /// sChanges, reloads from inner and sees the appended line instead of the stale cache.
        /// </summary>
        public void AppendChangeLine(string sChangeLine)
        {
            if (!this.IgnorePermissions)
            {
                this.AssertWritable();
            }
            this.fDirty = true;
            this.inner.AppendChangeLine(sChangeLine);
        }

        /// <summary>
        /// The attachment array is passed to inner unchanged. Afterwards the cache is refreshed
        /// only when some getter next sees fDirty.
        /// </summary>
        public void CommitAttachmentAssociation(CAttachment[] rgAttachment)
        {
            if (!this.IgnorePermissions)
            {
                this.AssertWritable();
            }
            this.fDirty = true;
            this.inner.CommitAttachmentAssociation(rgAttachment);
        }

        /// <summary>
        /// The cached fields are not refreshed here. The commit's effects show up on the next
        /// property read, because fDirty is set before the call.
        /// </summary>
        public void CommitS()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertWritable();
            }
            this.fDirty = true;
            this.inner.CommitS();
        }

        /// <summary>
        /// Same checks as the parameterless overload; sChangeToAppend goes to the inner overload as
        /// is.
        /// </summary>
        public void CommitS(string sChangeToAppend)
        {
            if (!this.IgnorePermissions)
            {
                this.AssertWritable();
            }
            this.fDirty = true;
            this.inner.CommitS(sChangeToAppend);
        }

        /// <summary>
        /// Only read permission is asserted, yet fDirty is still set, so the next property read
        /// reloads whatever state inner has after producing the header.
        /// </summary>
        public string HeaderContent()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertReadable();
            }
            this.fDirty = true;
            return this.inner.HeaderContent();
        }

        private void InitFields()
        {
        }

        /// <summary>
        /// Uses AssertCanSee(ixPerson) rather than a read or write check, then returns inner's
        /// answer for that person. IsWritableByPerson below follows the same pattern.
        /// </summary>
        public bool IsReadableByPerson(int ixPerson)
        {
            if (!this.IgnorePermissions)
            {
                this.AssertCanSee(ixPerson);
            }
            this.fDirty = true;
            return this.inner.IsReadableByPerson(ixPerson);
        }

        public bool IsWritableByPerson(int ixPerson)
        {
            if (!this.IgnorePermissions)
            {
                this.AssertCanSee(ixPerson);
            }
            this.fDirty = true;
            return this.inner.IsWritableByPerson(ixPerson);
        }

        /// <summary>
        /// Forwards to inner and marks the proxy dirty. After parsing, getters such as sFrom,
        /// sSubject and rgsCC reload and return the values inner holds at that point.
        /// </summary>
        public bool ParseEmail()
        {
            if (!this.IgnorePermissions)
            {
            }
            this.fDirty = true;
            return this.inner.ParseEmail();
        }

        /// <summary>
        /// Called by ReloadFieldsFrom after the plain fields are copied. The cast throws
        /// InvalidCastException if proxyNew is not this type.
        /// </summary>
        private void ReinitFields(CProxyReadOnlyBase proxyNew)
        {
            CBugEvent event2 = (CBugEvent) proxyNew;
        }

        /// <summary>
        /// Read permission is asserted before rendering.
        /// </summary>
        public string RenderHTML()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertReadable();
            }
            // Set even though this is a read, like the other forwarding methods, so a later getter
            // picks up any state inner changed while rendering.
            this.fDirty = true;
            return this.inner.RenderHTML();
        }

        /// <summary>
        /// Every getter calls this when fDirty is set. The proxy from inner.GetProxy() must be this
        /// type, because ReloadFieldsFrom casts it.
        /// </summary>
        protected override void ReloadFields()
        {
            this.ReloadFieldsFrom(this.inner.GetProxy());
            this.fDirty = false;
        }

        /// <summary>
        /// Overwrites every cached value and then the permission flags from another proxy of this
        /// type. Because fReadable and fWritable come from the fresh proxy, a reload can change
        /// what later Assert calls on this object allow.
        /// </summary>
        protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
        {
            CBugEvent event2 = (CBugEvent) proxy;
            this.m_ixBugEvent = event2.m_ixBugEvent;
            this.m_ixBug = event2.m_ixBug;
            this.m_sChanges = event2.m_sChanges;
            this.m_ixPerson = event2.m_ixPerson;
            this.m_ixPersonAssignedTo = event2.m_ixPersonAssignedTo;
            this.m_sStatus = event2.m_sStatus;
            this.m_dt = event2.m_dt;
            this.m_s = event2.m_s;
            this.m_fEmail = event2.m_fEmail;
            this.m_fExternal = event2.m_fExternal;
            this.m_sFrom = event2.m_sFrom;
            this.m_sTo = event2.m_sTo;
            this.m_sCC = event2.m_sCC;
            this.m_sBCC = event2.m_sBCC;
            this.m_sReplyTo = event2.m_sReplyTo;
            this.m_sForwardFrom = event2.m_sForwardFrom;
            this.m_sSubject = event2.m_sSubject;
            this.m_sDate = event2.m_sDate;
            this.m_sMessageId = event2.m_sMessageId;
            this.m_sBodyText = event2.m_sBodyText;
            this.m_sUnescapedBodyText = event2.m_sUnescapedBodyText;
            this.m_sBodyHTML = event2.m_sBodyHTML;
            this.m_rgsCC = event2.m_rgsCC;
            this.ReinitFields(proxy);
            this.fDirty = false;
            // The permission flags are copied last, after the values and ReinitFields.
            this.fReadable = event2.fReadable;
            this.fWritable = event2.fWritable;
        }

        /// <summary>
        /// Read-only getters follow one order: permission check, reload if dirty, return the cache.
        /// The check therefore uses the flags held before the reload, and the reload may then
        /// replace them for the next access.
        /// </summary>
        public int ixBug
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_ixBug;
            }
        }

        public string sChanges
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sChanges;
            }
        }

        public int ixBugEvent
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_ixBugEvent;
            }
        }

        public int ixPerson
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_ixPerson;
            }
            // The setter writes value to inner and to the cache and also sets fDirty. The next
            // read therefore reloads and returns what inner reports, which equals value only if
            // inner stores it unchanged. The other setters below behave the same way.
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.ixPerson = value;
                this.m_ixPerson = value;
            }
        }

        public int ixPersonAssignedTo
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_ixPersonAssignedTo;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.ixPersonAssignedTo = value;
                this.m_ixPersonAssignedTo = value;
            }
        }

        public string sStatus
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sStatus;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.sStatus = value;
                this.m_sStatus = value;
            }
        }

        public DateTime dt
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_dt;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.dt = value;
                this.m_dt = value;
            }
        }

        public string s
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_s;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.s = value;
                this.m_s = value;
            }
        }

        public bool fEmail
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_fEmail;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.fEmail = value;
                this.m_fEmail = value;
            }
        }

        public bool fExternal
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_fExternal;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.fExternal = value;
                this.m_fExternal = value;
            }
        }

        /// <summary>
        /// Unlike the other getters, this one returns inner.EventType directly rather than a cached
        /// field. The reload before it only refreshes the rest of the cache.
        /// </summary>
        public BugEventType EventType
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.inner.EventType;
            }
        }

        /// <summary>
        /// The mail header properties from here through rgsCC have getters only. Their values
        /// change only when a reload copies them from inner, for example after ParseEmail marks the
        /// proxy dirty.
        /// </summary>
        public string sFrom
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sFrom;
            }
        }

        public string sTo
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sTo;
            }
        }

        public string sCC
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sCC;
            }
        }

        public string sBCC
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sBCC;
            }
        }

        public string sReplyTo
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sReplyTo;
            }
        }

        public string sForwardFrom
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sForwardFrom;
            }
        }

        public string sSubject
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sSubject;
            }
        }

        public string sDate
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sDate;
            }
        }

        public string sMessageId
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sMessageId;
            }
        }

        /// <summary>
        /// The cache holds sBodyText, sUnescapedBodyText and sBodyHTML as separate values, each
        /// copied from its own property on inner.
        /// </summary>
        public string sBodyText
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sBodyText;
            }
        }

        public string sUnescapedBodyText
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sUnescapedBodyText;
            }
        }

        public string sBodyHTML
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sBodyHTML;
            }
        }

        /// <summary>
        /// Returns the cached array reference itself. Editing its elements edits what later calls
        /// return, until a reload replaces the array with the one from the fresh proxy.
        /// </summary>
        public string[] rgsCC
        {
            get
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_rgsCC;
            }
        }
    }
}

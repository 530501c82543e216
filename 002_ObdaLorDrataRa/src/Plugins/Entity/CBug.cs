/*
 * Exposes a core case to add-ons as a cached copy of its fields, kept in step through a single
 * flag, fDirty. The constructor copies every field once. Each setter checks write permission,
 * raises fDirty, writes to the core case and then to the copy. The next getter that finds fDirty
 * raised asks WrapWithProxy for a fresh proxy of the case, copies all fields and both permission
 * flags from it and clears the flag, so one change makes the whole snapshot and its rights be read
 * again. IgnorePermissions skips both kinds of check.
 */
namespace ObdaLor.DrataRa.Plugins.Entity
{
    using ObdaLor.DrataRa;
    using System;
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;

    /// <summary>
    /// Add-on facing wrapper over a core case, in the scheme of the bug event wrapper: a snapshot
    /// of the case's fields, read after a read check (and a reload when stale), written through to
    /// the case after a write check. The case number is readable without a check.
    /// </summary>
    [Serializable, CodeGenerator("proxy", (object) "Bug")]
    public class CBug : CProxyBase
    {
        /// <summary>
        /// The core case that every setter writes to; ReloadFieldsFrom leaves this reference
        /// unchanged, so writes keep going to the same object after a reload.
        /// </summary>
        internal ObdaLor.DrataRa.CBug inner;
        /// <summary>
        /// The m_ fields are the snapshot the getters return; CopyFields fills them all at once,
        /// while each setter updates only its own field next to the core case.
        /// </summary>
        private int m_ixBug;
        private string m_sTitle;
        private bool m_fOpen;
        private System.DateTime m_dtOpened;
        private int m_ixProject;
        private int m_ixArea;
        private int m_ixPersonOpenedBy;
        private int m_ixPersonAssignedTo;
        private int m_ixStatus;
        private int m_ixPriority;
        private int m_ixFixFor;
        private int m_ixCategory;
        private string m_sVersion;
        private string m_sComputer;
        private string m_sCustomerEmail;
        private double m_hrsOrigEst;
        private double m_hrsCurrEst;
        private double m_hrsElapsed;
        private System.DateTime m_dtDue;
        private int m_ixBugParent;
        private int m_ixBugEventLatest;

        /// <summary>
        /// personUser may be left out and is then null; the two flags go to the base, and
        /// ReloadFieldsFrom later replaces them with those of a fresh proxy.
        /// </summary>
        internal CBug(ObdaLor.DrataRa.CBug bug, bool fReadable, bool fWritable, [Optional] ObdaLor.DrataRa.CPerson personUser) : base(fReadable, fWritable, personUser)
        {
            this.inner = bug;
            // Values stay as copied here until fDirty is raised, so a change made to the case by
            // other code is not seen through this proxy before then.
            this.CopyFields(bug);
        }

        /// <summary>
        /// Copies all twenty-one fields with no permission check of its own; its callers are the
        /// constructor and a reload. A field added to the proxy has to be copied here too, or it
        /// keeps its default after construction and after every reload.
        /// </summary>
        private void CopyFields(ObdaLor.DrataRa.CBug bug)
        {
            this.m_ixBug = bug.ixBug;
            this.m_sTitle = bug.sTitle;
            this.m_fOpen = bug.fOpen;
            this.m_dtOpened = bug.dtOpened;
            this.m_ixProject = bug.ixProject;
            this.m_ixArea = bug.ixArea;
            this.m_ixPersonOpenedBy = bug.ixPersonOpenedBy;
            this.m_ixPersonAssignedTo = bug.ixPersonAssignedTo;
            this.m_ixStatus = bug.ixStatus;
            this.m_ixPriority = bug.ixPriority;
            this.m_ixFixFor = bug.ixFixFor;
            this.m_ixCategory = bug.ixCategory;
            this.m_sVersion = bug.sVersion;
            this.m_sComputer = bug.sComputer;
            this.m_sCustomerEmail = bug.sCustomerEmail;
            this.m_hrsOrigEst = bug.hrsOrigEst;
            this.m_hrsCurrEst = bug.hrsCurrEst;
            this.m_hrsElapsed = bug.hrsElapsed;
            this.m_dtDue = bug.dtDue;
            this.m_ixBugParent = bug.ixBugParent;
            this.m_ixBugEventLatest = bug.ixBugEventLatest;
        }

        /// <summary>
        /// Brings the snapshot up to date after a write: rather than copying straight from
        /// this.inner, it wraps the case again and takes both the fields and the permission flags
        /// from that new proxy.
        /// </summary>
        protected override void ReloadFields()
        {
            this.ReloadFieldsFrom(ObdaLor.DrataRa.CBug.WrapWithProxy(this.inner));
            this.fDirty = false;
        }

        /// <summary>
        /// Takes field values from the given proxy's core case and its readable and writable flags;
        /// the cast throws InvalidCastException if a proxy of another type is passed.
        /// </summary>
        protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
        {
            CBug bug = (CBug) proxy;
            this.CopyFields(bug.inner);
            this.fDirty = false;
            // After a reload, the read and write rights are whatever the fresh proxy was given,
            // not the ones this proxy was built with.
            this.fReadable = bug.fReadable;
            this.fWritable = bug.fWritable;
        }

        /// <summary>
        /// The case number is the one getter with no read check, so code holding a proxy it may not
        /// read can still learn which case it is. It has no setter but still reloads when dirty.
        /// </summary>
        public int ixBug
        {
            get
            {
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_ixBug;
            }
        }

        public string sTitle
        {
            get
            {
                // The read check runs before the reload, so it uses the flags held before
                // reloading; if a reload changes fReadable, that only affects the next access.
                if (!this.IgnorePermissions)
                {
                    this.AssertReadable();
                }
                // Any earlier setter on this proxy leaves fDirty raised, so the first read after a
                // write re-reads every field, not just this one.
                if (this.fDirty)
                {
                    this.ReloadFields();
                }
                return this.m_sTitle;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                // fDirty is raised before the core case is written, so if that assignment throws,
                // the next read still reloads instead of trusting the copy.
                this.fDirty = true;
                this.inner.sTitle = value;
                // The copy is updated too, although the next read reloads anyway; if the core
                // case's setter throws, this line is not reached and the copy keeps its old value.
                this.m_sTitle = value;
            }
        }

        /// <summary>
        /// The proxy offers no setter for the open state; it is only read, and is refreshed by a
        /// reload.
        /// </summary>
        public bool fOpen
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
                return this.m_fOpen;
            }
        }

        public System.DateTime dtOpened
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
                return this.m_dtOpened;
            }
        }

        /// <summary>
        /// Like every setter below, this follows the sTitle order: write check, raise fDirty, write
        /// to the case, then update the copy.
        /// </summary>
        public int ixProject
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
                return this.m_ixProject;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.ixProject = value;
                this.m_ixProject = value;
            }
        }

        public int ixArea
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
                return this.m_ixArea;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.ixArea = value;
                this.m_ixArea = value;
            }
        }

        /// <summary>
        /// Who opened the case can be read but not set through the proxy.
        /// </summary>
        public int ixPersonOpenedBy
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
                return this.m_ixPersonOpenedBy;
            }
        }

        /// <summary>
        /// Assigning here only sets the field on the core case; nothing in this class commits the
        /// change.
        /// </summary>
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

        /// <summary>
        /// The status value is passed to the case as given; this proxy checks only permission, not
        /// which values are allowed.
        /// </summary>
        public int ixStatus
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
                return this.m_ixStatus;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.ixStatus = value;
                this.m_ixStatus = value;
            }
        }

        public int ixPriority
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
                return this.m_ixPriority;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.ixPriority = value;
                this.m_ixPriority = value;
            }
        }

        /// <summary>
        /// As with the other index setters, the value reaches the case unchanged and is re-read on
        /// the next access.
        /// </summary>
        public int ixFixFor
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
                return this.m_ixFixFor;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.ixFixFor = value;
                this.m_ixFixFor = value;
            }
        }

        public int ixCategory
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
                return this.m_ixCategory;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.ixCategory = value;
                this.m_ixCategory = value;
            }
        }

        public string sVersion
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
                return this.m_sVersion;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.sVersion = value;
                this.m_sVersion = value;
            }
        }

        public string sComputer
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
                return this.m_sComputer;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.sComputer = value;
                this.m_sComputer = value;
            }
        }

        /// <summary>
        /// The address is stored as given; this proxy does no format check.
        /// </summary>
        public string sCustomerEmail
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
                return this.m_sCustomerEmail;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.sCustomerEmail = value;
                this.m_sCustomerEmail = value;
            }
        }

        /// <summary>
        /// The original and current estimates can both be set, this one here and hrsCurrEst below;
        /// both are doubles taken as given.
        /// </summary>
        public double hrsOrigEst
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
                return this.m_hrsOrigEst;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.hrsOrigEst = value;
                this.m_hrsOrigEst = value;
            }
        }

        public double hrsCurrEst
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
                return this.m_hrsCurrEst;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.hrsCurrEst = value;
                this.m_hrsCurrEst = value;
            }
        }

        /// <summary>
        /// Elapsed hours have no setter, unlike the two estimates above.
        /// </summary>
        public double hrsElapsed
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
                return this.m_hrsElapsed;
            }
        }

        /// <summary>
        /// The due date is written to the case as given; no range or time zone handling happens in
        /// this proxy.
        /// </summary>
        public System.DateTime dtDue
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
                return this.m_dtDue;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.dtDue = value;
                this.m_dtDue = value;
            }
        }

        /// <summary>
        /// The parent case number is passed to the case as given, and the proxy reloads before the
        /// next read.
        /// </summary>
        public int ixBugParent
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
                return this.m_ixBugParent;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.ixBugParent = value;
                this.m_ixBugParent = value;
            }
        }

        /// <summary>
        /// The latest event number has no setter; the snapshot picks up a new value only through a
        /// reload.
        /// </summary>
        public int ixBugEventLatest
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
                return this.m_ixBugEventLatest;
            }
        }
    }
}

/*
 * Wraps an ObdaLor.DrataRa.CStatus for plugin code with the same cached-proxy scheme as the
 * bug-event wrapper. Values are snapshotted in the constructor; each forwarding method or setter
 * checks permission unless IgnorePermissions is set and marks fDirty, and the next getter reloads
 * from inner.GetProxy(). The class also keeps dictQueryFields, taken from inner at construction
 * and again on each reload, which QueryField reads by lower-cased name. Commit reloads right away
 * instead of waiting for a getter. The sStatus getter makes no read assertion and returns a
 * generic label built from ixStatus when the proxy is not readable.
 */
namespace ObdaLor.DrataRa.Plugins.Entity
{
    using ObdaLor.DrataRa;
    using ObdaLor.DrataRa.Exception;
    using System;
    using System.Runtime.InteropServices;
    using Wasabi.Runtime;

    [Serializable, CodeGenerator("proxy", (object) "Status")]
    public class CStatus : CProxyBase
    {
        internal ObdaLor.DrataRa.CStatus inner;
        private int m_ixStatus;
        private string m_sStatus;
        private int m_ixCategory;
        private bool m_fWorkDone;
        private bool m_fResolved;
        private bool m_fDuplicate;
        private int m_iOrder;
        /// <summary>
        /// Holds inner's query-field dictionary rather than a single cached value. InitFields sets
        /// it at construction and ReinitFields replaces it on each reload.
        /// </summary>
        private WasabiDictionary<object> dictQueryFields;

        /// <summary>
        /// Copies the seven status values from inner, then InitFields picks up the query-field
        /// dictionary. The order matters because InitFields reads this.inner, which must already be
        /// assigned.
        /// </summary>
        internal CStatus(ObdaLor.DrataRa.CStatus status, bool fReadable, bool fWritable, [Optional] ObdaLor.DrataRa.CPerson personUser) : base(fReadable, fWritable, personUser)
        {
            this.inner = status;
            this.m_ixStatus = status.ixStatus;
            this.m_sStatus = status.sStatus;
            this.m_ixCategory = status.ixCategory;
            this.m_fWorkDone = status.fWorkDone;
            this.m_fResolved = status.fResolved;
            this.m_fDuplicate = status.fDuplicate;
            this.m_iOrder = status.iOrder;
            this.InitFields();
        }

        public void ClearDefault()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertWritable();
            }
            this.fDirty = true;
            this.inner.ClearDefault();
        }

        /// <summary>
        /// Reloads straight after the inner commit, so cached values and permission flags match
        /// inner's post-commit state before the result is returned. The reload also clears the
        /// fDirty set just before the call.
        /// </summary>
        public bool Commit()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertWritable();
            }
            this.fDirty = true;
            bool flag = this.inner.Commit();
            this.ReloadFields();
            return flag;
        }

        /// <summary>
        /// Needs only read permission and returns inner's array unchanged.
        /// </summary>
        public DrataRaException[] CommitExceptions()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertReadable();
            }
            this.fDirty = true;
            return this.inner.CommitExceptions();
        }

        /// <summary>
        /// Does not reload by itself. fDeleted reads inner directly, and the other getters refresh
        /// on their next call because fDirty is set.
        /// </summary>
        public bool Delete()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertWritable();
            }
            this.fDirty = true;
            return this.inner.Delete();
        }

        private void InitFields()
        {
            this.dictQueryFields = this.inner.dictQueryFields;
        }

        public bool IsDefault()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertReadable();
            }
            this.fDirty = true;
            return this.inner.IsDefault();
        }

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

        public void MakeDefault()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertWritable();
            }
            this.fDirty = true;
            this.inner.MakeDefault();
        }

        /// <summary>
        /// MoveDown and MoveUp forward to inner. A later iOrder read reloads because of fDirty, so
        /// it returns the order inner reports afterwards.
        /// </summary>
        public void MoveDown()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertWritable();
            }
            this.fDirty = true;
            this.inner.MoveDown();
        }

        public void MoveUp()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertWritable();
            }
            this.fDirty = true;
            this.inner.MoveUp();
        }

        /// <summary>
        /// Gated by AssertIgnorePermissions instead of a read check. The key is
        /// Strings.LCase(sFieldName), so "Name" and "NAME" both look up "name". No reload happens
        /// here, so the dictionary is the one taken at construction or at the last reload.
        /// </summary>
        public object QueryField(string sFieldName)
        {
            if (!this.IgnorePermissions)
            {
                this.AssertIgnorePermissions();
            }
            return this.dictQueryFields[Strings.LCase(sFieldName)];
        }

        /// <summary>
        /// Called from ReloadFieldsFrom, so the query-field dictionary follows the fresh proxy
        /// along with the plain values.
        /// </summary>
        private void ReinitFields(CProxyReadOnlyBase proxyNew)
        {
            CStatus status = (CStatus) proxyNew;
            this.dictQueryFields = status.dictQueryFields;
        }

        protected override void ReloadFields()
        {
            this.ReloadFieldsFrom(this.inner.GetProxy());
            this.fDirty = false;
        }

        /// <summary>
        /// Overwrites the seven cached values, the dictionary (through ReinitFields) and then the
        /// permission flags. The cast throws InvalidCastException if the proxy is not this type.
        /// </summary>
        protected override void ReloadFieldsFrom(CProxyReadOnlyBase proxy)
        {
            CStatus status = (CStatus) proxy;
            this.m_ixStatus = status.m_ixStatus;
            this.m_sStatus = status.m_sStatus;
            this.m_ixCategory = status.m_ixCategory;
            this.m_fWorkDone = status.m_fWorkDone;
            this.m_fResolved = status.m_fResolved;
            this.m_fDuplicate = status.m_fDuplicate;
            this.m_iOrder = status.m_iOrder;
            this.ReinitFields(proxy);
            this.fDirty = false;
            this.fReadable = status.fReadable;
            this.fWritable = status.fWritable;
        }

        public bool Undelete()
        {
            if (!this.IgnorePermissions)
            {
                this.AssertWritable();
            }
            this.fDirty = true;
            return this.inner.Undelete();
        }

        /// <summary>
        /// Reads inner.fDeleted rather than a cached field, so a Delete or Undelete is visible at
        /// once. The reload beforehand only refreshes the rest of the cache.
        /// </summary>
        public bool fDeleted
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
                return this.inner.fDeleted;
            }
        }

        /// <summary>
        /// Also read straight from inner; no m_ field holds a loaded flag.
        /// </summary>
        public bool fLoaded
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
                return this.inner.fLoaded;
            }
        }

        public bool fDuplicate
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
                return this.m_fDuplicate;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.fDuplicate = value;
                this.m_fDuplicate = value;
            }
        }

        public bool fResolved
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
                return this.m_fResolved;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.fResolved = value;
                this.m_fResolved = value;
            }
        }

        public bool fWorkDone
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
                return this.m_fWorkDone;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.fWorkDone = value;
                this.m_fWorkDone = value;
            }
        }

        public int iOrder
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
                return this.m_iOrder;
            }
            set
            {
                if (!this.IgnorePermissions)
                {
                    this.AssertWritable();
                }
                this.fDirty = true;
                this.inner.iOrder = value;
                this.m_iOrder = value;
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

        public int ixStatus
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
                return this.m_ixStatus;
            }
        }

        public string sStatus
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
                // This check runs after any reload, so IsReadable reflects the refreshed flags.
                // When the proxy is not readable and permissions are not ignored, the name is
                // replaced by FB_STATUS, a space and the id; for ixStatus 12 the result ends in "
                // 12".
                if (!(this.IsReadable || this.IgnorePermissions))
                {
                    return (__Global.__Current.FB_STATUS + " " + this.ixStatus);
                }
                return this.m_sStatus;
            }
            // Needs write permission even though the getter never asserts read permission.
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
    }
}

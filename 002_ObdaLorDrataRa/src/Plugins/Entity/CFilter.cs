/*
 * Wraps a data-layer filter in a proxy that checks permissions before each read or write, unless
 * IgnorePermissions is set. The filter's scalar values are copied into m_ fields when the proxy is
 * built. Setters write both the wrapped filter and the copy, then set fDirty. Any getter that
 * finds fDirty set rebuilds the whole copy through ReloadFields, from a fresh proxy that
 * inner.GetProxy returns. The sort entries, plugin fields and query fields are built by InitFields
 * and copied across by ReinitFields during a reload. Methods that delegate to inner set fDirty, so
 * later property reads come from inner again.
 */
using Wasabi;
using Wasabi.Runtime;
using System;
using System.Runtime.InteropServices;
using System.Data;
using System.Web;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database;
using ObdaLor.Core;
using ObdaLor.HtmlParser;
using ObdaLor.DiffPatch;
using ObdaLor.Search;
using ObdaLor.Plugins;
using ObdaLor.Ferret;
using System.Reflection;

namespace ObdaLor.DrataRa.Plugins.Entity
{
[System.Serializable]
[Wasabi.Runtime.CodeGeneratorAttribute("proxy", (object)"Filter")]
public class CFilter : CProxyBase
{
    /// <summary>
    /// The three sort entries of the filter, each wrapped in its own proxy. InitFields fills them,
    /// SetFilterSort replaces them, and ReinitFields copies them from another proxy.
    /// </summary>
    private ObdaLor.DrataRa.Plugins.Entity.CFilterSort[] m_sort;
    /// <summary>
    /// This proxy's own CPluginJoin, built from inner.pluginJoin in InitFields. GetPluginField
    /// reads only this object. SetPluginField writes to both this object and inner.pluginJoin.
    /// </summary>
    private ObdaLor.DrataRa.Plugins.CPluginJoin pluginJoin;
    /// <summary>
    /// The wrapped data-layer filter. Setters and delegating methods act on it directly, and
    /// ReloadFields takes a fresh proxy from it.
    /// </summary>
    internal ObdaLor.DrataRa.CFilter inner;
    /// <summary>
    /// This field and those below it up to m_sSearchFor hold the cached copy of the filter's scalar
    /// values. Getters return them. Only the constructor, the matching setter and ReloadFieldsFrom
    /// assign them.
    /// </summary>
    private int m_ixFilter;
    private string m_sFilterName;
    private bool m_fGlobal;
    private bool m_fGridView;
    private int m_ixPerson;
    private bool m_fOpenBugs;
    private bool m_fClosedBugs;
    private int m_ixProject;
    private int m_ixArea;
    private int m_ixPersonOpenedBy;
    private int m_ixPersonCommunityOpenedBy;
    private int m_ixPersonAssignedTo;
    private int m_ixPersonResolvedBy;
    private int m_ixPersonClosedBy;
    private int m_ixPersonLastEditedBy;
    private int m_ixPriority;
    private int m_ixFixFor;
    private int m_maxrecords;
    private int m_openInLast;
    private int m_resolvedInLast;
    private int m_closedInLast;
    private int m_dueInNext;
    private int m_priorityRange;
    private string m_sentBy;
    private bool m_fMissingEstimate;
    private bool m_fFlatView;
    private bool m_fNoParent;
    private bool m_fNoChildren;
    private bool m_fSubscribedBugs;
    private bool m_fSeenByMe;
    private string m_sComputer;
    private string m_sTags;
    private string m_sVersion;
    private string m_sSearchFor;
    /// <summary>
    /// Lookup table taken from inner.dictQueryFields. QueryField reads it with lower-cased keys.
    /// </summary>
    private Wasabi.Runtime.WasabiDictionary<object> dictQueryFields;
    /// <summary>
    /// personUser is optional and is only passed on to the base class along with the readable and
    /// writable flags.
    /// </summary>
    internal CFilter(ObdaLor.DrataRa.CFilter filter, bool fReadable, bool fWritable, [System.Runtime.InteropServices.Optional] ObdaLor.DrataRa.CPerson personUser) : base(fReadable, fWritable, personUser)
    {
        // Placeholder so that m_sort is never null during construction. InitFields replaces it
        // with a three-entry array before the constructor returns.
        m_sort = new ObdaLor.DrataRa.Plugins.Entity.CFilterSort[] {  };
        pluginJoin = (ObdaLor.DrataRa.Plugins.CPluginJoin)(null);
        // inner must be assigned before InitFields runs, because InitFields reads inner.sort,
        // inner.pluginJoin and inner.dictQueryFields.
        this.inner = filter;
        this.m_ixFilter = filter.ixFilter;
        this.m_sFilterName = filter.sFilterName;
        this.m_fGlobal = filter.fGlobal;
        this.m_fGridView = filter.fGridView;
        this.m_ixPerson = filter.ixPerson;
        this.m_fOpenBugs = filter.fOpenBugs;
        this.m_fClosedBugs = filter.fClosedBugs;
        this.m_ixProject = filter.ixProject;
        this.m_ixArea = filter.ixArea;
        this.m_ixPersonOpenedBy = filter.ixPersonOpenedBy;
        this.m_ixPersonCommunityOpenedBy = filter.ixPersonCommunityOpenedBy;
        this.m_ixPersonAssignedTo = filter.ixPersonAssignedTo;
        this.m_ixPersonResolvedBy = filter.ixPersonResolvedBy;
        this.m_ixPersonClosedBy = filter.ixPersonClosedBy;
        this.m_ixPersonLastEditedBy = filter.ixPersonLastEditedBy;
        this.m_ixPriority = filter.ixPriority;
        this.m_ixFixFor = filter.ixFixFor;
        this.m_maxrecords = filter.maxrecords;
        this.m_openInLast = filter.openInLast;
        this.m_resolvedInLast = filter.resolvedInLast;
        this.m_closedInLast = filter.closedInLast;
        this.m_dueInNext = filter.dueInNext;
        this.m_priorityRange = filter.priorityRange;
        this.m_sentBy = filter.sentBy;
        this.m_fMissingEstimate = filter.fMissingEstimate;
        this.m_fFlatView = filter.fFlatView;
        this.m_fNoParent = filter.fNoParent;
        this.m_fNoChildren = filter.fNoChildren;
        this.m_fSubscribedBugs = filter.fSubscribedBugs;
        this.m_fSeenByMe = filter.fSeenByMe;
        this.m_sComputer = filter.sComputer;
        this.m_sTags = filter.sTags;
        this.m_sVersion = filter.sVersion;
        this.m_sSearchFor = filter.sSearchFor;
        // Runs after the scalar copy, so the sort, plugin and query structures come from the same
        // filter instance.
        this.InitFields();
    }
    /// <summary>
    /// Read-only. It has no setter, so the cached value changes only when a reload copies it from a
    /// fresh proxy.
    /// </summary>
    public int ixFilter
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
            }
            
            // A setter called earlier may have left the cache stale. Reloading rebuilds every
            // cached field from inner, not just this one.
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixFilter;
            return n;
        }
    }
    /// <summary>
    /// Sets the pattern that the other properties repeat. The getter checks readability, reloads if
    /// dirty and returns the cached value. The setter checks writability, writes to inner and to
    /// the cache, and marks the proxy dirty. The next read therefore returns whatever inner reports
    /// after the write, not the assigned value.
    /// </summary>
    public string sFilterName
    {
        get
        {
            string s = null;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            s = this.m_sFilterName;
            return s;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            // Marking dirty before the write still forces the next getter to reload. Because of
            // that, a value that inner normalises on assignment shows up on the following read.
            this.fDirty = true;
            this.inner.sFilterName = value;
            this.m_sFilterName = value;
        }
    }
    public bool fGlobal
    {
        get
        {
            bool f = false;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            f = this.m_fGlobal;
            return f;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            // Unlike the other setters, this one reloads at once. On return fDirty is false, every
            // cached field has been rebuilt from inner.GetProxy(), and fReadable and fWritable
            // come from that new proxy.
            this.fDirty = true;
            this.inner.fGlobal = value;
            this.m_fGlobal = value;
            this.ReloadFields();
        }
    }
    public bool fGridView
    {
        get
        {
            bool f = false;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            f = this.m_fGridView;
            return f;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.fGridView = value;
            this.m_fGridView = value;
        }
    }
    /// <summary>
    /// Read-only, like ixFilter. It is refreshed only by a reload.
    /// </summary>
    public int ixPerson
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixPerson;
            return n;
        }
    }
    public bool fOpenBugs
    {
        get
        {
            bool f = false;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            f = this.m_fOpenBugs;
            return f;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.fOpenBugs = value;
            this.m_fOpenBugs = value;
        }
    }
    public bool fClosedBugs
    {
        get
        {
            bool f = false;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            f = this.m_fClosedBugs;
            return f;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.fClosedBugs = value;
            this.m_fClosedBugs = value;
        }
    }
    /// <summary>
    /// Same pattern as sFilterName: the setter writes through to inner and leaves the proxy dirty
    /// for the next read.
    /// </summary>
    public int ixProject
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixProject;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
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
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixArea;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixArea = value;
            this.m_ixArea = value;
        }
    }
    public int ixPersonOpenedBy
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixPersonOpenedBy;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixPersonOpenedBy = value;
            this.m_ixPersonOpenedBy = value;
        }
    }
    public int ixPersonCommunityOpenedBy
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixPersonCommunityOpenedBy;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixPersonCommunityOpenedBy = value;
            this.m_ixPersonCommunityOpenedBy = value;
        }
    }
    public int ixPersonAssignedTo
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixPersonAssignedTo;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixPersonAssignedTo = value;
            this.m_ixPersonAssignedTo = value;
        }
    }
    public int ixPersonResolvedBy
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixPersonResolvedBy;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixPersonResolvedBy = value;
            this.m_ixPersonResolvedBy = value;
        }
    }
    public int ixPersonClosedBy
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixPersonClosedBy;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixPersonClosedBy = value;
            this.m_ixPersonClosedBy = value;
        }
    }
    public int ixPersonLastEditedBy
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixPersonLastEditedBy;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixPersonLastEditedBy = value;
            this.m_ixPersonLastEditedBy = value;
        }
    }
    public int ixPriority
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixPriority;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixPriority = value;
            this.m_ixPriority = value;
        }
    }
    public int ixFixFor
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_ixFixFor;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixFixFor = value;
            this.m_ixFixFor = value;
        }
    }
    /// <summary>
    /// Same cache-and-write-through pattern. No range check is done here, so any int, including
    /// zero or a negative value, is passed to inner unchanged.
    /// </summary>
    public int maxrecords
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_maxrecords;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.maxrecords = value;
            this.m_maxrecords = value;
        }
    }
    /// <summary>
    /// This property and the next three (resolvedInLast, closedInLast, dueInNext) follow the same
    /// pattern. Each value goes to inner without validation.
    /// </summary>
    public int openInLast
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_openInLast;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.openInLast = value;
            this.m_openInLast = value;
        }
    }
    public int resolvedInLast
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_resolvedInLast;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.resolvedInLast = value;
            this.m_resolvedInLast = value;
        }
    }
    public int closedInLast
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_closedInLast;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.closedInLast = value;
            this.m_closedInLast = value;
        }
    }
    public int dueInNext
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_dueInNext;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.dueInNext = value;
            this.m_dueInNext = value;
        }
    }
    public int priorityRange
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.m_priorityRange;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.priorityRange = value;
            this.m_priorityRange = value;
        }
    }
    /// <summary>
    /// A string property. Null is accepted and stored in both inner and the cache without a check.
    /// </summary>
    public string sentBy
    {
        get
        {
            string s = null;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            s = this.m_sentBy;
            return s;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.sentBy = value;
            this.m_sentBy = value;
        }
    }
    public bool fMissingEstimate
    {
        get
        {
            bool f = false;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            f = this.m_fMissingEstimate;
            return f;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.fMissingEstimate = value;
            this.m_fMissingEstimate = value;
        }
    }
    public bool fFlatView
    {
        get
        {
            bool f = false;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            f = this.m_fFlatView;
            return f;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.fFlatView = value;
            this.m_fFlatView = value;
        }
    }
    public bool fNoParent
    {
        get
        {
            bool f = false;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            f = this.m_fNoParent;
            return f;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.fNoParent = value;
            this.m_fNoParent = value;
        }
    }
    public bool fNoChildren
    {
        get
        {
            bool f = false;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            f = this.m_fNoChildren;
            return f;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.fNoChildren = value;
            this.m_fNoChildren = value;
        }
    }
    public bool fSubscribedBugs
    {
        get
        {
            bool f = false;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            f = this.m_fSubscribedBugs;
            return f;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.fSubscribedBugs = value;
            this.m_fSubscribedBugs = value;
        }
    }
    public bool fSeenByMe
    {
        get
        {
            bool f = false;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            f = this.m_fSeenByMe;
            return f;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.fSeenByMe = value;
            this.m_fSeenByMe = value;
        }
    }
    public string sComputer
    {
        get
        {
            string s = null;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            s = this.m_sComputer;
            return s;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.sComputer = value;
            this.m_sComputer = value;
        }
    }
    /// <summary>
    /// The tag string is passed through unchanged. No parsing or splitting happens in the proxy.
    /// </summary>
    public string sTags
    {
        get
        {
            string s = null;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            s = this.m_sTags;
            return s;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.sTags = value;
            this.m_sTags = value;
        }
    }
    public string sVersion
    {
        get
        {
            string s = null;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            s = this.m_sVersion;
            return s;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.sVersion = value;
            this.m_sVersion = value;
        }
    }
    /// <summary>
    /// The search text is stored as given, in the same way as the other string properties.
    /// </summary>
    public string sSearchFor
    {
        get
        {
            string s = null;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            s = this.m_sSearchFor;
            return s;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.sSearchFor = value;
            this.m_sSearchFor = value;
        }
    }
    /// <summary>
    /// Has no cached field. The getter reads inner.sView directly, yet it still triggers a full
    /// reload when dirty so the other cached fields stay consistent.
    /// </summary>
    public string sView
    {
        get
        {
            string s = null;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            s = this.inner.sView;
            return s;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            // The setter only marks the proxy dirty. Because the value lives only in inner, the
            // getter sees it straight away, and other properties reload on their next read.
            this.inner.sView = value;
        }
    }
    /// <summary>
    /// Reads and writes inner directly with no cached copy, like sView. ixStatus and ixGroup below
    /// work the same way.
    /// </summary>
    public int ixCategory
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.inner.ixCategory;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixCategory = value;
        }
    }
    public int ixStatus
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.inner.ixStatus;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixStatus = value;
        }
    }
    public int ixGroup
    {
        get
        {
            int n = 0;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            n = this.inner.ixGroup;
            return n;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ixGroup = value;
        }
    }
    /// <summary>
    /// Builds the structures that are not simple scalar copies: the sort proxies, the proxy's own
    /// plugin join, and the query-field table.
    /// </summary>
    private void InitFields()
    {
        ObdaLor.DrataRa.CFilterSort[] rgfiltersortInner = null;
        rgfiltersortInner = this.inner.sort;
        // Fixed at three entries. inner.sort must therefore hold at least three elements, or the
        // reads below throw IndexOutOfRangeException.
        this.m_sort = new ObdaLor.DrataRa.Plugins.Entity.CFilterSort[3];
        // Each entry is wrapped with this proxy's current readable and writable flags, so a sort
        // entry can do no more than the filter that holds it.
        this.m_sort[0] = ObdaLor.DrataRa.CFilterSort.WrapWithProxy(rgfiltersortInner[0], this.IsReadable, this.IsWritable);
        this.m_sort[1] = ObdaLor.DrataRa.CFilterSort.WrapWithProxy(rgfiltersortInner[1], this.IsReadable, this.IsWritable);
        this.m_sort[2] = ObdaLor.DrataRa.CFilterSort.WrapWithProxy(rgfiltersortInner[2], this.IsReadable, this.IsWritable);
        // A new CPluginJoin built from the inner join. GetPluginField reads this object, and
        // SetPluginField keeps it in step with inner.pluginJoin.
        this.pluginJoin = new CPluginJoin(this.inner.pluginJoin);
        this.dictQueryFields = inner.dictQueryFields;
    }
    /// <summary>
    /// Called by ReloadFieldsFrom to take over the sort array, plugin join and query table of a
    /// freshly built proxy. The argument must be a CFilter proxy, or the cast throws
    /// InvalidCastException.
    /// </summary>
    private void ReinitFields(ObdaLor.DrataRa.Plugins.Entity.CProxyReadOnlyBase proxyNew)
    {
        ObdaLor.DrataRa.Plugins.Entity.CFilter proxy = null;
        proxy = ((ObdaLor.DrataRa.Plugins.Entity.CFilter)((object)proxyNew));
        this.m_sort = proxy.m_sort;
        this.pluginJoin = proxy.pluginJoin;
        this.dictQueryFields = proxy.dictQueryFields;
    }
    /// <summary>
    /// Returns the proxy for sort slot iSort, which must be 0, 1 or 2 for the array that InitFields
    /// builds. For example, GetFilterSort(2) returns the third entry, while GetFilterSort(3) throws
    /// IndexOutOfRangeException.
    /// </summary>
    public ObdaLor.DrataRa.Plugins.Entity.CFilterSort GetFilterSort(int iSort)
    {
        ObdaLor.DrataRa.Plugins.Entity.CFilterSort proxyResult = null;
        if(!this.IgnorePermissions) 
        {
            this.AssertReadable();
        }
        
        if(this.fDirty) 
        {
            // A reload replaces m_sort with the array of the fresh proxy, so the returned object
            // may differ from one returned before a setter ran.
            this.ReloadFields();
        }
        
        proxyResult = this.m_sort[iSort];
        return proxyResult;
    }
    /// <summary>
    /// Replaces one sort slot. The stored value is a clone of sort.inner, wrapped in a new proxy
    /// with this filter's flags.
    /// </summary>
    public void SetFilterSort(int iSort, ObdaLor.DrataRa.Plugins.Entity.CFilterSort sort)
    {
        ObdaLor.DrataRa.CFilterSort filtersortInner = null;
        if(!this.IgnorePermissions) 
        {
            this.AssertWritable();
        }
        
        // Calls Clone on sort.inner before storing it. A null sort makes this line throw
        // NullReferenceException.
        filtersortInner = ((ObdaLor.DrataRa.CFilterSort)sort.inner.Clone());
        // The clone goes into inner first. The cached slot is then rebuilt from that same clone,
        // so inner and m_sort point at one shared object.
        this.inner.SetFilterSort(iSort, filtersortInner);
        // fDirty is not set here, so the other cached fields are kept as they are.
        this.m_sort[iSort] = filtersortInner.GetProxy(this.IsReadable, this.IsWritable);
    }
    /// <summary>
    /// Rebuilds every cached field from a new proxy of inner. Getters call this when fDirty is set,
    /// and so does the fGlobal setter.
    /// </summary>
    protected override void ReloadFields()
    {
        // GetProxy is called with no arguments. ReloadFieldsFrom then copies fReadable and
        // fWritable from the proxy it returns.
        this.ReloadFieldsFrom(this.inner.GetProxy());
        this.fDirty = false;
    }
    /// <summary>
    /// Copies the whole state of another CFilter proxy into this one: scalars first, then the
    /// composite structures, then the dirty and permission flags.
    /// </summary>
    protected override void ReloadFieldsFrom(ObdaLor.DrataRa.Plugins.Entity.CProxyReadOnlyBase proxy)
    {
        ObdaLor.DrataRa.Plugins.Entity.CFilter proxyFrom = null;
        proxyFrom = ((ObdaLor.DrataRa.Plugins.Entity.CFilter)((object)proxy));
        this.m_ixFilter = proxyFrom.m_ixFilter;
        this.m_sFilterName = proxyFrom.m_sFilterName;
        this.m_fGlobal = proxyFrom.m_fGlobal;
        this.m_fGridView = proxyFrom.m_fGridView;
        this.m_ixPerson = proxyFrom.m_ixPerson;
        this.m_fOpenBugs = proxyFrom.m_fOpenBugs;
        this.m_fClosedBugs = proxyFrom.m_fClosedBugs;
        this.m_ixProject = proxyFrom.m_ixProject;
        this.m_ixArea = proxyFrom.m_ixArea;
        this.m_ixPersonOpenedBy = proxyFrom.m_ixPersonOpenedBy;
        this.m_ixPersonCommunityOpenedBy = proxyFrom.m_ixPersonCommunityOpenedBy;
        this.m_ixPersonAssignedTo = proxyFrom.m_ixPersonAssignedTo;
        this.m_ixPersonResolvedBy = proxyFrom.m_ixPersonResolvedBy;
        this.m_ixPersonClosedBy = proxyFrom.m_ixPersonClosedBy;
        this.m_ixPersonLastEditedBy = proxyFrom.m_ixPersonLastEditedBy;
        this.m_ixPriority = proxyFrom.m_ixPriority;
        this.m_ixFixFor = proxyFrom.m_ixFixFor;
        this.m_maxrecords = proxyFrom.m_maxrecords;
        this.m_openInLast = proxyFrom.m_openInLast;
        this.m_resolvedInLast = proxyFrom.m_resolvedInLast;
        this.m_closedInLast = proxyFrom.m_closedInLast;
        this.m_dueInNext = proxyFrom.m_dueInNext;
        this.m_priorityRange = proxyFrom.m_priorityRange;
        this.m_sentBy = proxyFrom.m_sentBy;
        this.m_fMissingEstimate = proxyFrom.m_fMissingEstimate;
        this.m_fFlatView = proxyFrom.m_fFlatView;
        this.m_fNoParent = proxyFrom.m_fNoParent;
        this.m_fNoChildren = proxyFrom.m_fNoChildren;
        this.m_fSubscribedBugs = proxyFrom.m_fSubscribedBugs;
        this.m_fSeenByMe = proxyFrom.m_fSeenByMe;
        this.m_sComputer = proxyFrom.m_sComputer;
        this.m_sTags = proxyFrom.m_sTags;
        this.m_sVersion = proxyFrom.m_sVersion;
        this.m_sSearchFor = proxyFrom.m_sSearchFor;
        // Runs after the scalar copy. It takes over the sort array, plugin join and query table by
        // assignment.
        this.ReinitFields(proxy);
        // Clearing fDirty here means getters stop reloading until the next setter or delegating
        // call.
        this.fDirty = false;
        // The permission flags follow the source proxy. This object may therefore become more or
        // less readable or writable after a reload.
        this.fReadable = proxyFrom.fReadable;
        this.fWritable = proxyFrom.fWritable;
    }
    /// <summary>
    /// Builds a bug query from the current filter settings by delegating to inner. Setting fDirty
    /// first means the next property read rebuilds the cache from inner, whatever the call did.
    /// </summary>
    public ObdaLor.DrataRa.Database.CSelectQuery GetBugsQuery(bool fIxOnly, bool fHideSpam, bool fCount)
    {
        ObdaLor.DrataRa.Database.CSelectQuery vRetVal = null;
        ObdaLor.DrataRa.Database.CSelectQuery vRet = null;
        if(!this.IgnorePermissions) 
        {
            this.AssertReadable();
        }
        
        this.fDirty = true;
        vRetVal = this.inner.GetBugsQuery(fIxOnly, fHideSpam, fCount);
        vRet = vRetVal;
        return vRet;
    }
    /// <summary>
    /// Delegates to inner after the readability check. The fDirty flag makes the next property read
    /// reload from inner.
    /// </summary>
    public string AsText(bool fPlainText)
    {
        string vRetVal = null;
        string vRet = null;
        if(!this.IgnorePermissions) 
        {
            this.AssertReadable();
        }
        
        this.fDirty = true;
        vRetVal = this.inner.AsText(fPlainText);
        vRet = vRetVal;
        return vRet;
    }
    /// <summary>
    /// Delegates to inner in the same way as AsText. The view options come from inner, not from the
    /// cached fields.
    /// </summary>
    public string ViewOptionsAsText(bool fPlainText)
    {
        string vRetVal = null;
        string vRet = null;
        if(!this.IgnorePermissions) 
        {
            this.AssertReadable();
        }
        
        this.fDirty = true;
        vRetVal = this.inner.ViewOptionsAsText(fPlainText);
        vRet = vRetVal;
        return vRet;
    }
    /// <summary>
    /// Delegates to inner and marks the proxy dirty. The text comes entirely from inner.
    /// </summary>
    public string ToUrl()
    {
        string vRetVal = null;
        string vRet = null;
        if(!this.IgnorePermissions) 
        {
            this.AssertReadable();
        }
        
        this.fDirty = true;
        vRetVal = this.inner.ToUrl();
        vRet = vRetVal;
        return vRet;
    }
    /// <summary>
    /// Checks whether a given person can read the filter. The guard is AssertCanSee for that
    /// person, not AssertReadable for this proxy.
    /// </summary>
    public bool IsReadableByPerson(int ixPerson)
    {
        bool vRetVal = false;
        bool vRet = false;
        if(!this.IgnorePermissions) 
        {
            this.AssertCanSee(ixPerson);
        }
        
        this.fDirty = true;
        vRetVal = this.inner.IsReadableByPerson(ixPerson);
        vRet = vRetVal;
        return vRet;
    }
    /// <summary>
    /// Same guard and delegation as IsReadableByPerson, but it asks inner about writability.
    /// </summary>
    public bool IsWritableByPerson(int ixPerson)
    {
        bool vRetVal = false;
        bool vRet = false;
        if(!this.IgnorePermissions) 
        {
            this.AssertCanSee(ixPerson);
        }
        
        this.fDirty = true;
        vRetVal = this.inner.IsWritableByPerson(ixPerson);
        vRet = vRetVal;
        return vRet;
    }
    /// <summary>
    /// Reads from this proxy's own plugin join, with no dirty check or reload. A value set through
    /// SetPluginField is therefore visible here at once.
    /// </summary>
    public object GetPluginField(string sPluginId, string sKey)
    {
        object vRetVal = null;
        if(!this.IgnorePermissions) 
        {
            this.AssertReadable();
        }
        
        vRetVal = this.pluginJoin.GetField(sPluginId, sKey);
        return vRetVal;
    }
    /// <summary>
    /// Writes the value to both joins, so GetPluginField and any code that reads inner.pluginJoin
    /// see the same value. fDirty is not changed.
    /// </summary>
    public void SetPluginField(string sPluginId, string sKey, object vValue)
    {
        if(!this.IgnorePermissions) 
        {
            this.AssertWritable();
        }
        
        this.pluginJoin.SetField(sPluginId, sKey, vValue);
        this.inner.pluginJoin.SetField(sPluginId, sKey, vValue);
    }
    /// <summary>
    /// Unlike GetPluginField, this reads through inner rather than the local join.
    /// </summary>
    public object GetPluginFieldOrig(string sPluginId, string sKey)
    {
        object vRetVal = null;
        object vRet = null;
        if(!this.IgnorePermissions) 
        {
            this.AssertReadable();
        }
        
        this.fDirty = true;
        vRetVal = this.inner.GetPluginFieldOrig(sPluginId, sKey);
        vRet = vRetVal;
        return vRet;
    }
    /// <summary>
    /// Returns inner's list of all plugin fields. Values set through SetPluginField reach that list
    /// only because SetPluginField also writes inner.pluginJoin.
    /// </summary>
    public ObdaLor.Core.CStrStrObjTuple[] GetAllPluginFields()
    {
        ObdaLor.Core.CStrStrObjTuple[] vRetVal = null;
        ObdaLor.Core.CStrStrObjTuple[] vRet = null;
        if(!this.IgnorePermissions) 
        {
            this.AssertReadable();
        }
        
        this.fDirty = true;
        vRetVal = this.inner.GetAllPluginFields();
        vRet = vRetVal;
        return vRet;
    }
    /// <summary>
    /// Looks up a raw query column by name. The guard is AssertIgnorePermissions rather than
    /// AssertReadable.
    /// </summary>
    public object QueryField(string sFieldName)
    {
        object vRetVal = null;
        if(!this.IgnorePermissions) 
        {
            this.AssertIgnorePermissions();
        }
        
        // The name is lower-cased before lookup, so "ixBug", "IXBUG" and "ixbug" all read the same
        // entry.
        vRetVal = this.dictQueryFields[Wasabi.Runtime.Strings.LCase(sFieldName)];
        return vRetVal;
    }
}
}

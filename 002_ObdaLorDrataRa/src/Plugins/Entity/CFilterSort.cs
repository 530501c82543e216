/*
 * Wraps one sort entry of a filter in a proxy that checks permissions before each read or write.
 * CFilter holds three of these in m_sort. iType and ixPlugin are cached and read-only. Every other
 * property reads and writes inner directly. Setters and GetGridColumn set fDirty, and the next
 * property read rebuilds the cache from a proxy that inner.GetProxy builds with this object's
 * current readable and writable flags.
 */
using Wasabi;
using Wasabi.Runtime;
using System;
using System.Runtime.InteropServices;
using System.Web;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database;
using ObdaLor.Core;
using ObdaLor.HtmlParser;
using ObdaLor.DiffPatch;
using ObdaLor.Search;
using ObdaLor.Plugins;
using ObdaLor.Ferret;

namespace ObdaLor.DrataRa.Plugins.Entity
{
[System.Serializable]
[Wasabi.Runtime.CodeGeneratorAttribute("proxy", (object)"FilterSort")]
public class CFilterSort : CProxyBase
{
    /// <summary>
    /// The wrapped data-layer sort entry. CFilter.SetFilterSort clones this object before storing
    /// it.
    /// </summary>
    internal ObdaLor.DrataRa.CFilterSort inner;
    /// <summary>
    /// Cached copies of the entry's type and plugin index. This field and m_ixPlugin are set only
    /// by the constructor and ReloadFieldsFrom.
    /// </summary>
    private int m_iType;
    private int m_ixPlugin;
    internal CFilterSort(ObdaLor.DrataRa.CFilterSort filtersort, bool fReadable, bool fWritable, [System.Runtime.InteropServices.Optional] ObdaLor.DrataRa.CPerson personUser) : base(fReadable, fWritable, personUser)
    {
        this.inner = filtersort;
        this.m_iType = filtersort.iType;
        this.m_ixPlugin = filtersort.ixPlugin;
        this.InitFields();
    }
    /// <summary>
    /// Read-only. It reflects a change made through inner only after a reload.
    /// </summary>
    public int iType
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
            
            n = this.m_iType;
            return n;
        }
    }
    public int ixPlugin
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
            
            n = this.m_ixPlugin;
            return n;
        }
    }
    /// <summary>
    /// Reads and writes inner directly. The setter marks the proxy dirty so that iType and ixPlugin
    /// reload on their next read.
    /// </summary>
    public string sPluginId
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
            
            s = this.inner.sPluginId;
            return s;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            // Set before the write, so a change that inner makes to iType or ixPlugin is picked up
            // on the next read of those properties.
            this.fDirty = true;
            this.inner.sPluginId = value;
        }
    }
    public bool fDescending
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
            
            f = this.inner.fDescending;
            return f;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.fDescending = value;
        }
    }
    public string sSearchAliasInvariant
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
            
            s = this.inner.sSearchAliasInvariant;
            return s;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.sSearchAliasInvariant = value;
        }
    }
    public string sSearchAliasLocalized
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
            
            s = this.inner.sSearchAliasLocalized;
            return s;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.sSearchAliasLocalized = value;
        }
    }
    public string sName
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
            
            s = this.inner.sName;
            return s;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.sName = value;
        }
    }
    /// <summary>
    /// The initial Plugin value is overwritten by inner.ColumnType before it is returned.
    /// </summary>
    public GridColumnType ColumnType
    {
        get
        {
            GridColumnType vRetVal = GridColumnType.Plugin;
            if(!this.IgnorePermissions) 
            {
                this.AssertReadable();
            }
            
            if(this.fDirty) 
            {
                this.ReloadFields();
            }
            
            vRetVal = this.inner.ColumnType;
            return vRetVal;
        }
        set
        {
            if(!this.IgnorePermissions) 
            {
                this.AssertWritable();
            }
            
            this.fDirty = true;
            this.inner.ColumnType = value;
        }
    }
    /// <summary>
    /// Passes the current IsReadable and IsWritable to GetProxy, so the flags that ReloadFieldsFrom
    /// copies back match the ones in force. ReloadFieldsFrom also clears fDirty.
    /// </summary>
    protected override void ReloadFields()
    {
        this.ReloadFieldsFrom(this.inner.GetProxy(this.IsReadable, this.IsWritable));
    }
    /// <summary>
    /// Copies the two cached values and the dirty and permission flags from another CFilterSort
    /// proxy. A proxy of any other type makes the cast throw InvalidCastException.
    /// </summary>
    protected override void ReloadFieldsFrom(ObdaLor.DrataRa.Plugins.Entity.CProxyReadOnlyBase proxy)
    {
        ObdaLor.DrataRa.Plugins.Entity.CFilterSort proxyFrom = null;
        proxyFrom = ((ObdaLor.DrataRa.Plugins.Entity.CFilterSort)((object)proxy));
        this.m_iType = proxyFrom.m_iType;
        this.m_ixPlugin = proxyFrom.m_ixPlugin;
        this.ReinitFields(proxy);
        this.fDirty = false;
        this.fReadable = proxyFrom.fReadable;
        this.fWritable = proxyFrom.fWritable;
    }
    private void InitFields()
    {
    }
    private void ReinitFields(ObdaLor.DrataRa.Plugins.Entity.CProxyReadOnlyBase proxyNew)
    {
        ObdaLor.DrataRa.Plugins.Entity.CFilterSort proxy = null;
        proxy = ((ObdaLor.DrataRa.Plugins.Entity.CFilterSort)((object)proxyNew));
    }
    /// <summary>
    /// Delegates to inner and then leaves the proxy dirty, so the next property read reloads iType
    /// and ixPlugin.
    /// </summary>
    public CGridColumn GetGridColumn()
    {
        CGridColumn vRetVal = null;
        CGridColumn vRet = null;
        if(!this.IgnorePermissions) 
        {
            this.AssertReadable();
        }
        
        this.fDirty = true;
        vRetVal = this.inner.GetGridColumn();
        vRet = vRetVal;
        return vRet;
    }
}
}

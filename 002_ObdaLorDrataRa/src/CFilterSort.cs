/*
 * Represents one sort order for a list grid, either built-in or supplied by a plugin, and converts
 * it to and from a comma string, request parameters, query strings and display and search names. A
 * built-in sort keeps ixPlugin at -1 and marks descending order by adding INVERT_TYPE to iType. A
 * plugin sort keeps a plugin index, the plugin's own column type and a separate descending flag.
 * Almost every property branches on ixPlugin, so the index must be set before setters that depend
 * on it. Static tables map built-in sort types to search aliases and names, and a comparer orders
 * sorts by name. The file also holds a list of string arrays for filter text and a writer that
 * sends an OpenSearch description document to the HTTP response.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Web.Caching;
using System.Web.Security;
using System.Web;
using Wasabi.Runtime;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Plugins.Attributes;
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Plugins.Interfaces;

namespace ObdaLor.DrataRa
{
/// <summary>
/// The meaning of m_iType depends on m_ixPlugin: with -1 it is a built-in sort type, possibly
/// offset by INVERT_TYPE, and with 0 or more it is a column type of that plugin.
/// </summary>
internal class CFilterSort : CMarshalByRefObject
{
	#region member variables
		/// <summary>
		/// Offset that marks a built-in sort as descending, so type 7 ascending becomes 107
		/// descending. The mod-INVERT_TYPE arithmetic in fDescending and IsEqual, and the
		/// subtraction in SortName, remove it again.
		/// </summary>
		private const int INVERT_TYPE = 100;

		[ConvertToProperty, ProxyReadOnly] 
        private int m_iType;
		[ConvertToProperty, ProxyReadOnly]
        private int m_ixPlugin;
		/// <summary>
		/// Read only while ixPlugin is 0 or more; built-in sorts carry direction inside iType
		/// instead.
		/// </summary>
		private bool m_fDescending;
		/// <summary>
		/// These alias fields are used only by plugin sorts; built-in sorts compute their aliases
		/// from iType.
		/// </summary>
		private string m_sSearchAliasInvariant;
		private string m_sSearchAliasLocalized;
		private string m_sName;
		/// <summary>
		/// Set only by the nullable-argument constructor when a matching plugin column is found;
		/// otherwise it stays null and GetGridColumn returns null.
		/// </summary>
		private Plugins.Entity.CGridColumn m_gridCol;


	#endregion

	#region internal methods
	
		/// <summary>
		/// Any omitted argument falls back to an ascending built-in BugNumber sort. Any negative
		/// plugin index is clamped to -1, which marks the sort as built-in.
		/// </summary>
		internal CFilterSort([Optional] int? iType, [Optional] int? ixPlugin, [Optional] bool? fDescending)
		{
			
			IPluginGridColumn plugin = null;
			Plugins.Entity.CGridColumn col = null;
			IEnumerator cols = null;
			

			//default values
			m_iType = (int)CGrid.SortTypes.BugNumber;
			m_ixPlugin = -1;
			m_fDescending = false;
			m_sSearchAliasInvariant = null;
			m_sSearchAliasLocalized = null;
			
			if (iType == null) {iType = (int)CGrid.SortTypes.BugNumber;}
			if (ixPlugin == null) {ixPlugin = -1;}
			if (fDescending == null) {fDescending = false;}
			
			if (ixPlugin < 0) {ixPlugin = -1;}
			this.iType = (int)iType;
			this.ixPlugin = (int)ixPlugin;			
			// The direction flag is kept only for plugin sorts. For a built-in sort the argument
			// is dropped, so a descending built-in sort must already arrive with the offset in
			// iType, for example 107.
			if (ixPlugin >= 0)
			{
				m_fDescending = (bool)fDescending;
			}

			// Resolves the display name by scanning the plugin's columns for the first one whose
			// iType matches. If the plugin is missing or no column matches, sName and m_gridCol
			// stay null.
			if (ixPlugin >= 0)
			{	
				//get the plugin, and use it to convert iType to sName
				plugin = CGrid.GetPluginInstance((int)ixPlugin);
				if (plugin != null)
				{
					cols = ((IEnumerable)plugin.GridColumns()).GetEnumerator();
					while (cols.MoveNext())
					{
						col = (Plugins.Entity.CGridColumn)cols.Current;
						if (col.iType == (int)iType)
						{
							m_gridCol = col;
							// This setter throws for built-in sorts; it succeeds here only because
							// ixPlugin was set to the plugin index above.
							this.sName = col.sName;
							break;
						}
					}
						
				}
			}
		}

		/// <summary>
		/// Builds an ascending sort for a grid column. m_gridCol is not set here.
		/// </summary>
		internal CFilterSort(CGridColumn col)
		{
			m_iType = (int)CGrid.SortTypes.BugNumber;
			m_ixPlugin = -1;
			m_fDescending = false;
			m_sSearchAliasInvariant = null;
			m_sSearchAliasLocalized = null;

			this.ixPlugin = col.ixPlugin;
			if (ixPlugin < 0) {ixPlugin = -1;}
			// Built-in column types are translated to sort types through SortFromColType. Plugin
			// columns use their column type directly as the sort type.
			this.iType = col.ixPlugin == -1 ? __Global.__Current.SortFromColType(col.iType) : col.iType;
			
			if (ixPlugin != -1)
			{
				m_fDescending = this.fDescending;
			}

		}


	#endregion
	#region public properties

	public int iType
	{
			//get property returns the iType property
			get
			{
				return m_iType;	
			}

			set
			{
				m_iType = (int)value;
			}
			
	}

	/// <summary>
	/// -1 means built-in and 0 or more is a plugin index. The setter neither clamps the value nor
	/// refreshes sName or the grid column.
	/// </summary>
	public int ixPlugin
	{
			get
			{
				return m_ixPlugin;
			}			
	
			set
			{
				m_ixPlugin = (int)value;
			}			
		
	}

	/// <summary>
	/// Translates between the numeric plugin index and the plugin's string id through the plugin
	/// cache. The getter returns null for built-in sorts and for indexes the cache does not know.
	/// </summary>
	public string sPluginId
	{
		get
			{
				if (ixPlugin > -1)
				{
					CPlugin p = __Global.__Current.PluginCache().PluginByIx(ixPlugin);
					if(p != null) {	return p.sPluginId; }
				}   
				return null;
			}			
		
			set
			{
				CPlugin p;
				p = __Global.__Current.PluginCache().PluginById(value);
				if (p == null)
				{
					string s = string.Format("Plugin \"{0}\" not found", value);
					// An unknown id is rejected before ixPlugin changes, so a failed assignment
					// leaves the sort as it was.
					throw new ArgumentException(s, "sPluginId");
				}
				// Only the index changes; iType, sName and the aliases keep their previous values.
				this.ixPlugin = p.ixPlugin;
			}
	}
	/// <summary>
	/// For built-in sorts the direction is derived from iType, where 100 or more means descending.
	/// For plugin sorts it comes from the stored flag.
	/// </summary>
	public bool fDescending
	{
			get
			{
				if (ixPlugin < 0)
				{
					return iType >= INVERT_TYPE ;
				}
				else
				{
					return m_fDescending;
				}
			}

			set
			{					
				if (ixPlugin < 0) 
				{
				//for non-plugin sorts, need to switch iType
				if (value)
				{
					// Strips any existing offset and then adds it once, so setting true twice
					// still gives 107 rather than 207; setting false turns 107 back into 7.
					iType = INVERT_TYPE + (iType % INVERT_TYPE);
				}
				else
				{
					iType = iType % INVERT_TYPE;
				}
				}
				else
				{
					m_fDescending = value;
				}
			}

	}

	public string sSearchAliasInvariant
	{
			get
			{
				if (ixPlugin == -1)
				{
					// The lookup uses iType as stored, including any INVERT_TYPE offset. SortName
					// removes that offset first.
					return SearchAliasInvariant(this.iType);
				}
				else
				{
					return m_sSearchAliasInvariant;
				}
			}

			set
			{
				if (ixPlugin == -1)
				{
					// Built-in aliases come from fixed tables, so assigning one is refused.
					throw new System.Exception("Can't set search alias for built-in sort types");
				}
				else
				{
					m_sSearchAliasInvariant = value;
				}
			}				
	}

	public string sSearchAliasLocalized
	{
			get
			{
				if (ixPlugin == -1)
				{
					return SearchAliasLocalized(this.iType);
				}
				else
				{
					return m_sSearchAliasLocalized;
				}
			}

			set
			{
				if (ixPlugin == -1)
				{
					throw new System.Exception("Can't set search alias for built-in sort types");
				}
				else
				{
					m_sSearchAliasLocalized = value;
				}
			}				
	}


	/// <summary>
	/// Built-in names come from SortName. Plugin names are whatever the constructor found or a
	/// caller assigned.
	/// </summary>
	public string sName
	{
			get
			{
				if (ixPlugin == -1)
				{
					return SortName(iType);
				}
				else
				{
					return m_sName;
				}
			}

			set
			{
				if (ixPlugin == -1)
				{
					throw new System.Exception("Can't set sort name for a built-in sort types");
				}
				else
				{
					m_sName = value;
				}
			}
	}
	
	/// <summary>
	/// The getter converts the built-in sort type back to a column type by casting the integer from
	/// ColTypeFromSort to GridColumnType. Every plugin sort reports GridColumnType.Plugin.
	/// </summary>
	public GridColumnType ColumnType
	{
		get
		{
			int i;
			object o;
			GridColumnType colType;


			i = __Global.__Current.ColTypeFromSort(this.iType);
			if (ixPlugin == -1)
			{
				o = GridColumnType.None;
				colType = (GridColumnType)Enum.ToObject(o.GetType(), i);
			}
			else
			{
				colType = GridColumnType.Plugin;
			}
			return colType;
		}

		set
		{
			int columnTypeint;

			if (value == GridColumnType.Plugin)
			{
				throw new ArgumentException("Cannot set sort ColumnType to GridColumnType.Plugin.  Use sPluginId instead.", "coltype");
			}
			// A negative mapping means the column type has no built-in sort. It is accepted only
			// for None, which then leaves a negative iType that IsValid reports as invalid.
			columnTypeint = __Global.__Current.SortFromColType(Conversion.CLng(value));

			if ((columnTypeint < 0) &&(value != GridColumnType.None))
			{
				string s = "Cannot set sort ColumnType to GridColumnType.{0}.";
				throw new System.ArgumentException(string.Format(s, Conversion.CStr(value)), "coltype");
			}

			// The sort becomes built-in before iType is assigned. Any descending offset or plugin
			// state in iType is replaced by the mapped value.
			this.ixPlugin = -1;
			this.iType = columnTypeint;
		}
	}
	/// <summary>
	/// The column is only found by the nullable-argument constructor; other instances return null.
	/// </summary>
	[ProxyRequireRead]
	public Plugins.Entity.CGridColumn GetGridColumn()
	{
		return m_gridCol;
	}
	#endregion
	#region internal methods

	/// <summary>
	/// MarshalByRefObject.MemberwiseClone(false) makes a shallow copy with a new remoting identity.
	/// Reference fields such as m_gridCol are shared with the original.
	/// </summary>
	internal object Clone()
	{
		CFilterSort s;
		object o;

		s = (CFilterSort)this.MemberwiseClone(false);
		o = s;

		return o;
	}

	/// <summary>
	/// Produces "ixPlugin,iType,descendingFlag". A descending built-in type 7 gives "-1,107,1", and
	/// a descending plugin sort of type 5 on plugin 3 gives "3,5,1". Unserialize reads the same
	/// order.
	/// </summary>
	internal string Serialize()
	{
		string returnstr;
		int [] objs = new int[]{ixPlugin, iType, __Global.__Current.IntFromBool(fDescending)};
				

		returnstr = Strings.Join(objs, ",");
		
		return returnstr;
	}

	internal bool IsEqual(CFilterSort sort)
	{
		return IsEqual(sort, false);
	}


	//iff fIgnoreDescending, it doesn't matter if the sorts if one is descending
	internal bool IsEqual(CFilterSort sort, bool fIgnoreDescending)
	{
		int myType, otherType;
		bool r;

		myType = iType;
		otherType = sort.iType;

		// For built-in sorts, dropping the offset makes 7 and 107 compare equal. For plugin sorts
		// the iType values are compared as they are, and the direction clause below is skipped.
		if (fIgnoreDescending && (ixPlugin < 0))
		{
			myType = myType % INVERT_TYPE;
			otherType = otherType % INVERT_TYPE;
		}
			

		if (myType == otherType &&
			ixPlugin == sort.ixPlugin &&
			(fIgnoreDescending || fDescending == sort.fDescending)
			)

		{
			r = true;
		}
		else
		{
			r = false;
		}

		return r;
	}

	/// <summary>
	/// A built-in sort with negative iType, such as one left by ColumnType = None, fails the first
	/// test.
	/// </summary>
	internal bool IsValid()
	{
		CPlugin p;
		// The plugin cache is consulted for every plugin index, including 0.
		p = ixPlugin >= 0 ? __Global.__Current.PluginCache().PluginByIx(ixPlugin) : null;

		// A built-in sort needs a non-negative type. A plugin sort needs a loaded, enabled
		// plugin.
		return (ixPlugin != -1 || iType >= 0) &&
			(ixPlugin < 0 || (p != null && p.fEnabled));
	}

	/// <summary>
	/// Flips the direction and returns the new value. For built-in sorts this moves iType across
	/// INVERT_TYPE, for example 7 to 107.
	/// </summary>
	internal bool Invert()
	{
		fDescending = !fDescending;
		return fDescending;
	}

	/// <summary>
	/// The direction is not a separate parameter; for built-in sorts it travels inside sortId
	/// through the offset, and a plugin sort's flag is not included.
	/// </summary>
	internal string QueryString()
	{
		string queryString;
		queryString = string.Format("sortId={0}&ixPlugin={1}", iType, ixPlugin);

		return queryString;
	}

	/// <summary>
	/// Appends " (reversed)" for descending sorts. A null sName yields just the suffix or an empty
	/// string.
	/// </summary>
	internal string AsText()
	{
		string text;
		text = sName + (fDescending ? " (reversed)" : "");
		return text;
	}

	/// <summary>
	/// Wraps this instance in the plugin-facing entity, with the given read and write permissions.
	/// </summary>
	internal Plugins.Entity.CFilterSort GetProxy(bool fReadable, bool fWritable)
	{
		Plugins.Entity.CFilterSort proxy;
		proxy = new Plugins.Entity.CFilterSort(this, fReadable, fWritable, null);
		return proxy;
	}


	#endregion
	#region static methods


	/// <summary>
	/// The fields are read in Serialize's order, so field 1 is the type and field 0 the plugin.
	/// Fewer than three fields causes an index-out-of-range exception, and only "1" in the third
	/// field means descending.
	/// </summary>
	internal static CFilterSort Unserialize(string s)
	{
		string[] values;
		CFilterSort sort;
	
		values = Strings.Split(s, ",");	
		sort = new CFilterSort(Conversion.CLng(values[1]), Conversion.CLng(values[0]), (Conversion.CLng(values[2]) == 1));
			
		return sort;
	}

	/// <summary>
	/// The fDescending request value reaches the constructor, which keeps it only for plugin sorts.
	/// </summary>
	internal static CFilterSort LoadFromRequest()
	{
		int sortId;
		int ixPlugin;
		bool fDescending;
		CFilterSort sort;

		sortId = __Global.__Current.IntRequest("sortID");
		ixPlugin = __Global.__Current.PluginIDRequest();
		fDescending = __Global.__Current.BoolRequest("fDescending");
		sort = new CFilterSort(sortId, ixPlugin, fDescending);

		return sort;
	}

	/// <summary>
	/// Maps built-in sort types to the invariant search-axis keyword. Types with no search axis,
	/// and anything unmatched, return null.
	/// </summary>
	internal static string SearchAliasInvariant(int iType)
	{
		string invariant;

		switch (iType)
		{
			case (int)CGrid.SortTypes.BugNumber: 
				invariant = "case"; 
				break;

			case (int)CGrid.SortTypes.OpenClosed: 
				invariant = null; 
				break;

			case (int)CGrid.SortTypes.BugTitle:
				invariant = "title"; 
				break;

			case (int)CGrid.SortTypes.BugProject:
				invariant = "project"; 
				break;

			case (int)CGrid.SortTypes.BugArea:
				invariant = "area"; 
				break;

			case (int)CGrid.SortTypes.BugOpenedByUser:
				invariant = "openedby"; 
				break;

			case (int)CGrid.SortTypes.BugAssignedToUser:
				invariant = "assignedto"; 
				break;

			case (int)CGrid.SortTypes.BugStatus:
				invariant = "status"; 
				break;

			case (int)CGrid.SortTypes.BugPriority:
				invariant = "priority"; 
				break;

			// Both date-opened orders share one alias, because the alias names the field and not
			// the direction.
			case (int)CGrid.SortTypes.DateOpenedNewFirst:
				invariant = "dateopened"; 
				break;

			case (int)CGrid.SortTypes.DateOpenedOldFirst:
				invariant = "dateopened"; 
				break;

			case (int)CGrid.SortTypes.BugFixFor:
				invariant = "fixfor"; 
				break;

			case (int)CGrid.SortTypes.BugCategory:
				invariant = "category"; 
				break;

			case (int)CGrid.SortTypes.LastUpdateNewFirst:
				invariant = "lastupdated"; 
				break;

			case (int)CGrid.SortTypes.BugDueDate:
				invariant = "due"; 
				break;

			case (int)CGrid.SortTypes.Unsorted:
				invariant = null; 
				break;

			case (int)CGrid.SortTypes.Group:
				invariant = null; 
				break;
																					
			case (int)CGrid.SortTypes.BugResolvedDate:
				invariant = "dateresolved"; 
				break;

			case (int)CGrid.SortTypes.BugClosedDate:
				invariant = "dateclosed"; 
				break;

			case (int)CGrid.SortTypes.BugVersion:
				invariant = "version"; 
				break;
			
			case (int)CGrid.SortTypes.BugComputer:
				invariant = "computer"; 
				break;

			case (int)CGrid.SortTypes.BugRemainingTime:
				invariant = "remainingtime"; 
				break;

			case (int)CGrid.SortTypes.BugElapsedTime:
				invariant = "elapsedtime"; 
				break;

			case (int)CGrid.SortTypes.BugCorrespondenseUser:
				invariant = "submitter"; 
				break;

			case (int)CGrid.SortTypes.BugDuplicates:
				invariant = "occurrences"; 
				break;

			case (int)CGrid.SortTypes.BugResolvedByUser:
				invariant = "resolvedby"; 
				break;

			case (int)CGrid.SortTypes.BugCurrentEstimate:
				invariant = "estimatecurrent"; 
				break;

			case (int)CGrid.SortTypes.LastViewedBugsFirst:
				invariant = "lastviewed"; 
				break;

			case (int)CGrid.SortTypes.BugOriginalEstimate:
				invariant = "estimateoriginal"; 
				break;


			case (int)CGrid.SortTypes.EstimatedActualRatio:
				invariant = null; 
				break;

			case (int)CGrid.SortTypes.BugClosedByUser:
				invariant = "closedby"; 
				break;

			case (int)CGrid.SortTypes.BugLastEditedByUser:
				invariant = "lasteditedby"; 
				break;

			case (int)CGrid.SortTypes.BugTag:
				invariant = "tag"; 
				break;

			case (int)CGrid.SortTypes.BugCommunityOpenedByUser:
				invariant = "communityuser"; 
				break;

			case (int)CGrid.SortTypes.WikiPageByTitle:
				invariant = "title"; 
				break;

			case (int)CGrid.SortTypes.Article:
				invariant = "title"; 
				break;

			case (int)CGrid.SortTypes.ArticleLastEditDate:
				invariant = "lastupdated"; 
				break;

			case (int)CGrid.SortTypes.ArticleLastEditDateUserName:
				invariant = "lasteditedby"; 
				break;

			default: 
				invariant = null; 
				break;
		} //switch (iType)

		return invariant;
	}
	/// <summary>
	/// Parallels SearchAliasInvariant case for case but returns localized strings. Both tables need
	/// updating together.
	/// </summary>
	internal static string SearchAliasLocalized(int iType)
	{
		string localized;


		switch (iType)
		{

			case (int)CGrid.SortTypes.BugNumber: 
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_BUG;
				break;
			case (int)CGrid.SortTypes.OpenClosed: 
				localized = null; 
				break;

			case (int)CGrid.SortTypes.BugTitle:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_TITLE; 
				break;

			case (int)CGrid.SortTypes.BugProject:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_PROJECT; 
				break;

			case (int)CGrid.SortTypes.BugArea:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_AREA; 
				break;

			case (int)CGrid.SortTypes.BugOpenedByUser:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_OPENEDBY; 
				break;

			case (int)CGrid.SortTypes.BugAssignedToUser:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_ASSIGNEDTO; 
				break;

			case (int)CGrid.SortTypes.BugStatus:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_STATUS; 
				break;

			case (int)CGrid.SortTypes.BugPriority:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_PRIORITY; 
				break;

			case (int)CGrid.SortTypes.DateOpenedNewFirst:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_DATEOPENED; 
				break;

			case (int)CGrid.SortTypes.DateOpenedOldFirst:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_DATEOPENED; 
				break;

			case (int)CGrid.SortTypes.BugFixFor:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_FIXFOR; 
				break;

			case (int)CGrid.SortTypes.BugCategory:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_CATEGORY; 
				break;

			case (int)CGrid.SortTypes.LastUpdateNewFirst:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_LASTUPDATED; 
				break;

			case (int)CGrid.SortTypes.BugDueDate:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_DUE; 
				break;

			case (int)CGrid.SortTypes.Unsorted:
				localized = null; 
				break;

			case (int)CGrid.SortTypes.Group:
				localized = null; 
				break;
																					
			case (int)CGrid.SortTypes.BugResolvedDate:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_DATERESOLVED; 
				break;

			case (int)CGrid.SortTypes.BugClosedDate:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_DATECLOSED; 
				break;

			case (int)CGrid.SortTypes.BugVersion:
				// The version and computer sorts use the configured custom-field labels.
				// IsDisabledSort hides these sorts when those labels are empty.
				localized = (string)__Global.__Current.g_config.sCustom1; 
				break;
			
			case (int)CGrid.SortTypes.BugComputer:
				localized = (string)__Global.__Current.g_config.sCustom2; 
				break;

			case (int)CGrid.SortTypes.BugRemainingTime:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_REMAINING_TIME; 
				break;

			case (int)CGrid.SortTypes.BugElapsedTime:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_ELAPSED_TIME; 
				break;

			case (int)CGrid.SortTypes.BugCorrespondenseUser:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_CORRESPONDENT; 
				break;

			case (int)CGrid.SortTypes.BugDuplicates:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_OCCURRENCES; 
				break;

			case (int)CGrid.SortTypes.BugResolvedByUser:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_RESOLVEDBY; 
				break;

			case (int)CGrid.SortTypes.BugCurrentEstimate:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_EST_CURRENT; 
				break;

			case (int)CGrid.SortTypes.LastViewedBugsFirst:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_LASTVIEWED; 
				break;

			case (int)CGrid.SortTypes.BugOriginalEstimate:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_EST_ORIGINAL; 
				break;


			case (int)CGrid.SortTypes.EstimatedActualRatio:
				localized = null; 
				break;

			case (int)CGrid.SortTypes.BugClosedByUser:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_CLOSEDBY; 
				break;

			case (int)CGrid.SortTypes.BugLastEditedByUser:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_LASTEDITEDBY; 
				break;

			case (int)CGrid.SortTypes.BugTag:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_TAG; 
				break;

			case (int)CGrid.SortTypes.BugCommunityOpenedByUser:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_COMMUNITY_OPENEDBY; 
				break;

			case (int)CGrid.SortTypes.WikiPageByTitle:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_TITLE; 
				break;

			case (int)CGrid.SortTypes.Article:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_TITLE; 
				break;

			case (int)CGrid.SortTypes.ArticleLastEditDate:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_LASTUPDATED; 
				break;

			case (int)CGrid.SortTypes.ArticleLastEditDateUserName:
				localized = (string)__Global.__Current.FB_SEARCH_AXIS_LASTEDITEDBY; 
				break;

			default: 
				localized = null; 
				break;
		} //switch (iType)

		return localized;
	}
		
	//Note - this returns null on some built-in sorts
	internal static string SortName(int iType)
	{
		int ixCol;
		CGridColumn col;
		string name = null;

		// Removes the descending offset once, so 107 resolves to the same name as 7.
		if (iType >= INVERT_TYPE) {iType -= INVERT_TYPE;}
		
		switch (iType)
		{
			case (int)CGrid.SortTypes.BugNumber: 
				name = (string)__Global.__Current.FB_BUG_ID_NUMBER;
				break;
			case (int)CGrid.SortTypes.OpenClosed: 
				name = (string)__Global.__Current.FB_OPEN_OR_CLOSED;
				break;

			case (int)CGrid.SortTypes.DateOpenedNewFirst:
				name = (string)__Global.__Current.FB_NEWEST_BUGZ_FIRST; 
				break;

			case (int)CGrid.SortTypes.DateOpenedOldFirst:
				name = (string)__Global.__Current.FB_NEWEST_BUGZ_LAST; 
				break;

			case (int)CGrid.SortTypes.LastUpdateNewFirst:
				name = (string)__Global.__Current.FB_RECENTLY_EDITED_FIRST; 
				break;

			case (int)CGrid.SortTypes.Unsorted:
				name = (string)__Global.__Current.FB_GROUP; 
				break;

			case (int)CGrid.SortTypes.Group:
				name = (string)__Global.__Current.FB_GROUP; 
				break;

			case (int)CGrid.SortTypes.EstimatedActualRatio:
				name = (string)__Global.__Current.FB_ESTIMATED_ACTUAL_RATIO; 
				break;

			default: 
				// Other sort types take their name from the matching grid column. If
				// ColTypeFromSort gives a negative index the name stays null.
				ixCol = __Global.__Current.ColTypeFromSort(iType);
				if (ixCol >= 0)
				{
					col	 = new CGridColumn(ixCol);
					name = col.sName; 
				}
					break;
		} //switch (iType)

		return name;
	}

	/// <summary>
	/// Plugin sorts are never disabled. Built-in Unsorted and Group are always disabled, and
	/// version and computer sorts are disabled unless their custom field is visible and has a
	/// non-empty label. The iType comparisons use the value as stored, including any offset.
	/// </summary>
	internal static bool IsDisabledSort(CFilterSort sort)
	{
		bool disable;

		if (sort.ixPlugin != -1)
		{
			disable = false;
		}
		else
		{


			// don't show version / computer columns if they're not there.
			disable =
				((sort.iType == (int)CGrid.SortTypes.BugVersion) && !(__Global.__Current.g_config.fCustom1Visible && (Strings.Len(__Global.__Current.g_config.sCustom1) != 0))) ||
				((sort.iType == (int)CGrid.SortTypes.BugComputer) && !(__Global.__Current.g_config.fCustom2Visible && (Strings.Len(__Global.__Current.g_config.sCustom2) != 0))) ||
				(sort.iType == (int)CGrid.SortTypes.Unsorted) ||
				(sort.iType == (int)CGrid.SortTypes.Group);
		} // if (sort.ixPlugin != -1)


		return disable;
	}

	// sorts compare by sName
	internal static CFilterSortComparer SortComparer()
	{
		CFilterSortComparer sortSortCompare;
		sortSortCompare = new CFilterSortComparer();
		return sortSortCompare;
	}

	/// <summary>
	/// Full read and write access.
	/// </summary>
	internal static Plugins.Entity.CFilterSort WrapWithProxy(CFilterSort sort)
	{
		return WrapWithProxy(sort, true, true);
	}

	internal static Plugins.Entity.CFilterSort WrapWithProxy(CFilterSort sort, bool fReadable, bool fWritable)
	{
		Plugins.Entity.CFilterSort proxy;
		proxy = new Plugins.Entity.CFilterSort(sort, fReadable, fWritable, null);
		return proxy;
	}
	#endregion
	
}

/// <summary>
/// Orders CFilterSort objects by sName. Passing any other object type throws InvalidCastException
/// from the cast.
/// </summary>
internal class CFilterSortComparer : IComparer
{
	public int Compare(object a, object b)
		{
			CFilterSort acol, bcol;
			int r;

			acol = (CFilterSort)a;
			bcol = (CFilterSort)b;
			r = Strings.StrComp(acol.sName, bcol.sName, null);

			return r;
		}
}


	/// <summary>
	/// Each entry is a string array: the text and a filter option name, plus an HTML form when the
	/// three-argument Add is used.
	/// </summary>
	[Serializable()] public class CFilterStringList : IEnumerable
	{
		private ArrayList list;

		public CFilterStringList()
		{
			list = new ArrayList();
		}

		public void Add(string s)
		{
			list.Add(new string[]{s, null});
		}

		public void Add(string s, string sFilterOptionName)
		{
			list.Add(new string[]{s, sFilterOptionName});
		}

		/// <summary>
		/// The argument order differs from the stored order: the option name goes to index 1 and
		/// the HTML to index 2. This keeps index 1 the option name in every entry.
		/// </summary>
		public void Add(string s, string sHtml, string sFilterOptionName)
		{
			list.Add(new string[]{s, sFilterOptionName, sHtml});
		}

		/// <summary>
		/// Callers receive the string arrays as objects and must cast them.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			IEnumerator e;
			e = this.list.GetEnumerator();
			return e;
		}
	}

internal class CSearchPlugin
{

		 /// <summary>
		 /// Writes the XML piece by piece straight to the response. The contact address and URL
		 /// prefix pass through UnicodeClean, and the name and description get only what
		 /// GetSearchName applies.
		 /// </summary>
		 internal void WriteOpenSearchXML()
		{
			__Global.__Current.Response.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
				"\t<OpenSearchDescription xmlns=\"http://a9.com/-/spec/opensearch/1.1/\">\r\n" +
				"\t   <ShortName>");
			__Global.__Current.Response.Write(GetSearchName());
			__Global.__Current.Response.Write("</ShortName>\r\n" +
				"\t   <Description>");

			__Global.__Current.Response.Write(GetSearchDescription());
			__Global.__Current.Response.Write("</Description>\r\n\t   <Contact>");

			__Global.__Current.Response.Write(__Global.__Current.UnicodeClean(__Global.__Current.g_config.sReplyEmail));
			__Global.__Current.Response.Write("</Contact>\r\n" +
				"\t   <Url type=\"text/html\"\r\n" +
				"\t\t\ttemplate=\"");

			__Global.__Current.Response.Write(__Global.__Current.UnicodeClean(__Global.__Current.GetURLPrefix()));
			// The ampersands are written as &amp; because they sit inside an XML attribute.
			// {searchTerms} is the OpenSearch placeholder that the client replaces with the user's
			// query.
			__Global.__Current.Response.Write("/default.asp?pre=preMultiSearch&amp;pg=pgList&amp;pgBack=pgSearch&amp;search=2&amp;searchFor={searchTerms}\"/>\r\n" +
				"\t   <OutputEncoding>UTF-8</OutputEncoding>\r\n" +
				"\t   <InputEncoding>UTF-8</InputEncoding>\r\n" +
				"\t   <Image height=\"16\" width=\"16\" type=\"image/x-icon\">");
			__Global.__Current.Response.Write(__Global.__Current.UnicodeClean(__Global.__Current.GetURLPrefix()));
			__Global.__Current.Response.Write("/favicon_fb.ico</Image>\r\n" +
				"\t</OpenSearchDescription>");
		}

		 /// <summary>
		 /// Joins the product label with the site's URL prefix without protocol, for example
		 /// "Label: host/path". The prefix is cleaned and the label is not.
		 /// </summary>
		 internal string GetSearchName()
		{
			string name;
			name = __Global.__Current.FB_DRATARA + ": " + __Global.__Current.UnicodeClean(__Global.__Current.GetURLPrefixNoProtocol());
			return name;
		}


		 /// <summary>
		 /// Reuses the search name and appends the localized search word.
		 /// </summary>
		 internal string GetSearchDescription()
		{
			string name;
			name = this.GetSearchName() + " " + __Global.__Current.FB_SEARCH; 

			return name;
		}

}

}  //namespace ObdaLor.DrataRa

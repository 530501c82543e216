namespace ObdaLor.DrataRa
{
	using System;
	using System.Web;
	using System.Web.SessionState;
	using ObdaLor.PluginLoader;

	/// <summary>
	/// fCommitFail set by PreSaveFilter makes PgFilter reload the form from the request, so the
	/// user's edits survive a failed save.
	/// </summary>
	class CFilterEditor
	{  
		public bool fCommitFail;
		public string sFilterNameError; // used by page to set field-specific error info

		///-----------------------------------------------------------------------------
		/// <summary> 
		/// CFilterEditor constructor
		/// </summary>
		///-----------------------------------------------------------------------------
		public CFilterEditor()
		{
			fCommitFail = false;
			sFilterNameError = null;
		}

		///-----------------------------------------------------------------------------
		/// <summary> 
		/// Commits an edited filter (and paging field / column settings)
		/// </summary>
		/// <returns>Form action (to be redirected to)</returns>
		///-----------------------------------------------------------------------------
		public string PreSaveFilter()
		{
			int ixPerson;
			int ixFilter;
			CFilter filter;
			string pageAction = null;

			ixPerson = __Global.__Current.GetPersonID();
			ixFilter = __Global.__Current.IntRequest("ixFilter");

			filter = new CFilter();
			filter.LoadFromRequest();

			// An existing filter cannot be saved with an empty new name; the page is shown again
			// with a field error.
			if (ixFilter > 0 && __Global.__Current.IsNothingOrEmpty(filter.sFilterNewName))
			{
				sFilterNameError = __Global.__Current.FB_FILTER_NAME_REQUIRED;
				fCommitFail = true;
				pageAction = "pgFilter";
				return pageAction;
			}

			// Saving under a name happens first, so a duplicate-name failure stops the method
			// before the current filter is touched.
			if (!__Global.__Current.IsNothingOrEmpty(filter.sFilterName))
			{
				// user specified a name, save as named filter
				if (!filter.SaveWithGridColumns( filter.sFilterName, ixPerson, CGridColumnList.LoadFromRequest(ixPerson) ))
				{
					// problem saving (possibly duplicate filter name)
					fCommitFail = true;
					pageAction = "pgFilter";
					return pageAction;
				}
			}

			// only save current filter if it was an edit of an existing filter
			if (ixFilter < 1)
			{   
				// The current filter is saved only for a zero or negative ixFilter; positive
				// values skip this and the grid column save.
				if (!filter.SaveCurrent(ixPerson)) // always call to save 'clean' copy of filter
				{
					fCommitFail = true;
					pageAction = "pgFilter";
					return pageAction;
				}
				// save grid columns
				CGridColumnList.SaveFromRequest( ixPerson );
			}

			// no errors
			// this page will return a ASPRedirect;
			pageAction = null;

			// A null action means success and lets the caller redirect; "pgFilter" means show the
			// filter page again.
			return pageAction;
		}

		// called by a page action that is invoked at the end of a page
		public void PgFilter()
		{
			int ixPerson;
			int ixFilter;
			bool fLoadFromRequest;
			CFilter filter;
			CGridColumn[] cgcGridColumns;

			ixPerson = __Global.__Current.GetPersonID();
			ixFilter = __Global.__Current.IntRequest("ixFilter");
			// After a failed commit, the filter and columns come from the request rather than from
			// storage.
			fLoadFromRequest = fCommitFail;
    
			filter = GetFilter(ixFilter, fLoadFromRequest);
			cgcGridColumns = GetGridColumns(ixPerson, ixFilter, fLoadFromRequest);

			if ( filter == null )
			{
				// A filter that fails to load renders nothing, so a bad ixFilter gives an empty
				// page instead of a form.
				return;
			}

			// Zero and negative ids edit the person's own filter; positive ids edit a saved
			// filter.
			if (ixFilter < 1)
			{
				FilterTips();
				// clear name if not committing
				if (!fLoadFromRequest)
				{
					// The name is cleared so the custom filter form opens blank unless the user's
					// own input is being shown again.
					filter.sFilterName = null;
				}
				__Global.__Current.EditFilterForm(filter, cgcGridColumns, __Global.__Current.FB_CUSTOM_FILTER, "pgList", false);
			}
			else
			{
				// move name to edit field
				if (!fLoadFromRequest)
				{
					// A saved filter's name is copied to sFilterNewName, the field PreSaveFilter
					// checks when editing an existing filter.
					filter.sFilterNewName = filter.sFilterName;
				}
				__Global.__Current.EditFilterForm(filter, cgcGridColumns, __Global.__Current.FB_EDIT_SAVED_FILTER, "pgManageFilters", true);
			}
		}

		private CFilter GetFilter( int ixFilter, bool fLoadFromRequest )
		{
			CFilter filter;

			if (ixFilter < 1)
			{
				filter = __Global.__Current.GetMyFilter();
			}
			else
			{
				filter = new CFilter();
				if (!filter.Load(ixFilter))
				{
					// bad load; may have tampered with URL
					return null;
				}
			}
			// Request values are applied over the loaded filter, so fields missing from the
			// request keep their stored values.
			if (fLoadFromRequest)
			{
				// preserve edits user may have made
				filter.LoadFromRequest();
			}

			return filter;
		}

		internal CGridColumn[] GetGridColumns( int ixPerson, int ixFilter, bool fLoadFromRequest )
		{
			CGridColumn[] rgGridColumns;
			CGridColumn cg;
			CGridColumn[] result;

			if ( fLoadFromRequest )
			{
				rgGridColumns = CGridColumnList.LoadFromRequest( ixPerson );
			}
			else
			{
				if (Wasabi.Runtime.Conversion.CLng( ixFilter ) > 0 )
				{
					rgGridColumns = CGridColumnList.ListAsArray( ixFilter, true );
				}
				else
				{
					// A person with no grid columns first gets the global defaults copied in, so
					// the list below is never empty only for lack of setup.
					if ( CGridColumnList.Count( ixPerson ) < 1 )
					{
						cg = new CGridColumn();
						cg.CopyDefaultGlobalsToPerson( ixPerson );
					}
					rgGridColumns = CGridColumnList.ListAsArray( ixPerson, false );
				}
			}

			
			// Callers always get an array; a null list becomes an empty array.
			if ( rgGridColumns == null )
			{
				rgGridColumns = new CGridColumn[0];
			}

			result = rgGridColumns;

			return result;
            
		}

		private void FilterTips()
		{
			CProject psInbox;
			bool fInboxExists;

			psInbox = new CProject();
			fInboxExists = psInbox.LoadInbox();
			__Global.__Current.Response.Write( "\r\n\t\t<p>" );
			__Global.__Current.Response.Write( __Global.__Current.FB_FILTER_TIPS );
			__Global.__Current.Response.Write( "</p>\r\n\t\r\n\t\t<ul class=\"menu\">\r\n\t\t\t<li>" );
				__Global.__Current.EditFilterMyBugz();
				__Global.__Current.Response.Write( "</li>\r\n\t\t\t" );
			// The inbox tip is shown only when an inbox project loads.
			if (fInboxExists)
			{
				__Global.__Current.Response.Write( "\r\n\t\t\t<li> " );
				__Global.__Current.EditFilterInbox();
				__Global.__Current.Response.Write( "</li>\r\n\t\t\t" );
			}
			__Global.__Current.Response.Write( "\t\t\r\n\t\t\t<li>" );
				__Global.__Current.Response.Write( __Global.__Current.InsertURL(__Global.__Current.FB_SEARCH_KEYWORD, "default.asp?pg=pgSearch") );
					__Global.__Current.Response.Write( "</li>\r\n\t\t</ul>\r\n\t\t" );
		}

		///-----------------------------------------------------------------------------
		/// <summary> 
		/// set current filter for person
		/// </summary>
		/// <param name="ixPerson"></param>
		/// <param name="ixFilter"></param>
		/// <returns>success, false if problem setting current filter</returns>
		///-----------------------------------------------------------------------------
		public bool SetCurrentFilter(int ixPerson, int ixFilter)
		{
			CFilter filter;
			bool f;

			filter = new CFilter();

			// The loaded filter is saved again under its own name and owner before it is made
			// current; a failure at either step returns false.
			if (filter.Load(ixFilter) && filter.Save(filter.sFilterName, filter.ixPerson))
			{
				f = SetCurrentFilter(ixPerson, filter);
			}
			else
			{
				f =false;
			}

			return f;
		}

		///-----------------------------------------------------------------------------
		/// <summary> 
		/// set current filter for person using a given filter
		/// </summary>
		/// <param name="ixPerson"></param>
		/// <param name="filter"></param>
		/// <returns>success, false if problem setting current filter</returns>
		///-----------------------------------------------------------------------------
		public bool SetCurrentFilter(int ixPerson, CFilter filter)
		{
			CPerson person;
			bool fGridView;
			bool fSuccess;

			if (!filter.SaveCurrent(ixPerson) )
			{
				fSuccess = false;
				return fSuccess;
			}

			// Grid settings are copied only for saved filters whose view is empty or a grid view.
			if (filter.IsSaved() && (filter.sView == "" || filter.sView == "grid-outline" || filter.sView == "grid-flat"))
			{
				person = new CPerson();
				
				// An empty view falls back to fGridView; any view starting with "grid-" counts as
				// a grid view.
				fGridView = (filter.fGridView || filter.sView.StartsWith("grid-"));

				if (fGridView)
				{
					CGridColumnList.CopyFilterToPerson(filter.ixFilter, ixPerson);
				}

				person.SetGridViewString( ixPerson, fGridView, filter.sView );
			}

			// success
			fSuccess = true;

			return fSuccess;
		}
	}
}

namespace ObdaLor.DrataRa
{
	using System.Web;
	using System.Web.SessionState;
	using ObdaLor.PluginLoader;
	class CAreaEditor
	{  
		internal bool fCommitFail;

		///-----------------------------------------------------------------------------
		/// <summary> 
		/// CAreaEditor constructor
		/// </summary>
		///-----------------------------------------------------------------------------
		public CAreaEditor()
		{
			fCommitFail = false;
		}
		
		///-----------------------------------------------------------------------------
		/// <summary> 
		/// Implementation of DrataRa XML API command ListAreasAlaCarte (to update xml)
		/// </summary>
		///-----------------------------------------------------------------------------
		internal void ListAreasAlaCarte( int ixProject, int idEditableRow, string sErrName, string sWarnName )
		{
			// A named error wins over everything else, so no list, editable row or warning is sent
			// with it.
			if (Wasabi.Runtime.Strings.Len(sErrName) > 0  )
			{
				__Global.__Current.XMLErrorSpecific( sErrName, "sToEdit" );
			}
			else
			{
				// With a failed commit and no named error, a generic commit error is reported and
				// the list is not sent.
				if ( fCommitFail )
				{
					// defaults to inline error if there isn't a more specific error.
					__Global.__Current.XMLErrorSpecific(__Global.__Current.FB_UNKNOWN_ERROR_DURING_COMMIT, "sCommitError");
				}
				else
				{
					// send editable row, if any
					if ( Wasabi.Runtime.Information.IsNumeric( idEditableRow ) )
					{
						__Global.__Current.XMLElement( "idEditableRow", Wasabi.Runtime.Conversion.CStr( idEditableRow ) );
					}

					// send list
					__Global.__Current.XMLCDataStart( "sHTML" );
						// The list HTML is written inside the sHTML CDATA section, so the start
						// and stop calls must stay paired around it.
						__Global.__Current.DoListAreas( ixProject );
					__Global.__Current.XMLCDataStop( "sHTML" );

					// send warning
					if ( Wasabi.Runtime.Strings.Len(sWarnName) > 0  )
					{
						// The warning is sent only after the list, and only when a successful
						// response is being built.
						__Global.__Current.XMLCDataElement( "sWarning", sWarnName );
					}
				}
			}
		}

	}
}

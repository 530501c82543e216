/*
 * Holds one commit-failure flag for bug editing; the constructor sets it to false, so each new
 * editor starts with no failed commit.
 */
namespace ObdaLor.DrataRa
{
	using System.Web;
	using System.Web.SessionState;
	using ObdaLor.PluginLoader;

	// coupled with CBugEditorApp
	class CBugEditor
	{  
        public bool fCommitFail;

		///-----------------------------------------------------------------------------
		/// <summary> 
		/// CBugEditor constructor
		/// </summary>
		///-----------------------------------------------------------------------------
		public CBugEditor()
		{
			fCommitFail = false;
		}
    }
}

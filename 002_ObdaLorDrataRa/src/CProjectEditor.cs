/*
 * Holds one commit-failure flag for project editing; the constructor clears it, so each new
 * instance starts as if no commit had failed.
 */
namespace ObdaLor.DrataRa
{
	using System.Web;
	using System.Web.SessionState;
	using ObdaLor.PluginLoader;

	class CProjectEditor
	{  
		public bool fCommitFail;

		///-----------------------------------------------------------------------------
		/// <summary> 
		/// CProjectEditor constructor
		/// </summary>
		///-----------------------------------------------------------------------------
		public CProjectEditor()
		{
			fCommitFail = false;
		}
    }
}

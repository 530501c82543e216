/*
 * Saves one posted form file into a temporary folder and reports the outcome. Upload records which
 * form field is current, and every status property then reads Request.Files for that field, so
 * they are only meaningful after Upload has run. The result is read from UploadSuccessful and
 * AbsolutePathToUploadedFile on success, or from LastError on failure.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using Wasabi.Runtime;
using Wasabi.Runtime.Scripting;
using _System = System;

namespace ObdaLor.DrataRa
{
	internal class FileUpload {

		private string   sTempFolder;
		private int     cMaxBytes;
		private int     cMinBytes;
		private string   sKey;
		private string   sFullPath;
		private string   sErrorLast;

		internal FileUpload(string sFolderTmp, int cUploadMax) {
 
			sErrorLast = "";

			sTempFolder = sFolderTmp;
			cMaxBytes = cUploadMax;
			cMinBytes = 1;
			sKey = "";
			sFullPath = "";
			sErrorLast = "";
		}
	
		/// <summary>
		/// Returns the client-supplied name, not the saved path. It assumes Upload has already set
		/// sKey to a field that holds a file.
		/// </summary>
		public string LastFilePath
		{
			get
			{
				return __Global.__Current.Request.Files[sKey].FileName;
			}
		}

		public bool FileWasTooLong
		{
			get
			{
				return __Global.__Current.Request.Files[sKey].ContentLength > cMaxBytes;
			}
		}

		public bool FileWasEmpty
		{
			get
			{
				// Empty means a file name was given but no bytes arrived, as when the named file
				// could not be read by the browser.
				return Strings.Len(__Global.__Current.Request.Files[sKey].FileName) > 0 && __Global.__Current.Request.Files[sKey].ContentLength == 0;
			}
		}

		public bool UploadSuccessful
		{
			get
			{
				// Only a successful SaveAs sets sFullPath, and Upload clears it first, so this
				// reflects the latest call.
				return !__Global.__Current.IsNothingOrEmpty(sFullPath);
			}
		}

		public string AbsolutePathToUploadedFile 
		{
			get
			{
				return sFullPath;
			}
		}
	
		public string LastError
		{
			get
			{
				return sErrorLast;
			}
		}

		/// <summary>
		/// Returns false only when the field carried neither a name nor content. Any attempted
		/// upload, including a rejected or failed one, returns true, so callers must check
		/// UploadSuccessful.
		/// </summary>
		public bool Upload(string sFieldName)
		{
			Error err = new Error();
			string sFileName = null;
			int cContentLength = 0;
			FileSystem fso = null;
			string sPath = null;
			bool lReturn_15 = false;

			lReturn_15 = false;
			sKey = sFieldName;
			sFullPath = "";

			// See if this was a file upload.
			sFileName = "";
			cContentLength = 0;
			if(__Global.__Current.Request.Files[sKey] != null) {
				sFileName = __Global.__Current.Request.Files[sKey].FileName;
				cContentLength = __Global.__Current.Request.Files[sKey].ContentLength;
			}

			if(Strings.Len(sFileName) == 0 && cContentLength == 0) {

				// Don't do anything.
	
			} else {

				if(FileWasTooLong) {
	
					sErrorLast = __Global.__Current.Swap2(__Global.__Current.FB_FILE_TOO_LONG, Conversion.CStr(__Global.__Current.g_config.cbUploadMax), sFileName);
	
				} else if(FileWasEmpty) {
      
					sErrorLast = __Global.__Current.Swap1(__Global.__Current.FB_FILE_UPLOAD_NOT_FOUND, sFileName);
	
				} else {
        
					fso = new FileSystem();
					// Only the last path segment is kept after cleaning. For example,
					// "C:\docs\a.txt" becomes a.txt inside sTempFolder, which keeps the client
					// path from choosing the target directory.
					sPath = fso.BuildPath(sTempFolder, __Global.__Current.RemoveInvalidFileNameChars(fso.GetFileName(__Global.__Current.RemoveInvalidPathChars(sFileName))));
				
					try {
						err.Resume = true;
						// A failure in SaveAs is caught and loaded into err instead of
						// propagating. A nonzero err.Number then turns it into LastError.
						__Global.__Current.Request.Files[sKey].SaveAs(sPath);
					} catch(_System.Exception exc) {
						err.LoadFromException(exc);
					}
					try {
						err.Resume = true;
						if(err.Number == 0) {
							sFullPath = sPath;
						} else {
							sErrorLast = err.Description;
						}
					} catch(_System.Exception exc) {
						err.Resume = true;
						err.LoadFromException(exc);
					}
					// Normal exit.

					err.Resume = false;
					err.Clear();
				}

				lReturn_15 = true;
			}

			return lReturn_15;
		}
	
		public string FormInput(string sFormInput) {
			return __Global.__Current.Request[sFormInput];
		}

	}
}

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The posted form, read the same way whether or not it came as a multipart upload: once
	/// MBRequest holds the upload (PrepareFileUpload), fields are read through it.
	/// </summary>
	internal class CRequestWrapper
	{
		public FileUpload MBRequest;

		/// <summary>The value of form field sName (null when it was not posted).</summary>
		public string FormInput(string sName)
		{
			return MBRequest != null ? MBRequest.FormInput(sName) : __Global.__Current.Request[sName];
		}
	}
}

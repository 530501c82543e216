namespace ObdaLor.DrataRa
{
	using System;

	using System.Web;
	using System.Web.SessionState;

	/// <summary>
	/// Gets the current version of DrataRa by using the static Version member.
	/// </summary>
	public class DrataRaVersion
	{
		private DrataRaVersion()
		{
		}
		/// <summary> 
		/// Member Version
		/// </summary>
		[Obsolete("Please use the sVersion property instead.")]
		public const string Version = "8.1.1";

		/// <summary>
		/// Returns the same value as the obsolete Version constant, so callers can move off the
		/// constant without any change in output.
		/// </summary>
		public static string sVersion
		{
			get
			{
				string sVersion;
				sVersion = DrataRaVersion.Version;

				return sVersion;
			}
		}
	}
	
}

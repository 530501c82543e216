/*
 * Declares shared public string fields on the partial __Global class that the account pages read
 * as display text: headlines, labels, instructions, link text and the reset email's subject and
 * body. It also holds the error string errEmail and the field pre.
 */
using System.Web;

using Wasabi.Runtime;
using ObdaLor.Plugins;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		public string pre;
		/// <summary>
		/// AdminAccount takes a ref parameter with this same name, so its assignment goes to that
		/// parameter and leaves this field unchanged.
		/// </summary>
		public string errEmail;
		public string FB_ADMIN_NAME;
		public string FB_ADMIN_SETUP;
		public string FB_BACK_TO_LOG_ON;
		public string FB_CHOOSE_NEW_PASSWORD;
		public string FB_EMAIL;
		public string FB_ENTER_EMAIL;
		public string FB_ENTER_EMAIL_TIP;
		public string FB_ENTER_FULL_NAME;
		public string FB_FORGOT_PASSWORD_LDAP;
		public string FB_FORGOT_PASSWORD_LDAP_NO_URL;
		public string FB_FORGOT_PASSWORD_LDAP_URL;
		public string FB_FORGOT_PASSWORD_SENT;
		public string FB_FORGOT_PASSWORD_TIP;
		public string FB_FORGOT_YOUR_PASSWORD;
		public string FB_MULTIPLE_MATCHES;
		public string FB_NAME;
		/// <summary>
		/// Before mailing, this text goes through the plan's ReplaceBrandName and then Swap1 with
		/// the combined app URLs, and the reset link is appended after it.
		/// </summary>
		public string FB_PASSWORD_RESET_BODY;
		public string FB_PASSWORD_RESET_SUBJECT;
		public string FB_RESET_PASSWORD;
		public string FB_SET_ADMIN_EMAIL;
		public string FB_SET_PASSWORD_TITLE;
		public string FB_UNABLE_TO_RESET_PASSWORD;
		public string FB_USER;
	}
}

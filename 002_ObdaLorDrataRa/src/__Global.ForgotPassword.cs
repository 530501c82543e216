/*
 * Provides the password recovery pages and the reset email. ShowForgotPassword renders a lookup
 * form that posts pre=preForgotPassword. SendForgotPasswordEmail stores a new reset code for a
 * person and mails a link of the form RP{ixPerson}X{code}. ShowResetPassword accepts that person
 * and code only if both can be loaded, then posts them back with pre=preResetPassword.
 * ShowLDAPForgotPassword replaces the form with a pointer to the directory's own password page.
 * The methods share the errName and errPassword fields and the FB_ text fields of __Global.
 */
using System.Collections.Generic;
using System.Web;

using Wasabi.Runtime;
using ObdaLor.Plugins;

using Person = ObdaLor.DrataRa.CPerson;
using PasswordResetCode = ObdaLor.DrataRa.CPasswordResetCode;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{

	
		internal void ShowForgotPassword( bool fEmailSent, string sSearchMultiple )
		{
	
			// Without email capability no reset can be delivered, so the main menu is shown
			// instead of the form.
			if( ! CanSiteSendEmail() ) {
				MainMenu();
				return;
			}
	
			Response.Write( @"<p class=""headline"">" );
			Response.Write( this.FB_FORGOT_YOUR_PASSWORD );
			Response.Write( @"</p>" );
			Response.Write( @"<p>" );
			Response.Write( sIif( fEmailSent, this.FB_FORGOT_PASSWORD_SENT, this.FB_FORGOT_PASSWORD_TIP + ":" ) );
			Response.Write( @"</p>" );
	
			// After a successful send, only the back-to-log-on link follows the message, with no
			// form.
			if( fEmailSent ) {
				Response.Write( InsertURL( this.FB_BACK_TO_LOG_ON, @"default.asp" ) );
				return;
			}

			Response.Write(@"<form name=""formWithForgottenPass"" method=""POST"" action=""default.asp"">");
			Response.Write(@"<input type=""hidden"" name=""pre"" value=""preForgotPassword"" />");
			DlgBegin( "" );
				// A non-empty sSearchMultiple means the earlier lookup matched several people. A
				// login list named sPerson then replaces the two text inputs, and the posted field
				// name stays the same.
				if( Strings.Len( sSearchMultiple ) > 0 ) {
					DlgItemBegin( this.FB_USER+ ":" );
						DlgListOfLogins( "sPerson", sSearchMultiple, "", 300 );
						DlgInstructionsNoWidth( this.FB_MULTIPLE_MATCHES );
				}
				else {
					// The fFullName radio tells the handler which input to use: 0 means email in
					// sPerson, 1 means full name in sFullName.
					DlgItemBegin( @"<input type=""radio"" name=""fFullName"" id=""fUseEmail"" value=""0"" checked=""checked"" />" + this.FB_EMAIL + ":" );
						Response.Write(@"
						");
					Response.Write(@"<input type=""text"" name=""sPerson"" id=""sPerson"" size=""30"" class=""dlgText ");
						Response.Write( DlgEditClass( this.errName ) );
						Response.Write(@""" value=""");
						Response.Write( UnicodeClean( Request[ "sPerson" ] ) );
						Response.Write( @""" />
					");
						DlgItemEnd();
					DlgItemBegin( @"<input type=""radio"" name=""fFullName"" id=""fUseName"" value=""1"" />" + this.FB_NAME + ":" );
						Response.Write(@"
						");
					Response.Write(@"<input type=""text"" name=""sFullName"" id=""sFullName"" size=""30"" class=""dlgText ");
						Response.Write( DlgEditClass( this.errName ) );
						Response.Write(@""" value=""");
						Response.Write( UnicodeClean( Request[ "sFullName" ] ) );
						Response.Write( @""" />
					");
						DlgEditError( this.errName );
						DlgItemEnd();
				}
				DlgOKCancel();
			DlgEnd();
Response.Write(@"</form>

	");
// Focusing one input checks its radio only while the other input is empty. For example, focusing
// sFullName with sPerson blank checks fUseName.
Response.Write(@"
	<script language=""JavaScript"" type=""text/javascript"">
	<!--
		var oFocusStart = document.formWithForgottenPass.sPerson;
	//-->

		$(function() {
			function setChecked(sIdRadio, sIdOther) {
				return function() { if ($('#'+sIdOther).val() === '') $('#'+sIdRadio).attr('checked', true);};
			}
			$('#sPerson').focus(setChecked('fUseEmail','sFullName'));
			$('#sFullName').focus(setChecked('fUseName','sPerson'));
		});
	</script>
	");
		}
	

		internal void ShowLDAPForgotPassword()
		{
		
			if( ! IsLDAPAuthType( g_config.iAuthType ) ) {
				MainMenu();
				return;
			}
	
			Response.Write( @"<p class=""headline"">" );
			Response.Write( this.FB_FORGOT_YOUR_PASSWORD );
			Response.Write( @"</p>" );
			Response.Write( @"<p>" );
			Response.Write( this.FB_FORGOT_PASSWORD_LDAP );
			Response.Write( @"</p>" );
			Response.Write( @"<p>" );
			// Type 1 uses sLDAPPasswordURL and type 2 uses sLDAPCustomPasswordURL. If the type's
			// URL is empty, or the type is any other LDAP type, the no-URL text is shown.
			if( g_config.iAuthType == 1 && Strings.Len( g_config.sLDAPPasswordURL ) > 0 ) {
				Response.Write( InsertURL( this.FB_FORGOT_PASSWORD_LDAP_URL, g_config.sLDAPPasswordURL ) );
			}
			else if( g_config.iAuthType == 2 && Strings.Len( g_config.sLDAPCustomPasswordURL ) > 0 ) {
				Response.Write( InsertURL( this.FB_FORGOT_PASSWORD_LDAP_URL, g_config.sLDAPCustomPasswordURL ) );
			}
			else {
				Response.Write( this.FB_FORGOT_PASSWORD_LDAP_NO_URL );
			}
			Response.Write( @"</p>" );
		}
	
		internal void ShowResetPassword( int ixPerson, string sResetCode, bool fOnDemandInitial )
		{
			PasswordResetCode code = null;
			Person p = null;
			bool fNewUser = false;
			string sHeadline = null;
	
			code = PasswordResetCode.GetResetCode( ixPerson, sResetCode );
			p = Person.GetPerson( ixPerson );
			// The code and the person must both be found. Otherwise only a link back to the
			// forgot-password page is written.
			if( code == null || p == null ) {
				Response.Write( InsertURL( this.FB_UNABLE_TO_RESET_PASSWORD, @"default.asp?pg=pgForgotPassword" ) );
				return;
			}
			// Only the exact string "true" selects the new-user headline.
			fNewUser = Request[ "fNewUser" ] == "true";
			sHeadline = this.FB_RESET_PASSWORD;
			if( fNewUser ) {
				sHeadline = this.FB_SET_PASSWORD_TITLE;
			}

			Response.Write( @"<p class=""headline"">" );
			Response.Write( sHeadline );
			Response.Write( @"</p>" );

			DlgInstructions( this.FB_CHOOSE_NEW_PASSWORD );
		
			Response.Write( @"<br />" );
			Response.Write( @"<form name=""formWithResetPass"" method=""POST"" action=""default.asp"">" );
			Response.Write( @"<input type=""hidden"" name=""pre"" value=""preResetPassword"" />" );
			Response.Write( @"<input type=""hidden"" name=""ixPerson"" value=""" );
			Response.Write( ixPerson );
			Response.Write( @""" />" );
			// The reset code travels back in hidden field x together with ixPerson, so the handler
			// can check the pair again.
			Response.Write( @"<input type=""hidden"" name=""x"" value=""" );
			Response.Write( sResetCode );
			Response.Write( @""" />" );

			DlgBegin( "" );
				PasswordPrompt( p, false, this.errPassword );
				DlgOKCancel();
			DlgEnd();
			Response.Write( @"</form>" );
		}

		internal void SendForgotPasswordEmail( int ixPerson )
		{
			Person p = null;
			PasswordResetCode code = null;
			string sComment = null;
			string sUrl = null;
			string sBody = null;
			string sSubject = null;
			List<string> adrs = null;
			string sTo = null;
	
			p = Person.GetPerson( ixPerson );
			// For an unknown person nothing is created or sent, and the caller gets no signal.
			if( p == null ) {
				return;
			}
			code = new PasswordResetCode( null, null );
			code.ixPerson = ixPerson;
			// A fresh 16-unit unique ID is committed before any mail goes out, so the link refers
			// to a stored code.
			code.sPasswordResetCode = GetUniqueID( 16 );
			code.Commit();
	
			// When no current plan exists, the Bundle plan supplies the brand name replacement.
			CAppPlan plan = AppPlans().Current ?? AppPlans().Bundle;

			sComment = "";
			// For example, ixPerson 42 with code c gives prefix + "/default.asp?RP42Xc".
			sUrl = GetURLPrefix() + "/default.asp?RP" + code.ixPerson + "X" + code.sPasswordResetCode;
			sBody = Swap1( plan.ReplaceBrandName( this.FB_PASSWORD_RESET_BODY ), Apps().CombinedUrls() ) + Strings.vbLf + Strings.vbLf + sUrl + Strings.vbLf;
			sSubject = Swap1( plan.ReplaceBrandName( this.FB_PASSWORD_RESET_SUBJECT ), Apps().CombinedUrls() );
			adrs = Wasabi.Runtime.Mail.MailMessage.AddressListFromString( p.sEmail );
			// sEmail may hold several addresses. Each one gets its own message with the same body,
			// and the same sComment is passed by ref to every send.
			foreach( string adr in adrs )
			{
				sTo = adr;
				SendEmail( g_config.sReplyEmail, sTo, sSubject, sBody, MailType.Person, ixPerson, ref sComment );
			}
		}
	
	}
}

/*
 * Renders the admin setup form for the person record with index 2. It shows name and email inputs,
 * a password prompt and OK/Cancel inside one dialog, all posting back to default.asp. The form
 * carries the prePrefsAdmin action and fixed hidden profile values. The Dlg* calls must stay
 * paired and nested as written: DlgBegin/DlgEnd around item blocks, and each DlgItemBegin closed
 * by DlgItemEnd.
 */
using System.Web;

using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{
		internal void AdminAccount( string errName, ref string errEmail, string errPassword, string errAdmin )
		{
			CPerson p = null;
			p = new CPerson();
			// Index 2 is hard-coded here and again in the hidden ixPerson field below, so both
			// must change together.
			p.Load( 2 );
			// Len of the concatenation is above zero when any error string is non-empty. A failed
			// commit or any error therefore redisplays the posted name and email instead of the
			// stored ones.
			if( PersonEditor().fCommitFail || Strings.Len( errName + errEmail + errPassword + errAdmin ) > 0 ) {
				p.sFullName = Request[ "sFullName" ];
				p.sEmail = Request[ "sEmail" ];
			}
			// Because errEmail is ref, the caller also receives this message, and DlgEditClass and
			// DlgEditError below use it to mark the email field.
			if( p.sEmail == "admin@example.com" ) {
				errEmail = this.FB_SET_ADMIN_EMAIL;
			}
		
			Response.Write(
@"
	
<form method=""post"" action=""default.asp?" );
			Response.Write( EncodedProtectedUrlPre( "prePrefsAdmin" ) );
			Response.Write(
@""" name=""formWithGroup"">
<input type=""hidden"" name=""ixPerson"" value=""2"" />
<input type=""hidden"" name=""pgBack"" value=""pgMainMenu"" />
<input type=""hidden"" name=""persontimestamp"" value=""" );
			// The timestamp is taken at render time and posted back with the form.
			Response.Write( Dates.UTCNow() );
			Response.Write(
@""" />
	
");
			DlgBegin( UnicodeClean( this.FB_ADMIN_SETUP ) );

				Response.Write(
@"

	");		DlgItemBegin( this.FB_ENTER_FULL_NAME );

Response.Write(
@"

		<input type=""text"" 
				size=""40"" 
				maxlength=""50"" 
				name=""sFullName"" 
				value=""" );
			Response.Write( UnicodeClean( p.sFullName ) );
			Response.Write(
@"""
				class=""dlgText " );
			Response.Write( DlgEditClass( errName ) );
			Response.Write(
@"""
				autocomplete=""off""
				style=""width:300px"" />
		");		DlgEditError( errName );
			Response.Write(
@"
		");		DlgInstructions( this.FB_ADMIN_NAME );
			Response.Write(
@"
	");		DlgItemEnd();
Response.Write(
@"

	");		DlgItemBegin( this.FB_ENTER_EMAIL );
Response.Write(
@"
	
		<input type=""text"" 
			   size=""40"" 
			   maxlength=""" );
			Response.Write( GetEmailFieldLenMax() );
			Response.Write(
@""" 
			   name=""sEmail""
			   value=""" );
			Response.Write( UnicodeClean( p.sEmail ) );
			Response.Write(
@"""
			   class=""dlgText " );
			Response.Write( DlgEditClass( errEmail ) );
			Response.Write(
@"""
			   autocomplete=""off""
			   style=""width:300px"" />
		");		DlgEditError( errEmail );
			Response.Write(
@"
		");		DlgInstructions( this.FB_ENTER_EMAIL_TIP );
			Response.Write(
@"
	
	");		DlgItemEnd();
Response.Write(
@"

	<input type=""hidden"" name=""sPhone"" value="""" />
	<input type=""hidden"" name=""fNotify"" value=""1"" />
	<input type=""hidden"" name=""fEscalationReport"" value=""0"" />
	<input type=""hidden"" name=""nType"" value=""" );
			// Hidden profile values are fixed: no phone, notify on, escalation report off, type 1,
			// not deleted, not expert.
			Response.Write( 1 );
			Response.Write(
@""" />
	<input type=""hidden"" name=""fDeleted"" value=""0"" />
	<input type=""hidden"" name=""fExpert"" value=""0"" />

	");
				PasswordPrompt( p, false, errPassword );
Response.Write(
@"
	");
				DlgOKCancel();
Response.Write(
@"
		
");
			DlgEnd();
Response.Write(
@"

</form>

");
Response.Write(
@"
<script language=""JavaScript"" type=""text/javascript"">
<!--
	var oFocusStart = document.formWithGroup.sEmail;
//-->
</script>

");
		}
	
	}
}

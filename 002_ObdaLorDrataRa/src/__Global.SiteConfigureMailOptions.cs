/*
 * Renders the HTML rows of the site settings dialog that deal with outgoing mail, plus a password
 * policy checkbox and a linked note, writing straight to Response through the shared
 * DlgItemBegin/DlgItemEnd row helpers on __Global. RenderMailOptions reads current values from
 * g_config, prechecks radio buttons and checkboxes with CheckedIfTrue, and passes stored text
 * through UnicodeClean before placing it in value attributes. When fInitial is false it also
 * writes a mail queue summary first and the notification URL and case prefix rows last. Each
 * dialog row is opened with a DlgItemBegin variant and must be closed with DlgItemEnd, in that
 * order.
 */
namespace ObdaLor.DrataRa
{
	using System; // exception types and convert
	using Wasabi;
	using ObdaLor.Licensing;
	
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		/// <summary>
		/// Text for the labels, tips and status messages written below; the _PLURAL strings,
		/// FB_SMTP_NONE, FB_SMTP_LOCALHOST, FB_EMAIL_RETURN_TIP and FB_NOTIFICATION_LINK_URL_TIP
		/// are used as Swap1 templates, so they take a count, brand name or URL prefix.
		/// </summary>
		public string FB_PASSWORD_POLICY_RULES;
		public string FB_DOES_NOT_APPLY_TO_COMMUNITY_USERS;
		public string FB_CHANGE_PASSWORD;
		public string FB_CHECK_SSL;
		public string FB_KILN_DOES_NOT_REQUIRE_MANY_SETTINGS;
		public string FB_KILN_SITE_SETTINGS;
		public string FB_MAILQUEUE_STUCK_SINGULAR;
		public string FB_MAILQUEUE_STUCK_PLURAL;
		public string FB_MAILQUEUE_PENDING_SINGULAR;
		public string FB_MAILQUEUE_PENDING_PLURAL;
		public string FB_MAILQUEUE_INFORMATION;
		public string FB_SMTP_NONE;
		public string FB_SMTP_SSL;
		public string FB_SMTP_SSL_TIP;
		public string FB_SMTP_LOCALHOST;
		public string FB_SMTP_CUSTOM;
		public string FB_SMTP_USER;
		public string FB_SMTP_USER_TIP;
		public string FB_SMTP_SERVER_TIP;
		public string FB_SMTP_PORT;
		public string FB_SMTP_PORT_TIP;
		public string FB_SMTP_PASSWORD;
		public string FB_SMTP_PASSWORD_TIP;
		public string FB_RETURN_EMAIL;
		public string FB_EMAIL_RETURN_TIP;
		public string FB_EMAIL_RETURN_TIP_2_DRATARA;
		public string FB_EMAIL_RETURN_TIP_2_KILN;
		public string FB_NOTIFICATION_LINK_URL;
		public string FB_NOTIFICATION_LINK_URL_TIP;
		public string FB_CASE_PREFIX;
		public string FB_CASE_PREFIX_INFO;
		public string FB_USE_DRATARA_PASSWORD_POLICY;
		
	/// <summary>
	/// fInitial true gives the short form with only the SMTP and reply address rows; false adds the
	/// queue summary before them and the URL and case prefix rows after them.
	/// </summary>
	internal void RenderMailOptions(bool fInitial)
		{
		
		if (!(fInitial))
			{
			// With Resume set, every step of the queue summary sits in its own try and a failure
			// is only recorded in er, so later steps still run and the rest of the page still
			// renders.
			Wasabi.Runtime.Error er =new Wasabi.Runtime.Error();
			er.Resume =  true;

			CMailQueue objComMailQueue = null;
			int iTotalMessages = 0;
			int iMailQueueCount = 0;
			int iMailStuckCount = 0;
			try
				{
				// If construction fails, objComMailQueue stays null, so the two counting calls
				// below throw as well and are recorded in er the same way.
				objComMailQueue = new  CMailQueue();
				}
			catch (System.Exception ex)
				{
				er.LoadFromException((object)ex);
				}
			try
				{
				iTotalMessages = objComMailQueue.Count();
				}
			catch (System.Exception ex)
				{
				er.LoadFromException((object)ex);
				}
			try
				{
				iMailQueueCount = objComMailQueue.CountMessagesToSend();
				}
			catch (System.Exception ex)
				{
				er.LoadFromException((object)ex);
				}
			try
				{
				// Stuck messages are those counted in the queue but not ready to send, e.g. 7
				// total and 5 to send gives 2 stuck.
				iMailStuckCount = iTotalMessages - iMailQueueCount;
				}
			catch (System.Exception ex)
				{
				er.LoadFromException((object)ex);
				}
			try
				{
				// The summary row is written only if er.Number is still 0 after the counting
				// steps, so a failed count hides the whole row rather than showing wrong numbers.
				if (er.Number == 0)
					{
					try
						{
						DlgItemBegin(FB_MAILQUEUE_INFORMATION + ":",
							       null, /*sWidth*/
							       null, /*sLabelPad*/
							       null, /*sDataPad*/
							       null, /*fExtend*/
							       null  /*sRowClass*/);
						}
						catch (System.Exception ex)
							{
							er.LoadFromException((object)ex) ;
							}
					try
						{
						// Exactly 1 pending uses the singular text; any other count, including 0,
						// has the number swapped into the plural text.
						Response.Write((object)(iMailQueueCount == 1 ? FB_MAILQUEUE_PENDING_SINGULAR : Swap1(FB_MAILQUEUE_PENDING_PLURAL,Wasabi.Runtime.Conversion.CStr(iMailQueueCount)) )  );
						}
						catch (System.Exception ex)
							{
							er.LoadFromException((object)ex) ;
							}
					try
						{
						// The stuck line appears only when there is at least one stuck message; it
						// is wrapped by InsertURL into a link to the page action that resets stuck
						// messages, singular for 1 and plural with the count otherwise.
						if (( iMailStuckCount > 0))
							{
							try
								{Response.Write((object)"<br />");}
								catch (System.Exception ex)
									{
									er.LoadFromException((object)ex) ;
									}
							try
								{
								Response.Write((object)InsertURL
									(
									iMailStuckCount == 1 ? FB_MAILQUEUE_STUCK_SINGULAR : Swap1(FB_MAILQUEUE_STUCK_PLURAL,
									Wasabi.Runtime.Conversion.CStr(iMailStuckCount))  ,
									"default.asp?pg=pgSiteConfigure&pre=preResetStuckMessages"
									));
								}
								catch (System.Exception ex)
									{
									er.LoadFromException((object)ex) ;
									}
							} // IF
						}
						catch (System.Exception ex)
							{
							er.Resume =  true;
							if (er.Resume)
								{
								er.LoadFromException((object)ex) ;
								}
							else
								{
								throw;
								}
							}
					try
						{
						DlgItemEnd();
						}
						catch (System.Exception ex)
							{
							er.LoadFromException((object)ex) ;
							}
					} // IF not Number
				}
				catch (System.Exception ex)
					{
					er.Resume =  true;
					if (er.Resume)
						{
						er.LoadFromException((object)ex) ;
						}
					else
						{
						throw;
						}
					}
			// Error state is reset here, and everything after this point runs outside any try, so
			// exceptions in the SMTP and later rows propagate to the caller.
			er.Resume =  false;
			er.Clear ();} // IF fInitial
		
		
		// SMTP Server	
		DlgItemBegin(FB_SMTP_SERVER + ":",
			       null, /*sWidth*/
			       null, /*sLabelPad*/
			       null, /*sDataPad*/
			       null, /*fExtend*/
			       null  /*sRowClass*/);
		Response.Write((object)"\r\n\r\n\t\t\t");
		
		// The three radio states come from two facts: mail disabled when the site cannot send
		// email, localhost when the stored server is exactly the string "localhost"
		// (case-sensitive), and custom only when neither holds.
		bool fSendEmailDisabled = !(CanSiteSendEmail());
		bool fUsingLocalhost = g_config.sSMTPServer == "localhost";
		bool fCustomMailServerEnabled = !fSendEmailDisabled && !fUsingLocalhost;
				
		Response.Write((object)"\r\n\t\t\t\r\n\t\t\t<input type=\"radio\" name=\"sSMTPServer\" id=\"sSMTPServer_NONE\" value=\"NONE\" onclick=\"smtpServerClick(this);\" "
			);
		Response.Write((object)CheckedIfTrue(fSendEmailDisabled));
		Response.Write((object)" /><label for=\"sSMTPServer_NONE\">");
		Response.Write((object)Swap1(	FB_SMTP_NONE, AppPlans().CurrentBrandName));
		Response.Write((object)"</label><br />\r\n\t\t\t<input type=\"radio\" name=\"sSMTPServer\" id=\"sSMTPServer_LOCALHOST\" value=\"localhost\" onclick=\"smtpServerClick(this);\" "
			);
		Response.Write((object)CheckedIfTrue(fUsingLocalhost));
		Response.Write((object)" /><label for=\"sSMTPServer_LOCALHOST\">");
		Response.Write((object)Swap1(	FB_SMTP_LOCALHOST, AppPlans().CurrentBrandName	));
		// The custom radio submits an empty value; the server name itself is carried by the
		// sSMTPServerCustom text box written next.
		Response.Write((object)"</label><br />\r\n\t\t\t<input type=\"radio\" name=\"sSMTPServer\" id=\"sSMTPServer_CUSTOM\" value=\"\" onclick=\"smtpServerClick(this);\" "
			);
		Response.Write((object)CheckedIfTrue(fCustomMailServerEnabled));
		Response.Write((object)" /><label for=\"sSMTPServer_CUSTOM\">");
		Response.Write((object)	FB_SMTP_CUSTOM		);
		Response.Write((object)"</label><br />\r\n\r\n\t\t\t<input type=\"text\" \r\n\t\t\t\t   size=\"60\" \r\n\t\t\t\t   maxlength=\"128\" \r\n\t\t\t\t   class=\"dlg dlgText\"\r\n\t\t\t\t   name=\"sSMTPServerCustom\" \r\n\t\t\t\t   autocomplete=\"off\"\r\n\t\t\t\t   id=\"sSMTPServerCustom\" \r\n\t\t\t\t\t"
			);
		
		// The stored server name is prefilled only in the custom case, so "localhost" never
		// appears in the free-text box.
		if (fCustomMailServerEnabled)
			{
		      Response.Write((object)"\r\n\t\t\t\t\t   value=\"");
		      Response.Write((object)UnicodeClean(g_config.sSMTPServer));
		      Response.Write((object)"\"\r\n\t\t\t\t\t");
			}
		
		Response.Write((object)"\r\n\t\t\t\t   style=\"width:300px\" \r\n\t\t\t\t    />\t\r\n\t\t\t");
		
		DlgInstructionsNoWidth( FB_SMTP_SERVER_TIP );
		
		Response.Write((object)"\r\n\t\t\t\r\n\t\t");
		
		DlgItemEnd();
		
		// SMTP Port
		DlgItemBeginWithId(FB_SMTP_PORT + ":",
				"sSMTPPortRow",
			       null  /*sRowClass*/);
		// maxlength 5 matches the widest port number, 65535.
		Response.Write((object)"\r\n\r\n\t\t\t<input type=\"text\" \r\n\t\t\t\t   size=\"3\" \r\n\t\t\t\t   maxlength=\"5\" \r\n\t\t\t\t   class=\"dlg dlgText\"\r\n\t\t\t\t   name=\"nSMTPPort\" \r\n\t\t\t\t   value=\"");
		Response.Write((object)UnicodeClean(Wasabi.Runtime.Conversion.CStr( g_config.nSMTPPort)));
		Response.Write((object)"\"\r\n\t\t\t\t   style=\"width:300px\" \r\n\t\t\t\t    />\r\n\t\t\t");
		DlgInstructionsNoWidth(FB_SMTP_PORT_TIP);
		Response.Write((object)"\r\n\t\t\t\r\n\t\t");
		DlgItemEnd();
		
		// SMTP SSL enable
		DlgItemBeginWithId(FB_SMTP_SSL + ":",
				"sSMTPSSLRow",
			       null  /*sRowClass*/);
		// value 1 is what a checked box submits; an unchecked box submits nothing under fSMTPSSL.
		Response.Write((object)"\r\n\r\n\t\t\t<input type=\"checkbox\" \r\n\t\t\t\t   name=\"fSMTPSSL\" \r\n\t\t\t\t   id=\"fSMTPSSL\"\r\n\t\t\t\t   value=\"1\"\r\n\t\t\t\t   ");
		Response.Write((object)CheckedIfTrue(g_config.fSMTPSSL));
		Response.Write((object)" \r\n\t\t\t\t   />\r\n\t\t\t<label for=\"fSMTPSSL\">");
		Response.Write((object)	FB_CHECK_SSL);
		Response.Write((object)"</label>\r\n\t\t\t");
		DlgInstructionsNoWidth( FB_SMTP_SSL_TIP );
		Response.Write((object)"\r\n\t\t\t\r\n\t\t");
		DlgItemEnd();
		
		// SMTP Username
		DlgItemBeginWithId(FB_SMTP_USER + ":",
				"sSMTPUserRow",
			       null  /*sRowClass*/);
		Response.Write((object)"\r\n\r\n\t\t\t<input type=\"text\" \r\n\t\t\t\t   size=\"60\" \r\n\t\t\t\t   maxlength=\"128\" \r\n\t\t\t\t   class=\"dlg dlgText\"\r\n\t\t\t\t   name=\"sSMTPUser\" \r\n\t\t\t\t   autocomplete=\"off\"\r\n\t\t\t\t   value=\"");
		Response.Write((object)UnicodeClean(g_config.sSMTPUser));
		Response.Write((object)"\"\r\n\t\t\t\t   style=\"width:300px\" \r\n\t\t\t\t    />\t\r\n\t\t\t");
		DlgInstructionsNoWidth( FB_SMTP_USER_TIP );
		Response.Write((object)"\r\n\t\t\t\r\n\t\t");
		DlgItemEnd();
		
		// SMTP password
		DlgItemBeginWithId(FB_SMTP_PASSWORD + ":",
				"sSMTPPasswordRow",
			       null  /*sRowClass*/);
		// The stored password is never written back to the page; the bPassword checkbox marks
		// whether the sSMTPPassword field below is meant to replace it.
		Response.Write((object)"\r\n\r\n\t\t\t<input type=\"checkbox\" \r\n\t\t\t\t\tname=\"bPassword\" \r\n\t\t\t\t\tid=\"bPassword\" \r\n\t\t\t\t\tvalue=\"1\"\r\n\t\t\t\t\t");
		// On the g_fIE4 path the checkbox toggles span pwrow0, which starts hidden; otherwise the
		// password field is always shown and the checkbox has no script.
		if (g_fIE4)
			{
			Response.Write((object)"\r\n\t\t\t\t\t\tonclick=\"document.getElementById('pwrow0').style.display=this.checked?'':'none';\"\r\n\t\t\t\t\t");
			}
		Response.Write((object)"\r\n\t\t\t\t\t />\r\n\t\t\t<label for=\"bPassword\">");
		Response.Write((object)FB_CHANGE_PASSWORD);
		Response.Write((object)"</label>\r\n\t\t\t\r\n\t\t\t<br />\r\n\t\t\t<span id=\"pwrow0\"\r\n\t\t\t\t");
		if (g_fIE4)
			{
			Response.Write((object)"\r\n\t\t\t\t\tstyle=\"display:none\"\r\n\t\t\t\t");
			}
		Response.Write((object)"\r\n\t\t\t>\r\n\t\t\t<input type=\"password\" \r\n\t\t\t\t   size=\"60\" \r\n\t\t\t\t   maxlength=\"128\" \r\n\t\t\t\t   class=\"dlg dlgText\"\r\n\t\t\t\t   name=\"sSMTPPassword\" \r\n\t\t\t\t   autocomplete=\"off\"\r\n\t\t\t\t   style=\"width:300px\"\r\n\t\t\t\t    />\t\r\n\t\t\t");
		DlgInstructionsNoWidth( FB_SMTP_PASSWORD_TIP );
		Response.Write((object)"\r\n\t\t\t</span>\r\n\r\n\t\t");
		DlgItemEnd();
		
		DlgItemBeginWithId(FB_RETURN_EMAIL + ":",
				"sSMTPReplyEmailRow",
			       null  /*sRowClass*/);
		Response.Write((object)"\r\n\t\r\n\t\t\t<input type=\"text\" \r\n\t\t\t\t   size=\"60\" \r\n\t\t\t\t   maxlength=\"128\" \r\n\t\t\t\t   class=\"dlg dlgText\"\r\n\t\t\t\t   name=\"sReplyEmail\" \r\n\t\t\t\t   autocomplete=\"off\"\r\n\t\t\t\t   value=\"");
		Response.Write((object)UnicodeClean(g_config.sReplyEmail));
		Response.Write((object)"\"\r\n\t\t\t\t   style=\"width:300px\" \r\n\t\t\t\t    />\t\r\n\t\t\t");
		// The reply-address tip is the brand-swapped text followed by a DrataRa-specific or
		// Kiln-specific sentence, depending on whether DrataRa is enabled.
		string sReplyEmailTip = Swap1( FB_EMAIL_RETURN_TIP, AppPlans().CurrentBrandName ); 
		// Two rows up, the reply address value is prefilled from g_config.sReplyEmail; here the
		// tip gets a second sentence, FB_EMAIL_RETURN_TIP_2_DRATARA when DrataRa is enabled and
		// FB_EMAIL_RETURN_TIP_2_KILN otherwise.
		if (Apps().DrataRa.IsEnabled() == true)
			{
			sReplyEmailTip = sReplyEmailTip + " " + FB_EMAIL_RETURN_TIP_2_DRATARA;
			}
			else
			{
			sReplyEmailTip = sReplyEmailTip + " " + FB_EMAIL_RETURN_TIP_2_KILN;
			}
		
		DlgInstructionsNoWidth(sReplyEmailTip);
		Response.Write((object)"\r\n\t\r\n\t\t");
		DlgItemEnd();
		
		Response.Write((object)"\r\n\r\n\t\t");
		
		// These rows are still written when DrataRa is disabled, but carry the noDisplay row class
		// instead of an empty one.
		if (!(fInitial))
			{
			// Base Url
			DlgItemBegin(FB_NOTIFICATION_LINK_URL + ":",
				null, /*sWidth*/
				null, /*sLabelPad*/
				null, /*sDataPad*/
				null, /*fExtend*/
				((Apps().DrataRa.IsEnabled() == true) ? "" : "noDisplay")  /*sRowClass*/);
			Response.Write((object)"\r\n\t\t\r\n\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\tname=\"sURLPrefixEmail\" \r\n\t\t\t\t\tvalue=\"");
			Response.Write((object)UnicodeClean(g_config.sURLPrefixEmail));
			Response.Write((object)"\"\r\n\t\t\t\t\tstyle=\"width:300px\" \r\n\t\t\t\t\t />\t\r\n\t\t\t\t");
			// The tip has the URL prefix of the current request swapped in as a reference for what
			// to enter.
			DlgInstructionsNoWidth( Swap1( FB_NOTIFICATION_LINK_URL_TIP, GetURLPrefixRequest() ) );
			Response.Write((object)"\r\n\t\t\r\n\t\t\t");
			DlgItemEnd();
			
			// Case email subject prefix
			DlgItemBeginWithId(FB_CASE_PREFIX + ":",
					"sCasePrefix",
				       ((Apps().DrataRa.IsEnabled() == true) ? "" : "noDisplay")  /*sRowClass*/);
			Response.Write((object)"\r\n\t\r\n\t\t\t\t<input type=\"text\" \r\n\t\t\t\t\tsize=\"60\" \r\n\t\t\t\t\tmaxlength=\"128\" \r\n\t\t\t\t\tclass=\"dlg dlgText\"\r\n\t\t\t\t\tname=\"sCasePrefix\" \r\n\t\t\t\t\tautocomplete=\"off\"\r\n\t\t\t\t\tvalue=\"");
			Response.Write((object)UnicodeClean(g_config.sCasePrefix));
			Response.Write((object)"\"\r\n\t\t\t\t\tstyle=\"width:300px\" \r\n\t\t\t\t\t\t/>\t\r\n\t\t\t");
			DlgInstructionsNoWidth(FB_CASE_PREFIX_INFO);
			Response.Write((object)"\r\n\r\n\t\t\t");
			DlgItemEnd();
		
		} // IF not initial
	}// function RenderMailOptions

	/// <summary>
	/// Writes the password policy checkbox, prechecked from g_config.fFBPasswordPolicy, with a
	/// collapsible help block underneath.
	/// </summary>
	internal void RenderFBPasswordPolicy() {
		Response.Write((object)"\r\n\t<input type=\"checkbox\"\r\n\t\tname=\"fFBPasswordPolicy\"\r\n\t\tid=\"fFBPasswordPolicy\"\r\n\t\tvalue=\"1\"\r\n\t\tclass=\"dlg\"\r\n\t\t");
		Response.Write((object)CheckedIfTrue(g_config.fFBPasswordPolicy));
		Response.Write((object)" />\r\n\r\n\t<label for=\"fFBPasswordPolicy\" class=\"editInstructions\">\r\n\t\t<strong>");
		Response.Write((object)FB_USE_DRATARA_PASSWORD_POLICY);
		// The (?) link starts hidden and the help div starts shown, so without script the rules
		// stay readable; clicking the link slides the help open and hides the link.
		Response.Write((object)"</strong>\r\n\t\t<a id=\"idShowFBPPHelp\" style=\"visibility:hidden;text-decoration: none;\" href=\"#\" onClick=\"$('#idFBPPHelp').slideDown('fast');$('#idShowFBPPHelp').hide(); return false;\">(?)</a>\r\n\t</label>\r\n\t<div id=\"idFBPPHelp\">\r\n\t\t");
		DlgInstructions(FB_PASSWORD_POLICY_RULES);
		// On document ready the script reverses the initial state: it makes the (?) link visible
		// and collapses the help div.
		Response.Write((object)"\r\n\t</div>\r\n\t<script language=\"javascript\" type=\"text/javascript\">\r\n\t$(document).ready(function (){$('#idShowFBPPHelp').css(\"visibility\",\"visible\"); $('#idFBPPHelp').hide();});\r\n\t</script>\r\n\t");
		// The note about community users is shown only when DrataRa is enabled.
		if (Apps().DrataRa.IsEnabled())
			{
			Response.Write((object)"\r\n\t\t<br>\r\n\t\t");
			DlgInstructions(FB_DOES_NOT_APPLY_TO_COMMUNITY_USERS);
			Response.Write((object)"\r\n\t");
			}
		Response.Write((object)"\r\n");
	}

        /// <summary>
        /// Writes a single row whose content is FB_KILN_DOES_NOT_REQUIRE_MANY_SETTINGS wrapped by
        /// InsertURL into a link; passing default(bool?) for fExtend is the same null the other
        /// rows pass.
        /// </summary>
        internal void RenderKilnOptions(bool fInitial)
            {
	        DlgItemBegin(FB_KILN_SITE_SETTINGS + ":", null, null, null, default(System.Nullable<bool>), null);
            Response.Write((object)InsertURL(FB_KILN_DOES_NOT_REQUIRE_MANY_SETTINGS,"http://kiln.stackexchange.com/questions/393/how-do-i-configure-kiln-for-my-server"));
            DlgItemEnd();
            }

	} //class __Global


} // namespace ObdaLor.DrataRa

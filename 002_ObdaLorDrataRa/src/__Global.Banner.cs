using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.Functional;
using ObdaLor.DrataRa.UI;
using ObdaLor.DrataRa.Plugins.Interfaces;
namespace ObdaLor.DrataRa
{
	using DateTime = System.DateTime;
	internal partial class __Global : GlobalBase
	{

		/// <summary>
		/// The FB_ fields hold display text for labels and link titles; nothing here assigns them,
		/// and most are written into the markup as given, without UnicodeClean.
		/// </summary>
		public String FB_ACCOUNT;

		public String FB_ADMIN_SHORT;

		public String FB_ADMIN_TITLE;

		public String FB_BUG_ERROR;

		public String FB_COMMUNITY;

		public String FB_COPYRIGHT;

		public String FB_EXTRAS;

		public String FB_EXTRAS_TITLE;

		public String FB_HELP;

		public String FB_HELP_TITLE;

		public String FB_HOME;

		public String FB_LICENSES;

		public String FB_LICENSES_TITLE;

		public String FB_LOADING;

		public String FB_LOG_OFF;

		public String FB_LOG_ON;

		public String FB_NOT_LOGGED_ON;

		public String FB_OPTIONS;

		public String FB_OPTIONS_TITLE;

		public String FB_REGISTER;

		public String FB_REGISTER_TITLE;

		public String FB_SEARCH_BOX;

		public String FB_SEARCH_TITLE;

		public String FB_SETTINGS;

		public String FB_SETTINGS_TITLE;

		public String FB_SITE_CONFIGURATION;

		public String FB_SITE_SETTINGS_TITLE;

		public String FB_USERS;

		public String FB_USERS_TITLE;

		//    ***********************************************************************
		//    **		Copyright
		//    ***********************************************************************
		internal void Copyright()
		{
			Response.Write("\r\n\t\t<span class=\"copyright\">\r\n\t\t\t");
			// Swap1 puts the current UTC year into the FB_COPYRIGHT text before InsertURL adds the
			// link, so around midnight on New Year the year can differ from the local one.
			Response.Write(InsertURL(Swap1(FB_COPYRIGHT, Conversion.CStr(Dates.UTCNow().Year)), "http://www.vendor.example"));
			Response.Write("\r\n\t\t</span>\r\n");
		}

		//    ***********************************************************************
		//    **		BugError
		//    **		Show a nice error to the user.
		//    ***********************************************************************
		internal void BugError(String sError)
		{
			Response.Write("\r\n\t");
			// The message is escaped with UnicodeClean before it reaches the tip, and passing true
			// gives the title red text and the bugerror id.
			BugTip(FB_BUG_ERROR, UnicodeClean(sError), true);
			Response.Write("\r\n\t\r\n\t");
			// The sEvent request value is shown only when non-empty, escaped with the
			// textarea-specific cleaner so it cannot close the textarea early.
			if (Strings.Len(GlobalRequest("sEvent")) > 0)
			{
				Response.Write("\r\n\t<textarea class=\"bug\" rows=\"8\" cols=\"55\" wrap=\"virtual\">");
				Response.Write(UnicodeCleanTextArea(GlobalRequest("sEvent")));
				Response.Write("</textarea>\r\n\t");
			}
			Response.Write("\r\n");
		}

		//    ***********************************************************************
		//    **		BugTip
		//    ***********************************************************************
		[ExecuteAnywhere][Picture] internal void BugTip(String sTitle, String sMsg, Boolean bError)
		{
			// The default class is bugTip; an empty width means no inline width style is written.
			BugTipWithClassAndWidth(sTitle, sMsg, bError, "bugTip", "");
		}

		//    ***********************************************************************
		//    **		BugTipWithClassAndWidth
		//    ***********************************************************************
		[ExecuteAnywhere] internal void BugTipWithClassAndWidth(String sTitle, String sMsg, Boolean bError, String sClass, String sWidth)
		{
			// Title and message are written without escaping, so callers must pass HTML-ready
			// text, as BugError does for its message.
			String sStyle = null;
			String sIdText = null;
			sStyle = "";
			sIdText = "";
			// Only error tips get the bugerror id and the red title style; other tips get empty
			// strings, which leave stray spaces but no attributes.
			if (bError)
			{
				sIdText = "id=\"bugerror\"";
				sStyle = "style=\"color:red\"";
			}
			Response.Write("<div align=\"left\" class=\"");
			Response.Write(sClass);
			Response.Write("\" ");
			// A width such as "300px" yields style="width:300px;"; an empty width omits the style
			// attribute entirely.
			if (Strings.Len(sWidth) > 0)
			{
				Response.Write("style=\"width:");
				Response.Write(sWidth);
				Response.Write(";\"");
			}
			Response.Write(" ");
			Response.Write(sIdText);
			Response.Write(" >");
			// The strong title and its rule are written only for a non-empty title; the message
			// and closing tags are always written.
			if (Strings.Len(sTitle) > 0)
			{
				Response.Write("<strong ");
				Response.Write(sStyle);
				Response.Write(" >");
				Response.Write(sTitle);
				Response.Write("</strong><hr />");
			}
			Response.Write(sMsg);
			Response.Write("</div><br />");
		}

		//    ***********************************************************************
		//    **		AboveBannerAdminNotifications
		//    ***********************************************************************
		internal void AboveBannerAdminNotifications()
		{
			int ctNotifications = 0;
			// Zero or a negative count writes nothing; a positive count wraps the notification
			// icon in a link to the notifications page.
			ctNotifications = AdminNotificationCount();

			if (ctNotifications > 0)
			{
				Response.Write("<a href=\"default.asp?pg=pgNotifications\">");
				AdminNotificationsIcon(ctNotifications);
				Response.Write("</a>");
			}
		}

		//    ***********************************************************************
		//    **		AboveBanner
		//    ***********************************************************************
		internal void AboveBanner()
		{
			Boolean fHelpLink = false;
			String sHtml = null;
			// The help link shows unless the page name starts with pgPublic; a null pg counts as
			// not public, so help is shown. The Object cast makes the null test a reference
			// comparison.
			fHelpLink = (Object) pg == null || !pg.StartsWith("pgPublic");
			// PictureOf runs AboveBannerImpl and returns its output as a string instead of writing
			// it, which is what allows the placeholder swap below.
			sHtml = Response.PictureOf<Boolean, System.Nullable<Boolean>>(AboveBannerImpl, IsAnyUser(), fHelpLink);
			// When app tabs are off, the APP_TABS_PLACEHOLDER comment written by AboveBannerEnd
			// stays in the page as a plain HTML comment.
			if (AppTabs.IsEnabled())
			{
				sHtml = AppTabs.ReplacePlaceholder(sHtml);
			}
			Response.Write(sHtml);
		}

		//    ***********************************************************************
		//    **		AboveBannerPlatform
		//    ***********************************************************************
		internal void AboveBannerPlatform()
		{

			String sHtml = null;
			// Same capture-then-replace flow as AboveBanner, but for the platform strip, which
			// takes no arguments.
			sHtml = Response.PictureOf(AboveBannerImplPlatform);
			if (AppTabs.IsEnabled())
			{
				sHtml = AppTabs.ReplacePlaceholder(sHtml);
			}
			Response.Write(sHtml);
		}

		//    ***********************************************************************
		//    **		AboveBannerStart
		//    ***********************************************************************
		internal void AboveBannerStart()
		{
			// Opens two divs and a nobr that only AboveBannerEnd closes, so every caller must
			// finish with AboveBannerEnd.
			Response.Write("<div id=\"navTopContainer\">");
			Response.Write("<div id=\"navTop\"><nobr>");
			if (IsAnyUser())
			{
				BetaBanner();
			}
			Response.Write("<span id=\"username\">");
			if (IsAnyUser())
			{
				// The full name is escaped because it is user-supplied text.
				Response.Write(UnicodeClean(GetFullName()));
			}
			// UserTypeNote runs for both anonymous and logged-in users and writes inside the
			// username span.
			UserTypeNote();
			Response.Write("</span>");
			Response.Write("&nbsp;");
		}

		internal void BetaBanner()
		{
		}

		//    ***********************************************************************
		//    **		AboveBannerEnd
		//    ***********************************************************************
		internal void AboveBannerEnd()
		{
			// Logged-in users get only Log Off; anonymous users get Register when enabled, then
			// Log On.
			if (IsAnyUser())
			{
				AboveBannerLink(FB_LOG_OFF, "default.asp?pre=preLogOff", "Menu_LogInOut");
			}
			else
			{
				if (IsRegisterEnabled())
				{
					AboveBannerLink(FB_REGISTER, "default.asp?pg=pgCreateAccount", "Menu_Register", FB_REGISTER_TITLE);
					AboveBannerSpacer();
				}
				// LogonUrl carries the current location as dest so the logon page can send the
				// user back.
				AboveBannerLink(FB_LOG_ON, LogonUrl(), "Menu_LogInOut");
			}
			Response.Write("</nobr></div>");
			// The marker must sit inside navTopContainer; AboveBanner and AboveBannerPlatform
			// replace it when app tabs are enabled.
			Response.Write("<!--APP_TABS_PLACEHOLDER-->");
			Response.Write("</div>");
		}

		//    ***********************************************************************
		//    **		AboveBannerSpacer
		//    ***********************************************************************
		internal void AboveBannerSpacer()
		{
			// Callers write a spacer after each link, so the last menu link is always followed by
			// one before Log Off or Log On.
			Response.Write("&nbsp;|&nbsp;");
		}

		//    ***********************************************************************
		//    **		AboveBannerImplPlatform
		//    **		Renders HTML for the banner that lives above the main banner for
		//    **		the platform.
		//    ***********************************************************************
		[Picture]
		internal void AboveBannerImplPlatform()
		{
			AboveBannerStart();

			// The platform strip shows the admin link only to normal users who may see admin
			// settings, and has no settings, extras or help links.
			Boolean shouldShowAdminOptions =
				IsNormalUser() && ShouldShowAdminSettings();
			if (shouldShowAdminOptions)
			{
				AboveBannerLink(FB_ADMIN_SHORT, "default.asp?pg=pgAdmin", "Menu_Admin", FB_ADMIN_TITLE, "adminPopup");
				if (IsSiteAdmin())
				{
					AboveBannerAdminNotifications();
				}

				AboveBannerSpacer();
			}

			AboveBannerEnd();
			// The adminPopup body is written even when the admin link was not; here it holds only
			// the FB_LOADING text.
			PopupBegin("adminPopup", true, null);
			Response.Write("&nbsp;");
			Response.Write(FB_LOADING);
			Response.Write("&nbsp;");
			PopupEnd("adminPopup", true, null);
		}

		//    ***********************************************************************
		//    **		AboveBannerImpl
		//    **		Renders HTML for the banner that lives above the main banner.
		//    ***********************************************************************
		[Picture]
		internal void AboveBannerImpl(Boolean fLoggedIn, System.Nullable<Boolean> fHelpLink = null)
		{
			// A null help flag means the help link is shown, so fHelpLink.Value below is always
			// set.
			if (!fHelpLink.HasValue)
			{
				fHelpLink = true;
			}

			AboveBannerStart();

			// Settings and Extras need a login; the admin link additionally needs
			// ShouldShowAdminSettings, and the notification icon needs site admin.
			if (fLoggedIn)
			{
				if (ShouldShowAdminSettings())
				{
					AboveBannerLink(FB_ADMIN_SHORT, "default.asp?pg=pgAdmin", "Menu_Admin", FB_ADMIN_TITLE, "adminPopup");
					if (IsSiteAdmin())
					{
						AboveBannerAdminNotifications();
					}

					AboveBannerSpacer();
				}
				AboveBannerLink(FB_SETTINGS, "default.asp?pg=pgSettings", "Menu_Settings", FB_SETTINGS_TITLE, "settingsPopup");
				AboveBannerSpacer();
				AboveBannerLink(FB_EXTRAS, "default.asp?pg=pgExtras", "Menu_Extras", FB_EXTRAS_TITLE, "extrasPopup");
				AboveBannerSpacer();
			}

			if (fHelpLink.Value)
			{
				AboveBannerLink(FB_HELP, "default.asp?pg=pgHelp", "Menu_Help", FB_HELP_TITLE, "helpPopup");
				AboveBannerSpacer();
			}

			AboveBannerEnd();

			// These popup ids must match the sPopupId values passed to AboveBannerLink, because
			// each link's onclick opens its popup by id.
			PopupBegin("adminPopup", true, null);
			Response.Write("&nbsp;");
			Response.Write(FB_LOADING);
			Response.Write("&nbsp;");
			PopupEnd("adminPopup", true, null);

			PopupBegin("settingsPopup", true, null);
			Response.Write("&nbsp;");
			Response.Write(FB_LOADING);
			Response.Write("&nbsp;");
			PopupEnd("settingsPopup", true, null);

			// The help popup comes from NavBarHelpMenu rather than a loading placeholder like the
			// others.
			NavBarHelpMenu();

			PopupBegin("extrasPopup", true, null);
			Response.Write("&nbsp;");
			Response.Write(FB_LOADING);
			Response.Write("&nbsp;");
			PopupEnd("extrasPopup", true, null);
		}

		//    ***********************************************************************
		//    **		UserTypeNote
		//    ***********************************************************************
		internal void UserTypeNote()
		{
			// Anonymous users get FB_NOT_LOGGED_ON, community users FB_COMMUNITY, and other
			// logged-in users no note.
			String sNote = null;
			sNote = null;
			if (!IsAnyUser())
			{
				sNote = FB_NOT_LOGGED_ON;
			}
			else
			{
				if (IsCommunityUser())
				{
					sNote = FB_COMMUNITY;
				}
			}
			// A null or empty note writes nothing, so no empty parentheses appear.
			if (!IsNothingOrEmpty(sNote))
			{
				Response.Write(" <span id=\"usertype\">(");
				Response.Write(UnicodeClean(sNote));
				Response.Write(")</span>");
			}
		}

		//    ***********************************************************************
		//    **		LogonUrl
		//    ***********************************************************************
		internal String LogonUrl()
		{
			String sDest = null;
			String sUrl = null;
			// On the logon page itself the existing dest is reused, so the return target never
			// becomes the logon page; elsewhere it is the full current query string.
			sDest = pg == "pgLogon" ? GlobalRequest("dest") : Request.QueryStringFull;
			// UrlEncode keeps any & and = inside dest from splitting into the logon URL's own
			// parameters.
			sUrl = Strings.FormatString("default.asp?pg=pgLogon&dest={0}", new Object[] { Server.UrlEncode(sDest) });
			return sUrl;
		}

		//    ***********************************************************************
		//    **		AboveBannerLink
		//    ***********************************************************************
		internal void AboveBannerLink(String sContent, String sUrl, String sId, String sTitle = null, String sPopupId = null)
		{
			Boolean fPopup = false;
			WasabiDictionary<String> dictAttrs = null;
			String sUnderlineClass = null;
			String sInnerHtml = null;
			// A link becomes a popup trigger whenever sPopupId is non-empty.
			fPopup = !IsNothingOrEmpty(sPopupId);
			dictAttrs = new WasabiDictionary<String>();
			dictAttrs["class"] = "navlink";
			dictAttrs["href"] = sUrl;
			dictAttrs["id"] = sId;
			dictAttrs["title"] = sTitle;
			if (fPopup)
			{
				// The popup id fills both {0} slots; showPopup places it below the link at
				// offsetHeight + 4 pixels, and the || chain runs each later keyboard-menu call
				// only while earlier ones return a falsy value.
				dictAttrs["onclick"] = Strings.FormatString("return theMgr.showPopup('{0}',this,0,this.offsetHeight + 4,null,true) || KeyManager.browseMenus('navTop') || KeyManager.oMenuBrowser.setElCurrent(this) || KeyManager.browsePopup('{0}');", new Object[] { sPopupId });
			}
			// Popup links get a dotted underline and a small arrow icon; plain links get the
			// underline class and nothing after the span, as the null formats to empty.
			sUnderlineClass = fPopup ? "dotted" : "underline";
			// sContent goes into the span unescaped, so it must already be HTML-safe.
			sInnerHtml = Strings.FormatString("<span class=\"{0}\">{1}</span>{2}", new Object[] { sUnderlineClass, sContent, fPopup ? Icons.NavArrowBlueSmall() : null });
			RenderTag("a", dictAttrs, sInnerHtml);
		}

		//    ***********************************************************************
		//    **		GetKiwiLogoSrc
		//    ***********************************************************************
		internal String GetKiwiLogoSrc()
		{
			DateTime dtNow = default(DateTime);
			String sSrc = null;
			sSrc = "images/";
			// New Year's Day gives the party image; otherwise hours 0 to 6 and 23 give the
			// sleeping image. For example 22:30 gives the normal logo, because hour 22 is not
			// greater than 22, while 06:59 gives the sleeping one.
			dtNow = CTZNow();
			if (Dates.Day(dtNow) == 1 && Dates.Month(dtNow) == 1)
			{
				sSrc += "tbKiwiLogoParty";
			}
			else
			{
				if (Dates.Hour(dtNow) < 7 || Dates.Hour(dtNow) > 22)
				{
					sSrc += "tbKiwiLogoZzz";
				}
				else
				{
					sSrc += "tbKiwiLogo";
				}
			}
			sSrc = StaticContentUrl(sSrc + ".gif");
			// A configured custom logo attachment replaces the dated logo entirely. The &amp;
			// entities are correct here because this string is written straight into an HTML
			// attribute.
			if (g_config.ixAttachmentLogo > 0)
			{
				sSrc = "default.asp?pg=pgDownload&amp;pgType=pgLogo&amp;ixAttachmentLogo=" + g_config.ixAttachmentLogo;
			}
			return sSrc;
		}

		//    ***********************************************************************
		//    **		TBKiwiLogoLink
		//    ***********************************************************************
		[Picture]
		internal void TBKiwiLogoLink()
		{
			// tabindex -1 keeps the logo link out of keyboard tab order.
			Response.Write("<a tabindex=\"-1\" id=\"FBHome\" href=\"default.asp?pg=pgOldMainMenu\" title=\"");
			Response.Write(FB_HOME);
			Response.Write("\">");
			TBKiwiLogo();
			Response.Write("</a>");
		}

		//    ***********************************************************************
		//    **		TBAccountLogoLink
		//    ***********************************************************************
		[Picture]
		internal void TBAccountLogoLink()
		{
			Response.Write("<a tabindex=\"-1\" id=\"FBHome\" href=\"default.asp?pg=pgPrefs\" title=\"");
			Response.Write(FB_ACCOUNT);
			Response.Write("\">");
			TBAccountLogo();
			Response.Write("</a>");
		}

		//    ***********************************************************************
		//    **		TBKiwiLogo
		//    ***********************************************************************
		internal void TBKiwiLogo(String sStyle = null, System.Nullable<Boolean> fForToolbar = null)
		{
			int cxMax = 0;
			int cyMax = 0;
			String sOnLoad = null;
			String sClass = null;
			if (null == (Object)sStyle)
			{
				sStyle = "";
			}
			if (!fForToolbar.HasValue)
			{
				fForToolbar = true;
			}
			// The logo is kept within 130 by 50 pixels; the caller's sStyle is appended after the
			// limit, so its later rules can override it, e.g. "border:0" gives
			// "max-width:130px;max-height:50px;border:0".
			cxMax = 130;
			cyMax = 50;
			// For IE6 a CSS expression is used instead of max-width and max-height; it sets the
			// height to 50 when the image's width is over 50.
			if (IsIE6())
			{
				sStyle = "height: expression(this.width > " + cyMax + "? " + cyMax + ": true);" + sStyle;
			}
			else
			{
				sStyle = "max-width:" + cxMax + "px;max-height:" + cyMax + "px;" + sStyle;
			}
			sOnLoad = "";
			sClass = "";
			// Only a custom logo shown in the toolbar gets the customLogo class and the
			// fixCustomLogo(50) onload; AttrIfNotBlank drops both attributes when they are empty.
			if (g_config.ixAttachmentLogo > 0 && fForToolbar.Value)
			{
				sOnLoad = "fixCustomLogo(" + cyMax + ");";
				sClass = "customLogo";
			}
			Response.Write("<img style=\"");
			Response.Write(sStyle);
			Response.Write("\" src=\"");
			Response.Write(GetKiwiLogoSrc());
			Response.Write("\" alt=\"");
			Response.Write(FB_DRATARA);
			Response.Write("\" ");
			Response.Write(AttrIfNotBlank("class", sClass));
			Response.Write(" ");
			Response.Write(AttrIfNotBlank("onload", sOnLoad));
			Response.Write(" />");
		}

		//    ***********************************************************************
		//    **		TBAccountLogo
		//    ***********************************************************************
		internal void TBAccountLogo()
		{
			// A transparent image at a fixed 145 pixel width, with bicubic interpolation requested
			// for IE scaling.
			Response.Write("<img style=\"width:145px; position:relative; top:10px; -ms-interpolation-mode: bicubic;\" src=\"");
			Response.Write(StaticContentUrl("images/icon-trans.gif"));
			Response.Write("\" alt=\"");
			Response.Write(FB_ACCOUNT);
			Response.Write("\" />");
		}

		//    ***********************************************************************
		//    **		MainBannerPlatform
		//    ***********************************************************************
		internal void MainBannerPlatform()
		{
			// The platform banner uses the neutral class and the account logo linking to
			// preferences; its right-hand and navigation content come from Lambda_ objects bound
			// to this instance.
			MainBannerStart("neutral");
			MainBannerLogo(Response.PictureOf(TBAccountLogoLink));
			MainBannerRight(new Lambda_MainBannerPlatform_15().__Create(this));
			MainBannerNav(new Lambda_MainBannerPlatform_16().__Create(this));
			MainBannerEnd();
		}

		//    ***********************************************************************
		//    **		MainBannerStart
		//    ***********************************************************************
		internal void MainBannerStart(String sClass = null)
		{
			// A null class becomes empty so AttrIfNotBlank omits the class attribute.
			if (null == (Object)sClass)
			{
				sClass = "";
			}
			Response.Write("<div></div><div id=\"banner\" ");
			Response.Write(AttrIfNotBlank("class", sClass));
			Response.Write(">");
		}

		//    ***********************************************************************
		//    **		MainBannerEnd
		//    ***********************************************************************
		internal void MainBannerEnd()
		{
			Response.Write("</div>");
		}

		//    ***********************************************************************
		//    **		MainBannerLogo
		//    ***********************************************************************
		internal void MainBannerLogo(String sHtmlLogo)
		{
			Response.Write("<div id=\"containerLogo\">");
			Response.Write(sHtmlLogo);
			Response.Write("</div>");
		}

		//    ***********************************************************************
		//    **		MainBannerRight
		//    ***********************************************************************
		internal void MainBannerRight(Sub fxn)
		{
			Response.Write("<div id=\"containerTBRight\">");
			// The callback runs between the opening and closing tags, so everything it writes
			// lands inside containerTBRight.
			fxn();
			Response.Write("</div>");
		}

		//    ***********************************************************************
		//    **		MainBannerNav
		//    ***********************************************************************
		internal void MainBannerNav(Sub fxn)
		{
			Response.Write("<div id=\"mainnav\">");
			// Navigation content renders only for a logged-in user; anonymous users get a
			// non-breaking space, so the div is never empty.
			if (IsAnyUser())
			{
				fxn();
			}
			else
			{
				Response.Write("&nbsp;");
			}
			Response.Write("</div>");
		}

		//    ***********************************************************************
		//    **		MainBanner
		//    ***********************************************************************
		internal void MainBanner()
		{
			MainBannerStart(null);
			MainBannerLogo(Response.PictureOf(TBKiwiLogoLink));
			// For anonymous users the whole right-hand container is left out, while MainBannerNav
			// is still called and does its own login check.
			if (IsAnyUser())
			{
				MainBannerRight(new Lambda_MainBanner_17().__Create(this));
			}
			MainBannerNav(new Lambda_MainBanner_18().__Create(this));
			MainBannerEnd();
		}

		//    ***********************************************************************
		//    **		OldBanner
		//    ***********************************************************************
		internal void OldBanner(Boolean fLoggedIn)
		{
			Boolean fWorkingOn = false;
			// The working-on menu needs a login and write access to at least one project; the same
			// flag controls the popup written after the banner, so menu and popup appear together.
			fWorkingOn = fLoggedIn && CanWriteAtLeastOneProject();
			Response.Write("<div id=\"tbOuter\"><div id=\"tbMain\">");
			Response.Write("<div class=\"tbS\">&nbsp;</div>");
			Response.Write("<div id=\"tb1\"><a class=\"logo\" tabindex=\"-1\" id=\"FBHome\" href=\"default.asp?pg=pgOldMainMenu\" title=\"");
			Response.Write(FB_HOME);
			Response.Write("\">");
			TBKiwiLogo();
			Response.Write("</a></div>");
			Response.Write("<div id=\"tb2\"><nobr>");
			Response.Write("</nobr></div>");
			Response.Write("<div id=\"tb3\"><nobr>");
			if (fWorkingOn)
			{
				WorkingOnMenu();
			}
			Response.Write("</nobr></div>");
			Response.Write("<br/>");
			Response.Write("<div id=\"tb4\">");
			Response.Write("<nobr>");
			if (fLoggedIn)
			{
				NavMainLinks();
			}
			else
			{
				// Anonymous users get a hidden anchor in place of the navigation links.
				Response.Write("<a style=\"visibility:hidden;\">&nbsp;</a>");
			}
			Response.Write("</nobr></div>");
			Response.Write("<div class=\"tbS\">&nbsp;</div>");
			Response.Write("</div></div>");
			if (fWorkingOn)
			{
				PopupBegin("workingOnPopup", true, null);
				Response.Write("&nbsp;");
				Response.Write(FB_LOADING);
				Response.Write("&nbsp;");
				PopupEnd("workingOnPopup", true, null);
			}
		}

		//    ***********************************************************************
		//    **		SearchBar
		//    ***********************************************************************
		internal void SearchBar()
		{
			String sTabIndex = null;
			// The old search link is written inside an HTML comment, so browsers do not render it.
			Response.Write("<!-- <a href=\"default.asp?pg=pgSearch\" title=\"");
			Response.Write(FB_SEARCH_TITLE);
			Response.Write("\">");
			Response.Write(FB_SEARCH_BOX);
			Response.Write("</a> -->");
			Response.Write("<form action=\"default.asp\" class=\"noBorder\" id=\"frmSearch\">");
			// The hidden fields send the search to default.asp with pre=preMultiSearch and
			// pg=pgList, coming back to pgSearch.
			Response.Write("<input type=\"hidden\" name=\"pre\" value=\"preMultiSearch\" />");
			Response.Write("<input type=\"hidden\" name=\"pg\" value=\"pgList\" />");
			Response.Write("<input type=\"hidden\" name=\"pgBack\" value=\"pgSearch\" />");
			Response.Write("<input type=\"hidden\" name=\"search\" value=\"2\" />");
			// sTabIndex is fetched once for the text input, while the submit button gets its own
			// GetTabIndex call.
			sTabIndex = GetTabIndex(TabIndexArea.PageTop);
			Response.Write("<input type=\"submit\" id=\"btnNavbarSearch\" ");
			Response.Write(GetTabIndex(TabIndexArea.PageTop));
			Response.Write(" value=\"\" onclick=\"showSearchingInfo(event, this);\"/>");
			Response.Write("<input id=\"searchFor\" ");
			Response.Write(sTabIndex);
			Response.Write(" ");
			Response.Write("name=\"searchFor\" ");
			Response.Write("size=\"32\" ");
			Response.Write("class=\"dlgText\" ");
			Response.Write("autocomplete=\"off\" ");
			Response.Write("value=\"");
			// The box is prefilled only when the request carried searchFor; the value from
			// GetSearchString is escaped for the attribute.
			Response.Write(UnicodeClean(Strings.Len(Request["searchFor"]) > 0 ? GetSearchString(null) : ""));
			Response.Write("\" ");
			// If handleFilterChangeKeydown returns true the key proceeds normally; otherwise the
			// searching info shows and returning false stops the key's default action.
			Response.Write("onkeypress=\"if(handleFilterChangeKeydown(this, event)) {return true;}{showSearchingInfo(event, this); return false;};\" ");
			Response.Write("/>");
			SearchHistory("searchFor", 10);
			Response.Write("</form>");
			RenderHiddenSearchFields();
		}

		//    ***********************************************************************
		//    **		NavMainLinks
		//    ***********************************************************************
		internal void NavMainLinks()
		{
			String sHtml = null;
			sHtml = Response.PictureOf(NavMainLinksCacheable);
			// The captured NavMainLinksCacheable HTML has plugin links spliced in at the
			// PluginExtrasMenuLinks marker; without that marker no plugin links appear.
			Response.Write(Strings.Replace(sHtml, "<!--[PluginExtrasMenuLinks]-->", Response.PictureOf(PluginExtrasMenuLinks), null, null, null));
		}

		//    ***********************************************************************
		//    **		NavMainLinksPlatform
		//    ***********************************************************************
		internal void NavMainLinksPlatform()
		{
			Response.Write("<a class=\"navlink\" href=\"default.asp?pg=pgEditPerson&ixPerson=");
			// The current user's person ID goes into the URL so Options opens their own record;
			// Users, Site Configuration and Licenses follow only for admins.
			Response.Write(GetPersonID());
			Response.Write("\" title=\"");
			Response.Write(FB_OPTIONS_TITLE);
			Response.Write("\" id=\"Menu_Options\">");
			Response.Write(FB_OPTIONS);
			Response.Write("</a> ");
			if (IsAdmin())
			{
				Response.Write("<a class=\"navlink\" href=\"default.asp?pg=pgPeople\" title=\"");
				Response.Write(FB_USERS_TITLE);
				Response.Write("\" id=\"Menu_Users\">");
				Response.Write(FB_USERS);
				Response.Write("</a> ");
				Response.Write("<a class=\"navlink\" href=\"default.asp?pg=pgSiteConfigure\" title=\"");
				Response.Write(FB_SITE_SETTINGS_TITLE);
				Response.Write("\" id=\"Menu_SiteSettings\">");
				Response.Write(FB_SITE_CONFIGURATION);
				Response.Write("</a> ");
				Response.Write("<a class=\"navlink\" href=\"default.asp?pg=pgEditLicense\" title=\"");
				Response.Write(FB_LICENSES_TITLE);
				Response.Write("\" id=\"Menu_Licenses\">");
				Response.Write(FB_LICENSES);
				Response.Write("</a> ");
			}
		}

		//    ***********************************************************************
		//    **		NavAppLinks
		//    ***********************************************************************
		internal void NavAppLinks()
		{
			// Each app link renders only when that app has a license; otherwise a non-breaking
			// space is written in its place.
			if (Apps().DrataRa.HasAtLeastOneLicense())
			{
				Response.Write("<a class=\"navlink applink\" href=\"default.asp\" id=\"Menu_AppDrataRa\">&nbsp;</a> ");
			}
			else
			{
				Response.Write("&nbsp;");
			}
			if (Apps().Kiln.HasAtLeastOneLicense())
			{
				Response.Write("<a class=\"navlink applink\" href=\"");
				Response.Write(Apps().Kiln.Url);
				Response.Write("\" id=\"Menu_AppKiln\">&nbsp;</a> ");
			}
			else
			{
				Response.Write("&nbsp;");
			}
		}

		//    ***********************************************************************
		//    **		PluginExtrasMenuLinks
		//    ***********************************************************************
		[Picture]
		internal void PluginExtrasMenuLinks()
		{
			CNavMenuLink link = null;
			ArrayList alLinks = null;
			CPlugin plugin = null;
			IEnumerator enumPlugins = null;
			IPluginExtrasMenu extrasMenu = null;
			CNavMenuLink[] rgLinks = null;
			IEnumerator enumLinks = null;
			alLinks = new ArrayList();
			// Every plugin registered for IPluginExtrasMenu is asked for links, and its instance
			// is cast to that interface.
			enumPlugins = PluginCache().PluginsForInterface("IPluginExtrasMenu").GetEnumerator();
			while (enumPlugins.MoveNext())
			{
				plugin = (CPlugin)enumPlugins.Current;
				extrasMenu = (IPluginExtrasMenu)plugin.Instance;
				// A plugin that throws is recorded in PluginErrors and adds none of its links,
				// while the other plugins' links still render; a null array is skipped.
				try
				{
					rgLinks = extrasMenu.ExtrasMenuLinks();
					if (rgLinks != null)
					{
						alLinks.AddRange(rgLinks);
					}
				}
				catch (System.Exception ex)
				{
					PluginErrors.Add(ex, plugin);
				}
			}
			// The separator and links are written only when at least one link was collected, in
			// plugin order and then array order.
			if (alLinks.Count > 0)
			{
				Response.Write("<hr/>");
				enumLinks = alLinks.GetEnumerator();
				while (enumLinks.MoveNext())
				{
					link = (CNavMenuLink)enumLinks.Current;
					NavMenuLink(link.sUrl, link.sDisplay);
				}
			}
		}
	}
}

/*
 * Renders and processes the license, notification and priority admin pages of __Global by writing
 * HTML straight to Response. ShowLicense compares installed orders with the user count.
 * EditLicense and OfflineLicense build forms whose sLicense[]/sSignature[] fields InstallLicense
 * later reads from Request.Form and inserts into the Licenses table. Every path that changes or
 * rereads licenses first calls Licensing.License.ForceLicenseRefresh. ListPriorities writes
 * numbered ixPriorityN/sPriorityN fields plus ixPriorityCount, and ChangePriorities reads them
 * back by the same numbering to rename priorities and move the default.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Wasabi;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;

using ObdaLor.DrataRa.Search;
using ObdaLor.Licensing;
using System.Collections.Generic;


namespace ObdaLor.DrataRa {
	internal partial class __Global : GlobalBase {
		/// <summary>
		/// Writes the installed-license table and one pass/fail line per product. Counts come from
		/// dbGlobal. The order list is walked twice: first to find orders treated as unlimited,
		/// then to render one row per order.
		/// </summary>
		internal void ShowLicense() {
			int nCountUser = 0;
			int nCountDrataRa = 0;
			int nCountKiln = 0;
			bool fDrataRaValid = false;
			bool fKilnValid = false;
			bool fInvalidDrataRa = false;
			bool fInvalidKiln = false;
			List<Licensing.OrderInfo> ordersList = null;
			Licensing.OrderInfo orderIterator = default(Licensing.OrderInfo);

			// Show the licenses that are installed
			Response.Write("\r\n" + "\t" + "<p class=\"headline\">" + FB_CURRENT_LICENSES + "</p>" + "\r\n" + "\t");

			nCountUser = Licensing.License.GetUserCount(this.dbGlobal);
			nCountDrataRa = Licensing.License.GetDrataRaLicenseCount(this.dbGlobal);
			nCountKiln = Licensing.License.GetKilnLicenseCount(this.dbGlobal);
			// DrataRa counts as licensed when any DrataRa license exists. Kiln also needs its
			// plugin to be present, so without the plugin every Kiln branch below is skipped.
			fDrataRaValid = (nCountDrataRa > 0);
			fKilnValid = Apps().Kiln.PluginExists && (nCountKiln > 0);

			ordersList = Licensing.License.GetOrderList(this.dbGlobal);
			// First pass: an order with more than 9999 licenses marks a product as unlimited. Type
			// "4" marks both products, "3" marks only Kiln, and any other type marks DrataRa.
			// Example: an order of 10000 with type "3" sets only fInvalidKiln.
			foreach (Licensing.OrderInfo orderIterator_loopVariable in ordersList) {
				orderIterator = orderIterator_loopVariable;
				if (Conversion.CLng(orderIterator.GetNumLicenses()) > 9999) {
					if (orderIterator.GetLicenseType() == Conversion.CStr(4)) {
						fInvalidDrataRa = true;
						fInvalidKiln = true;
					}
					else if (orderIterator.GetLicenseType() == Conversion.CStr(3)) {
						fInvalidKiln = true;
					}
					else {
						fInvalidDrataRa = true; // we're dealing with an old DrataRa license
					}
				}
			}

			// The mismatch warning appears only when both products are licensed, their counts
			// differ, and not both are unlimited. Example: 10 DrataRa and 5 Kiln licenses give the
			// warning. An unlimited side is worded FB_UNLIMITED_USERS instead of a pluralized
			// count.
			if (fKilnValid && fDrataRaValid && nCountDrataRa != nCountKiln && !(fInvalidDrataRa && fInvalidKiln)) { // invalid license
				Response.Write("<p style=\"color:red;font-weight:bold;\">");
				// FB_LICENSE_MISMATCH is filled through Swap4 with brand, user text, brand, user
				// text, in that order. The result goes to InsertURL together with the contact
				// link.
				Response.Write(InsertURL(Swap4(FB_LICENSE_MISMATCH, Apps().DrataRa.BrandName,
											   fInvalidDrataRa ? FB_UNLIMITED_USERS : Pluralize(nCountDrataRa, Strings.LCase(FB_USER), Strings.LCase(FB_USERS)),
											   Apps().Kiln.BrandName,
											   fInvalidKiln ? FB_UNLIMITED_USERS : Pluralize(nCountKiln, Strings.LCase(FB_USER), Strings.LCase(FB_USERS))),
											   "http://contact.vendor.example"));
				Response.Write("</p>");
			}

			// The header has eight columns. The colspan="8" summary row below must stay in step
			// with this count.
			Response.Write("\r\n" + "\t" + "<table border=\"1\">" + "\r\n" + "\t" + "<tr>" + "\r\n" + "\t" + "<th>Product" + "\r\n" + "\t" + "<th>Company" + "\r\n" + "\t" + "<th>Licenses" + "\r\n" + "\t" + "<th>Computer" + "\r\n" + "\t" + "<th>Machine ID" + "\r\n" + "\t" + "<th>Date" + "\r\n" + "\t" + "<th>Order ID" + "\r\n" + "\t" + "<th>In Use" + "\r\n" + "\t" + "</tr>" + "\r\n" + "\t");
			foreach (Licensing.OrderInfo orderIterator_loopVariable in ordersList) {
				orderIterator = orderIterator_loopVariable;
				// Orders not in use are drawn gray. Counts above 9999 print as FB_UNLIMITED_CAP.
				// The In Use cell prints the fInUse boolean as it stands.
				Response.Write("\r\n" + "\t\t" + "<tr " + string.Concat(orderIterator.fInUse ? "" : "style=\"" + "color:gray" + "\"") + ">" + "\r\n" + "\t\t" + "<td>" + orderIterator.GetLicenseTypeName() + "\r\n" + "\t\t" + "<td>" + orderIterator.GetCompany() + "\r\n" + "\t\t" + "<td>" + (Conversion.CLng(orderIterator.GetNumLicenses()) > 9999 ? FB_UNLIMITED_CAP : orderIterator.GetNumLicenses()) + "\r\n" + "\t\t" + "<td>" + orderIterator.GetComputer() + "\r\n" + "\t\t" + "<td>" + orderIterator.GetSid() + "\r\n" + "\t\t" + "<td>" + orderIterator.GetDate() + "\r\n" + "\t\t" + "<td>" + orderIterator.GetOrderId() + "\r\n" + "\t\t" + "<td>" + orderIterator.fInUse + "\r\n" + "\t\t" + "</tr>" + "\r\n" + "\t\t");
			}
			Response.Write("<tr><td colspan=\"8\">");
			// FB_LICENSE_FAILED is written in red when users exceed licenses, for example 12 users
			// against 10 licenses. Otherwise FB_LICENSE_PASSED is written, with FB_UNLIMITED in
			// place of the count when an unlimited order was found.
			if (fDrataRaValid) {
				if (nCountUser > nCountDrataRa) {
					Response.Write("<span style=\"color:red\">" + Swap3(FB_LICENSE_FAILED,
														  Conversion.CStr(nCountDrataRa), Conversion.CStr(nCountUser),
														  Apps().DrataRa.BrandName) + "</span>");
				}
				else {
					Response.Write(Swap3(FB_LICENSE_PASSED,
										 fInvalidDrataRa ? FB_UNLIMITED : Conversion.CStr(nCountDrataRa), Conversion.CStr(nCountUser),
										 Apps().DrataRa.BrandName));
				}
			}
			// The <br/> separates the two status lines only when the DrataRa line was written
			// above it.
			if (fKilnValid && Apps().Kiln.PluginExists) {
				if (fDrataRaValid) {
					Response.Write("<br/>"); }
				if (nCountUser > nCountKiln) {
					Response.Write("<span style=\"color:red\">" + Swap3(FB_LICENSE_FAILED,
													  Conversion.CStr(nCountKiln), Conversion.CStr(nCountUser),
													  Apps().Kiln.BrandName) + "</span>");
				}
				else {
					Response.Write(Swap3(FB_LICENSE_PASSED,
										 fInvalidKiln ? FB_UNLIMITED : Conversion.CStr(nCountKiln), Conversion.CStr(nCountUser),
										 Apps().Kiln.BrandName));
				}
			}
			Response.Write("</td></tr>");
			Response.Write("</table>");

			// The machine ID, MAC and computer name follow the table, plus the drive when running
			// on Windows. These are the same values EditLicense posts as hidden fields.
			Response.Write("</textarea>" + "\r\n" + "\r\n" + "\t" + "<div class=\"editInstructions\">" + "\r\n" + "\t" + "\t");
			Response.Write(Swap1(FB_MACHINE_ID, Conversion.CStr(License.GetSid())));
			Response.Write("<br />" + "\r\n");
			if (Information.IsRunningWindows()) {
				Response.Write("Drive: " + License.GetDrive() + "<br />");
			}
			Response.Write("\r\n" + "\t" + "\t");
			Response.Write("MAC: " + License.GetMacAddress());
			Response.Write("<br />" + "\r\n" + "\t" + "\t");
			Response.Write(FB_COMPUTER_NAME + License.GetComputerName());
			Response.Write("<br /><br />" + "\r\n" + "\t" + "</div>" + "\r\n" + "\t");
		}

		/// <summary>
		/// Empties the Licenses table, then calls ForceLicenseRefresh, as the other
		/// license-changing paths do, so later license lookups see no rows.
		/// </summary>
		internal void DeleteAllLicenses() {
			CCmd cmdDelete = null;
			cmdDelete = GetCmd("DELETE FROM Licenses" , "");
			cmdDelete.ExecuteNonQuery();
			Licensing.License.ForceLicenseRefresh();
		}
		
		/// <summary>
		/// Inserts one Licenses row per submitted sLicense[] entry. Each entry is paired by index
		/// with sSignature[] and with the optional second and third key/signature arrays. A failing
		/// row never stops the loop: its error is recorded in applicationError, reported as a
		/// notification, then cleared before the next row.
		/// </summary>
		internal void InstallLicense() {
			Wasabi.Runtime.Error applicationError = new Wasabi.Runtime.Error();
			int iter = 0;
			string sPrimaryKey = null;
			string sPrimarySignature = null;
			string sSecondaryKey = null;
			string sSecondarySignature = null;
			string sTertiaryKey = null;
			string sTertiarySignature = null;
			string[] rgsPrimaryKeys = null;
			string[] rgsPrimarySignatures= null;
			string[] rgsSecondaryKeys = null;
			string[] rgsSecondarySignatures= null;
			string[] rgsTertiaryKeys = null;
			string[] rgsTertiarySignatures = null;
			int iterFirstLicense = 0;
			int iterLastLicense = 0;
			int iterStepLicense = 0;
			RegExp reHex = null;
			CCmd licCmd = null;
			CNotification oNotify = null;

			// Before initial configuration is done, anyone may install a license. Afterwards,
			// non-admins return here with nothing inserted.
			if (g_config.fInitialConfigDone && !IsAdmin()) {
				return;
			}

			rgsPrimaryKeys = Request.Form.GetValues("sLicense[]");
			rgsPrimarySignatures = Request.Form.GetValues("sSignature[]");
			rgsSecondaryKeys = Request.Form.GetValues("sLicense2[]");
			rgsSecondarySignatures = Request.Form.GetValues("sSignature2[]");
			rgsTertiaryKeys = Request.Form.GetValues("sLicense3[]");
			rgsTertiarySignatures = Request.Form.GetValues("sSignature3[]");

			iterFirstLicense = 0;
			// The loop bound comes only from the primary keys. sSignature[] is indexed by the same
			// iter, so it must hold at least as many entries.
			iterLastLicense = Information.UBound(rgsPrimaryKeys);
			iterStepLicense = 1;
			for (iter = iterFirstLicense; iter <= iterLastLicense; iter += iterStepLicense) {
				sPrimaryKey = rgsPrimaryKeys[iter];
				sPrimarySignature = rgsPrimarySignatures[iter];

				// A second or third pair is used only where its key array reaches index iter.
				// Otherwise the primary pair is reused. Example: three sLicense[] and one
				// sLicense2[] give rows 2 and 3 the primary key in sLicense2. Only the key array's
				// bound is checked, so the matching signature array must be at least as long.
				if (rgsSecondaryKeys != null && Information.UBound(rgsSecondaryKeys) >= iter) {
					sSecondaryKey = rgsSecondaryKeys[iter];
					sSecondarySignature = rgsSecondarySignatures[iter];
				}
				else {
					sSecondaryKey = sPrimaryKey;
					sSecondarySignature = sPrimarySignature;
				}

				if (rgsTertiaryKeys != null && Information.UBound(rgsTertiaryKeys) >= iter) {
					sTertiaryKey = rgsTertiaryKeys[iter];
					sTertiarySignature = rgsTertiarySignatures[iter];
				}
				else {
					sTertiaryKey = sPrimaryKey;
					sTertiarySignature = sPrimarySignature;
				}

				// All three signatures must be 0x followed by digits or A-F. Otherwise the row is
				// skipped without any message. This matters because the signatures go into the
				// INSERT unquoted, as literals.
				reHex = new RegExp(null);
				reHex.Pattern = "^0x[0-9A-F]+$";
				if (reHex.Test(sPrimarySignature) &&
					reHex.Test(sSecondarySignature) &&
					reHex.Test(sTertiarySignature)) {

					// We need to insert the license passwords into the
					// database.  SQLite treats hexadecimal number literals as text and not
					// as numbers, so we need to convert them to BLOBs
					//
					// X'41414141' will be converted to 41414141 (a    BLOB)
					// 0x41414141  will be converted to 0x41414141 (a String)
					if (g_fSqlite) {
						// Right with Len-2 drops the leading "0x", turning 0x41414141 into
						// X'41414141' so SQLite stores a BLOB rather than text.
						sPrimarySignature = "X'" + Strings.Right(sPrimarySignature, Strings.Len(sPrimarySignature) - 2) + "'";
						sSecondarySignature = "X'" + Strings.Right(sSecondarySignature, Strings.Len(sSecondarySignature) - 2) + "'";
						sTertiarySignature = "X'" + Strings.Right(sTertiarySignature, Strings.Len(sTertiarySignature) - 2) + "'";
					}

					applicationError.Resume = true;

					try {
						// Keys pass through DoubleQuote and are wrapped in single quotes as text.
						// The signatures are spliced in unquoted. If building the command throws,
						// the error is only recorded.
						licCmd = GetCmd(" INSERT into Licenses " +
										" (sLicense, sSignature, sLicense2, sSignature2, sLicense3, sSignature3) " +
										" values('" + DoubleQuote(sPrimaryKey) + "', " + sPrimarySignature + "," +
										"'" + DoubleQuote(sSecondaryKey) + "', " + sSecondarySignature + "," +
										"'" + DoubleQuote(sTertiaryKey) + "', " + sTertiarySignature + ")", ""
										);
					}
					catch (System.Exception eX) {
						applicationError.LoadFromException(eX);
					}

					try {
						// A failing insert, such as a duplicate row, lands here. Its recorded
						// error triggers the notification below.
						licCmd.ExecuteNonQuery();
					}
					catch (System.Exception eX) {
						// perhaps that was a dupe?
						applicationError.LoadFromException(eX);
					}

					try {
						// If installing the license failed, notify the user that the license is invalid
						if (applicationError.Number != 0) {
							try {
								// Each notification step has its own try, so a failure in one
								// still lets the later steps run. EnsureSiteLanguage comes before
								// AddNotification and RestoreLanguage comes after it, keeping the
								// language switch paired. The long text ends with
								// applicationError.Description.
								oNotify = new CNotification();
							}
							catch (System.Exception eX) {
								// cannot instantiate?
								applicationError.LoadFromException(eX);
							}

							try {
								oNotify.EnsureSiteLanguage();
							}
							catch (System.Exception eX) {
								// who knows?
								applicationError.LoadFromException(eX);
							}

							try {
								oNotify.AddNotification(
										FB_ERROR_LICENSE_SHORT,
										FB_ERROR_LICENSE_LONG + applicationError.Description,
										"http://www.vendor.example/DrataRa/KB/trouble/InstallLicenses.html"
									);
							}
							catch (System.Exception eX) {
								// could be a million reasons; swallow it, it's okay
								applicationError.LoadFromException(eX);
							}

							try {
								oNotify.RestoreLanguage();
							}
							catch (System.Exception eX) {
								// we did the best we could
								applicationError.LoadFromException(eX);
							}
						}
					}
					catch (System.Exception eX) {
						// Don't fail if there was a problem with the notification.
						applicationError.Resume = true;
						// Resume is set true just above, so this branch always records the
						// exception and the rethrow is never reached.
						if (applicationError.Resume) {
							applicationError.LoadFromException(eX);
						}
						else {
							throw;
						}
					}

					// error is ignored
					applicationError.Resume = false;
					// Clearing resets Number before the next row. Without it, one failed row would
					// trigger a notification for every later row too.
					applicationError.Clear();
				}
			}

			// load license info again
			Licensing.License.ForceLicenseRefresh();

			// Once the licenses are reloaded, the Kiln sync is invalidated whenever the plugin
			// exists.
			if (Apps().Kiln.PluginExists) {
				KilnUtil().InvalidateSync();
			}
		}

		/// <summary>
		/// Reloads licenses, then tells a non-admin either that an admin must install licenses
		/// (when TooManyUsers) or that licenses are fine. Both dialogs sit in the sidebar above the
		/// version line.
		/// </summary>
		internal void LicensesForNonAdmins() {
			Licensing.License.ForceLicenseRefresh();

			SideBarBegin(true);
			if (TooManyUsers()) {
				DlgBegin(FB_LICENSE_ADD);
				Response.Write(InsertURL(Strings.FormatString(FB_LICENSE_ADMIN_MUST_INSTALL, AppPlans().CurrentBrandName), "default.asp?pg=pgLogon"));
				DlgEnd();
			}
			else {
				DlgBegin(FB_LICENSES_OK_HEADING);
				Response.Write(InsertURL(Strings.FormatString(FB_LICENSES_OK, AppPlans().CurrentBrandName), "default.asp"));
				DlgEnd();
			}
			VersionAndCopyright();
			SideBarEnd();
		}

		/// <summary>
		/// After initial configuration, non-admins get the read-only LicensesForNonAdmins page
		/// instead.
		/// </summary>
		internal void EditLicense() {
			if (g_config.fInitialConfigDone && !IsAdmin()) {
				LicensesForNonAdmins();
				return;
			}

			// If a user goes to this screen, check for a new license, which may have been installed
			// via the command line.
			Licensing.License.ForceLicenseRefresh();

			SideBarBegin(true);

			// The current-license table is shown only when some product actually has a license.
			// The Kiln count is consulted only if the plugin exists.
			if ((Licensing.License.GetDrataRaLicenseCount(this.dbGlobal) > 0) ||
				(Apps().Kiln.PluginExists && Licensing.License.GetKilnLicenseCount(this.dbGlobal) > 0)) {
				ShowLicense();
			}

			// WHEN THIS PAGE IS CHANGED, CHANGE OFFLINELICENSE() AS WELL
			Response.Write("\r\n" + "\t" + "<form name=\"formWithLicense\" action=\"" + "https://shop.vendor.example/DrataRa/license/getFBLicense60.asp" + "\" method=\"post\">" + "\r\n" + "\t" + "<input type=\"hidden\" name=\"pgBack\" value=\"pgEditLicense\" />" + "\r\n" + "\t" + "<input type=\"hidden\" name=\"sLicenseVersion\" value=\"2\" />" + "\r\n" + "\t");
			DlgBegin(FB_LICENSE_ADD);
			Response.Write("\r\n" + "\t" + "<p>" + FB_INSTALL_LICENSES + "</p>" + "\r\n" + "\t" + "\t");
			// errLicense is not a local. A value set before this call still shows when the request
			// carries none, and a non-empty request value replaces it after UnicodeClean.
			if (Strings.Len(Request["errLicense"]) > 0) {
				errLicense = UnicodeClean(Request["errLicense"]);
			}
			if (Strings.Len(errLicense) > 0) {
				Response.Write("\r\n" + "\t" + "\t" + "\t" + "\t" + "<h3 style=\"color:red\">" + InsertURL(errLicense, "https://shop.vendor.example/DrataRa/orderHelp.asp") + "</h3>" + "\r\n" + "\t" + "\t" + "\t" + "\t");
			}
			Response.Write("\r\n" + "\t" + "\t" + "\r\n" + "\t" + "\t");
			DlgItemBegin(FB_ENTER_EMAIL);
			Response.Write("\r\n" + "\t" + "\t" + "\t" + "<input type=\"text\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   size=\"40\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   maxlength=\"255\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   name=\"sEmail\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   value=\"");
			Response.Write(UnicodeClean(Request["sEmail"]));
			Response.Write("\"" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   class=\"dlg dlgText\"" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   style=\"width:300px\" />" + "\r\n" + "\t" + "\t");
			DlgItemEnd();
			Response.Write("\r\n" + "\t" + "\r\n" + "\t" + "\t");
			DlgItemBegin(FB_ENTER_ORDER_ID);
			Response.Write("\r\n" + "\t" + "\t" + "\t" + "<input type=\"text\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   size=\"40\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   maxlength=\"255\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   name=\"sOrderID\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   value=\"");
			Response.Write(UnicodeClean(Request["sOrderID"]));
			Response.Write("\"" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   class=\"dlg dlgText\"" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   style=\"width:300px\" />" + "\r\n" + "\t" + "\t");
			DlgItemEnd();
			// The hidden sSID, sDrive, sMAC and sComputer fields carry the same machine values
			// that ShowLicense displays.
			Response.Write("\r\n" + "\t" + "\t" + "\r\n" + "\t" + "\t" + "<input type=\"hidden\" name=\"sSID\" value=\"");
			Response.Write(License.GetSid());
			Response.Write("\" />" + "\r\n" + "\t" + "\t" + "<input type=\"hidden\" name=\"sDrive\" value=\"");
			Response.Write(License.GetDrive());
			Response.Write("\" />" + "\r\n" + "\t" + "\t" + "<input type=\"hidden\" name=\"sMAC\" value=\"");
			Response.Write(License.GetMacAddress());
			Response.Write("\" />" + "\r\n" + "\t" + "\t" + "<input type=\"hidden\" name=\"sComputer\" value=\"");
			Response.Write(License.GetComputerName());
			// The server writes its own URL prefix plus /default.asp. The script at the end of the
			// page overwrites this value from the browser's location.
			Response.Write("\" />" + "\r\n" + "\t " + "\t" + "<input type=\"hidden\" name=\"sURL\" value=\"");
			Response.Write(GetURLPrefixRequest());
			Response.Write("/default.asp\"/>" + "\r\n" + "\t" + "\t" + "\r\n" + "\t" + "\t");
			DlgItemBegin("&nbsp;");
			Response.Write("\r\n" + "\t" + "\t" + "<div class=\"bugTip\" style=\"margin-left:0px; width:300px; padding: 2px 5px;\">" + "\r\n" + "\t" + "\t" + "\t");
			Response.Write(InsertURL(FB_LOST_ORDER_ID, "https://shop.vendor.example/DrataRa/order/"));
			Response.Write("<br /><br />" + "\r\n" + "\t" + "\t" + "\t");
			// BuyMoreLicensesUrl picks the shop link that matches the current plan.
			Response.Write(InsertURL(FB_PURCHASE_MORE_LICENSES, BuyMoreLicensesUrl()));
			Response.Write("<br /><br />" + "\r\n" + "\t" + "\t" + "\t");
			Response.Write(InsertURL(FB_NOT_ON_INTERNET, "default.asp?pg=pgOfflineLicense"));
			Response.Write("\r\n" + "\t" + "\t" + "</div>" + "\r\n" + "\t" + "\t");
			DlgItemEnd();
			Response.Write("\r\n" + "\r\n" + "\t" + "\t");
			DlgOK();
			Response.Write("\r\n" + "\t" + "\r\n" + "\t" + "");
			DlgEnd();
			Response.Write("\r\n" + "\r\n" + "\t" + "");
			VersionAndCopyright();
			SideBarEnd();
			Response.Write("\r\n" + "\t" + "<script language=\"JavaScript\" type=\"text/javascript\">" + "\r\n" + "\t" + "<!--" + "\r\n" + "\t" + "\t" + "");
			Response.Write("\r\n" + "\t" + "\t");
			// licensePostURL appends default.asp only when the base ends in "/". A base ending in
			// /app/ becomes /app/default.asp, while any other base is used unchanged.
			Response.Write("" + "\r\n" + "\t" + "\t" + "function licensePostURL()" + "\r\n" + "\t" + "\t" + "{" + "\r\n" + "\t" + "\t" + "\t" + "var sURL = locationURLBase();" + "\r\n" + "\t" + "\t" + "\t" + "return \"/\" == sURL.charAt(sURL.length - 1) ? sURL + \"default.asp\" : sURL;" + "\r\n" + "\t" + "\t" + "}" + "\r\n" + "\r\n" + "\t" + "\t" + "$(\"[name=sURL]\").val(licensePostURL());" + "\r\n" + "\r\n" + "\t" + "\t" + "");
			// oFocusStart names the email box as the field to focus first.
			Response.Write("\r\n" + "\t" + "\t" + "var oFocusStart = document.formWithLicense.sEmail;" + "\r\n" + "\t" + "//-->" + "\r\n" + "\t" + "</script>" + "\r\n");
		}

		/// <summary>
		/// The Kiln shop is chosen when the Kiln plan is current; every other plan gets the DrataRa
		/// shop.
		/// </summary>
		internal string BuyMoreLicensesUrl() {
			string sUrl = null;

			if (AppPlans().Kiln.IsCurrentPlan()) {
				sUrl = "https://shop.vendor.example/Kiln/";
			}
			else {
				sUrl = "https://shop.vendor.example/DrataRa/";
			}
			return sUrl;
		}

		/// <summary>
		/// Builds the offline form, which posts back to default.asp with pre set to
		/// preInstallLicense. Its single sLicense[] and sSignature[] inputs use the names
		/// InstallLicense reads. No second or third arrays are sent, so the primary pair fills all
		/// three columns.
		/// </summary>
		internal void OfflineLicense() {
			Response.Write("" + "\r\n" + "" + "\r\n" + "\t" + "<form action=\"default.asp\" method=\"post\">" + "\r\n" + "\t" + "<input type=\"hidden\" name=\"pgBack\" value=\"pgEditLicense\" />" + "\r\n" + "\t" + "<input type=\"hidden\" name=\"pg\" value=\"pgEditLicense\" />" + "\r\n" + "\t" + "<input type=\"hidden\" name=\"pre\" value=\"preInstallLicense\" />" + "\r\n" + "\t" + "");
			// The mail link carries the computer name and SID in its message, with %0d separating
			// the two lines.
			Response.Write(InsertURL(FB_LICENSE_OFFLINE_INSTRUCTIONS,
			                         "https://shop.vendor.example/mail/?Product=DrataRa%20for%20Windows&" +
			                         "Subject=DrataRa%20License%20Request&" +
			                         "Message=Computer:" + Conversion.CStr(License.GetComputerName()) +
			                         "%0dSID:" + Conversion.CStr(License.GetSid())));
			Response.Write("\r\n" + "\t" + "");
			DlgBegin(FB_LICENSE_OFFLINE);
			Response.Write("\r\n" + "\t" + "\t");
			DlgItemBegin(FB_LICENSE_ENTER_SID);
			Response.Write("\r\n" + "\t" + "\t" + "\t" + "<input type=\"text\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   size=\"40\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   maxlength=\"255\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   name=\"sSID\"" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   value=\"");
			Response.Write(License.GetSid());
			Response.Write("\"" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   class=\"dlg\"" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   style=\"width:500px\" />" + "\r\n" + "\t" + "\t");
			DlgItemEnd();
			Response.Write("\r\n" + "\t" + "\t");
			DlgItemBegin(FB_LICENSE_ENTER_COMPUTER);
			Response.Write("\r\n" + "\t" + "\t" + "\t" + "<input type=\"text\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   size=\"40\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   maxlength=\"255\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   name=\"sComputer\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   value=\"");
			Response.Write(License.GetComputerName());
			Response.Write("\"" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   class=\"dlg\"" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   style=\"width:500px\" />" + "\r\n" + "\t" + "\t");
			DlgItemEnd();
			Response.Write("\r\n" + "\t" + "\t");
			DlgItemBegin(FB_LICENSE_ENTER_LICENSE);
			Response.Write("\r\n" + "\t" + "\t" + "\t" + "<input type=\"text\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   size=\"40\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   maxlength=\"255\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   name=\"sLicense[]\" " + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   value=\"\"" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   class=\"dlg\"" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "   style=\"width:500px\" />" + "\r\n" + "\t" + "\t");
			DlgItemEnd();
			Response.Write("\r\n" + "\t" + "\t");
			DlgItemBegin(FB_LICENSE_ENTER_SIGNATURE);
			Response.Write("\r\n" + "\t" + "\t" + "\t" + "<input type=\"text\" name=\"sSignature[]\" style=\"width:500px\" />" + "\r\n" + "\t" + "\t");
			DlgItemEnd();
			Response.Write("" + "\r\n" + "" + "\r\n" + "\t" + "");
			DlgOKCancel();
			Response.Write("\r\n" + "\t" + "\r\n" + "\t" + "");
			DlgEnd();
			Response.Write("" + "\r\n" + "" + "\r\n" + "\t" + "</form>" + "\r\n" + "" + "\r\n" + "\t" + "");
		}

		internal void editLicense_was() {
		}

		#region Notifications

		/// <summary>
		/// Lists stored notifications. The tip comes from FB_NOTIFICATIONS_TIP_BUNDLE under the
		/// bundle plan, and otherwise from FB_NOTIFICATIONS_TIP filled with the current brand.
		/// </summary>
		internal void ShowNotifications() {
			string sTip = null;
			CNotificationList cnl = null;
			RecordSet rs = null;
			CNotification cn = null;

			sTip = AppPlans().Bundle.IsCurrentPlan() ? FB_NOTIFICATIONS_TIP_BUNDLE : Swap1(FB_NOTIFICATIONS_TIP, AppPlans().CurrentBrandName);
			
			Response.Write("<p class=\"headline\">" + FB_NOTIFICATIONS + "</p>");
			DlgInstructions(sTip);

			cnl = new CNotificationList();
			rs = cnl.GetList();

			// An empty list prints FB_NO_NOTIFICATIONS once, and the loop below then writes
			// nothing.
			if (rs.EOF) {
				Response.Write("<p>" + "\r\n" + "\t" + "\t" + FB_NO_NOTIFICATIONS + "\r\n" + "\t" + "\t" + "</p>" + "\r\n" + "\t" + "\t");
			}

			// One CNotification is reused, with Load called per row. Rows whose Load fails are
			// skipped, but the cursor still advances.
			cn = new CNotification();
			while (!rs.EOF) {
				if (cn.Load((int)rs["ixNotification"].Value)) {
					// The hide link goes to preDeleteNotification with this notification's
					// ixNotification, then back to pgNotifications.
					Response.Write("" + "\r\n" + "\t" + "\t\t" + "<p>" + "\r\n" + "\t" + "\t\t" + "<b>" + UnicodeClean(cn.sShortDesc) + "</b> - " + "\r\n" + "\t" + "\t\t" + "<a href=\"default.asp?pre=preDeleteNotification&amp;pg=pgNotifications&amp;ixNotification=" + cn.ixNotification + "\">" + FB_HIDE_NOTIFICATION + "</a><br />" + "\r\n" + "\t" + "\t\t" + "<dd>" + "\r\n" + "\t" + "\t\t" + "");

					// With no URL, sLongDescHtml is written as-is. With a URL, the cleaned
					// sLongDesc goes through InsertURL, linked to sURL with the ixNotification
					// parameter added.
					if (Strings.Len(cn.sURL) == 0) {
						Response.Write(cn.sLongDescHtml);
					} else {
						Response.Write((InsertURL(UnicodeClean(cn.sLongDesc), Url.AddParams(cn.sURL, "ixNotification=" + rs["ixNotification"].Value))));
					}
					Response.Write("\r\n" + "\t" + "\t\t" + "</dd>" + "\r\n" + "\t" + "\t\t" + "</p>" + "\r\n" + "\t" + "\t\t" + "");
				}
				rs.MoveNext();
			}

			// The record set is closed only after the loop has read every row.
			CloseRS(ref rs);
		}

		internal void editNotifications_was() {
		}

		#endregion

		#region Priorities

		/// <summary>
		/// Renames priorities from fields numbered 1..ixPriorityCount, matching ListPriorities'
		/// nZebra numbering, then moves the default. It returns false if any Modify fails, but
		/// keeps renaming the rest. sError is left to whatever Modify wrote.
		/// </summary>
		internal bool ChangePriorities(ref string sError) {
			int i = 0;
			int ixPriority = 0;
			string sPriority = null;
			int ixPriorityCount = 0;
			int ixFirstPriority = 0;
			int ixLastPriority = 0;
			int ixStepPriority = 0;
			CPriority oPriority = null;
			CCmd cmdDefault = null;
			bool fSuccess = false;

			fSuccess = true;

			// fix the names of the priorities
			ixFirstPriority = 1;
			// A count of zero, for example with the field missing, leaves the rename loop empty
			// while the default update below can still run.
			ixPriorityCount = IntRequest("ixPriorityCount");
			ixLastPriority = ixPriorityCount;
			ixStepPriority = 1;
			for (i = ixFirstPriority; i <= ixLastPriority; i += ixStepPriority) {
				ixPriority = IntRequest("ixPriority" + i);
				if (Information.IsNumeric(ixPriority)) {
					sPriority = Request["sPriority" + i];
					oPriority = new CPriority(null, null);
					// A priority whose Load fails is skipped without touching fSuccess.
					if (oPriority.Load(ixPriority)) {
						if (!(oPriority.Modify(sPriority, ref sError))) {
							fSuccess = false;
						}
					}
				}
			}

			// fix the default priority item
			if (Strings.Len(Request["ixDefault"]) > 0) {
				// clear out the default
				cmdDefault = GetCmd("UPDATE Priority SET fDefault = 0", "");
				// Every default is cleared before the new one is set, so at most one row keeps
				// fDefault = 1. If ixDefault matches no row, none does.
				cmdDefault.ExecuteNonQuery();
				// set the new default
				cmdDefault = GetCmd("UPDATE Priority SET fDefault = 1 WHERE ixPriority = ?", "I");
				cmdDefault.SetParam(1, IntRequest("ixDefault"));
				cmdDefault.ExecuteNonQuery();
				// fix the existing mailboxes
				cmdDefault =
					GetCmd("UPDATE Mailbox SET ixPriority = ? WHERE fAutosort = 1", "I");
				// Every mailbox with fAutosort = 1 is switched to the new default priority.
				cmdDefault.SetParam(1, IntRequest("ixDefault"));
				cmdDefault.ExecuteNonQuery();
			}
			
			return fSuccess;
		}

		/// <summary>
		/// Renders the editable priority table posted to ChangePriorities. ixPriorityCount comes
		/// from cpl.Count() and must equal the number of rows written, or ChangePriorities misses
		/// rows or reads missing fields.
		/// </summary>
		internal void ListPriorities() {
			CPriorityList cpl = null;
			RecordSet rs = null;
			int nZebra = 0;

			cpl = new CPriorityList();
			rs = cpl.ListNow();

			// An error in errMain, set before this page is drawn, is shown in a BugTip above the
			// table.
			if (Strings.Len(errMain) > 0) {
				BugTip(FB_PRIORITY_PROBLEM, errMain, true);
			}

			Response.Write("" + "\r\n" + "\t" + "<p class=\"headline\">" + FB_PRIORITIES + "</p>");
			Response.Write("" + "\r\n" + "\t" + "<p>" + FB_PRIORITY_INTRO + "</p>");
			Response.Write("" + "\r\n" + "\t" + "<form action=\"default.asp\" method=\"post\" id=\"formPriority\">" + "\r\n" + "\t" + "");
			// ProtectedFormPre receives preChangePriorities as the form's handler.
			Response.Write(ProtectedFormPre("preChangePriorities"));
			Response.Write("\r\n" + "\t" + "<input type=\"hidden\" name=\"pgBack\" value=\"");
			Response.Write(UnicodeClean(Request["pgBack"]));
			Response.Write("\" />" + "\r\n" + "\t" + "<input type=\"hidden\" name=\"ixPriorityCount\" value=\"");
			Response.Write(cpl.Count());
			Response.Write("\" />" + "" + "\r\n" + "" + "\t" + "");
			Response.Write("<table class=\"biglist\" cellspacing=\"0\">" + "\r\n" + "\t" + "\t");
			Response.Write("<thead>" + "\r\n" + "\t" + "\t" + "\t" + "<tr>" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "<th>" + FB_PRIORITY_NUMBER + "</th>" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "<th>" + FB_PRIORITY_LABEL + "</th>" + "\r\n" + "\t" + "\t" + "\t" + "\t" + "<th>" + FB_DEFAULT + "</th>" + "\r\n" + "\t" + "\t" + "\t" + "</tr>" + "\r\n" + "\t" + "\t");
			Response.Write("</thead>" + "\r\n" + "\t" + "\t");
			Response.Write("<tbody>" + "\r\n" + "\r\n" + "\t" + "\t\t" + "");

			nZebra = 1;
			while (!rs.EOF) {
				Response.Write("" + "\r\n" + "\t" + "\t\t\t" + "<tr ");
				Response.Write(ZebraClass());
				Response.Write(">" + "\r\n" + "\t" + "\t\t\t\t" + "<td align=\"center\">" + "\r\n" + "\t" + "\t\t\t\t\t" + "");
				Response.Write(rs["ixPriority"].Value);
				// The numbered hidden ixPriorityN field pairs with sPriorityN, so ChangePriorities
				// knows which priority each label belongs to.
				Response.Write("" + "\r\n" + "\t" + "\t\t\t\t" + "</td>" + "\r\n" + "\t" + "\t\t\t\t" + "\r\n" + "\t" + "\t\t\t\t" + "<td align=\"left\">" + "\r\n" + "\t" + "\t\t\t\t\t" + "<input type=\"hidden\" name=\"ixPriority");
				Response.Write(nZebra);
				Response.Write("\" value=\"");
				Response.Write(rs["ixPriority"].Value);
				Response.Write("\" />" + "\r\n" + "\t" + "\t\t\t\t\t" + "<input type=\"text\"" + "\r\n" + "\t" + "\t\t\t\t\t\t\t" + "name=\"sPriority");
				Response.Write(nZebra);
				Response.Write("\"" + "\r\n" + "\t" + "\t\t\t\t\t\t\t" + "value=\"");
				Response.Write(UnicodeClean((string)rs["sPriority"].Value));
				Response.Write("\"" + "\r\n" + "\t" + "\t\t\t\t\t\t\t" + "style=\"width:300px;\"" + "\r\n" + "\t" + "\t\t\t\t\t\t\t" + "maxlength=\"255\"" + "\r\n" + "\t" + "\t\t\t\t\t\t\t" + "class=\"dlg dlgText\"" + "\r\n" + "\t" + "\t\t\t\t\t\t\t" + "/>" + "\r\n" + "\t" + "\t\t\t\t\t\t\t" + "\r\n" + "\t" + "\t\t\t\t" + "</td>" + "\r\n" + "\t" + "\t\t\t\t" + "<td align=\"center\">" + "\r\n" + "\t" + "\t\t\t\t\t" + "<input type=\"radio\" name=\"ixDefault\" value=\"");
				Response.Write(rs["ixPriority"].Value);
				Response.Write("\" ");
				// The radio button is checked for the row whose fDefault equals 1.
				Response.Write(CheckedIfTrue(Conversion.CLng(rs["fDefault"].Value) == 1));
				Response.Write(" >" + "\r\n" + "\t" + "\t\t\t\t" + "</td>" + "\r\n" + "\r\n" + "\t" + "\t\t\t" + "</tr>" + "\r\n" + "\r\n" + "\t" + "\t\t\t" + "");
				// nZebra counts rows from 1 for field names. It is separate from ZebraClass, which
				// only supplies the row styling.
				nZebra++;
				rs.MoveNext();
				Response.Write("" + "\r\n" + "\t" + "\t\t" + "");
			}

			Response.Write("" + "\r\n" + "\t" + "\t\t" + "");
			CloseRS(ref rs);
			Response.Write("" + "\r\n" + "\t" + "\t\t" + "" + "\r\n" + "\t" + "\t\t" + "");
			// The OK/Cancel buttons are written inside the tbody, before the table and form close.
			DlgOKCancel();
			Response.Write("\r\n" + "\r\n" + "\t" + "\t" + "</tbody>" + "\r\n" + "\t" + "</table>" + "\r\n" + "\r\n" + "\t" + "</form>" + "\r\n" + "\r\n" + "");
		}

		internal void editPriority_was() {
		}
		#endregion
	}
}

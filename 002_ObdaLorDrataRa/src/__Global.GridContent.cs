/*
 * Formats the cells of a case-list grid: each GridContent method turns one column value into HTML
 * when fMarkup is true or into plain text when it is false. In markup an empty value becomes
 * "&nbsp;" so the cell still renders, and in text it becomes "". The estimate and remaining-time
 * columns read a row dictionary and an optional outline node; with a node they show hours summed
 * over child cases, and GridContentEstimateDisplay adds a titled span when the children add hours.
 * A few fields keep state across calls: a per-milestone text cache, a reused link-attribute
 * dictionary and a new-row counter. The void methods at the end write grid rows and a category
 * popup straight to Response, sized by MAX_GRID_COLS.
 */
#pragma warning disable 109
using Strings = Wasabi.Runtime.Strings;
using Information = Wasabi.Runtime.Information;
using Conversion = Wasabi.Runtime.Conversion;
using Wasabi.Runtime;
using Wasabi.Runtime.Functional;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : GlobalBase
	{

		/// <summary>
		/// Cache of cleaned milestone text, keyed by ixFixFor as a string. RawGridContentFixFor
		/// creates it on first use, and nothing here clears it, so each milestone's text is
		/// computed once per instance.
		/// </summary>
		WasabiDictionary<string> __GridContentFixFor_dictSCleaned;
		bool __GridContentFixFor_dictSCleaned_inited = false;
		/// <summary>
		/// Anchor attributes shared by every DottedEstimateLink call. class and onclick are set
		/// once; href is overwritten on each call, so the dictionary always holds the last case
		/// rendered.
		/// </summary>
		WasabiDictionary<string> __DottedEstimateLink_dictAttr;
		bool __DottedEstimateLink_dictAttr_inited = false;
		/// <summary>
		/// Number of rows written so far by NewCaseRow. It becomes each row's id suffix and is
		/// incremented after the row is written, so the first row is idNewCase_0.
		/// </summary>
		int __NewCaseRow_cRows = 0;
		bool __NewCaseRow_cRows_inited = false;
		/// <summary>
		/// Display strings for the grid. They are read here but never assigned in these methods.
		/// </summary>
		public string FB_ADD_CASE;
		public string FB_CANNOT_ADD_CASE;
		public string FB_CLOSED;
		public string FB_HOURS_THIS_CASE_AND_SUBCASES;
		public string FB_NO;
		public string FB_YES;
		/// <summary>
		/// Column count used as the colspan of the full-width rows written below. Set it before any
		/// of those rows is written.
		/// </summary>
		public int MAX_GRID_COLS;


		/// <summary>
		/// Any nonzero fOpen counts as open. A closed case shows FB_CLOSED upper-cased in both
		/// modes instead of a person. An open case shows the GetPersonURL result in markup and the
		/// bare name in text.
		/// </summary>
		[UseAlias]
		[CodeGenerator("memoizelastresult", "fOpen, ixPersonAssignedTo")]
		internal string RawGridContentAssignedTo(
			bool fMarkup,
			int fOpen,
			int ixPersonAssignedTo,
			string sPhoneAssignedTo,
			string sEmailAssignedTo,
			string sPersonAssignedTo)
		{
			string ret = default(string);

			if (fOpen == 0)
			{
				ret = Strings.UCase(FB_CLOSED);
			}
			else
			{
				if (fMarkup)
				{
					ret = GetPersonURL(
						ixPersonAssignedTo,
						sPhoneAssignedTo,
						sEmailAssignedTo,
						sPersonAssignedTo);
				}
				else
				{
					ret = sPersonAssignedTo;
				}
			}

			return ret;
		}


		/// <summary>
		/// Unlike the community and done-by columns, this one has no "no person" branch. Every
		/// index is passed to GetPersonURL in markup.
		/// </summary>
		[CodeGenerator("memoizelastresult", "ixPersonOpenedBy")]
		[UseAlias]
		internal string RawGridContentOpenedBy(
			bool fMarkup,
			int ixPersonOpenedBy,
			string sPhoneOpenedBy,
			string sEmailOpenedBy,
			string sPersonOpenedBy)
		{
			string ret = default(string);

			if (fMarkup)
			{
				ret = GetPersonURL(
					ixPersonOpenedBy, sPhoneOpenedBy, sEmailOpenedBy, sPersonOpenedBy);
			}
			else
			{
				ret = sPersonOpenedBy;
			}


			return ret;
		}


		[CodeGenerator("memoizelastresult", "ixPersonCommunityOpenedBy")]
		[UseAlias]
		internal string RawGridContentCommunityOpenedBy(
			bool fMarkup,
			int ixPersonCommunityOpenedBy,
			string sPhoneOpenedBy,
			string sEmailOpenedBy,
			string sPersonOpenedBy)
		{
			string ret = default(string);

			// An index below 1 means no person. Markup gets "&nbsp;" instead of an empty cell.
			if (ixPersonCommunityOpenedBy < 1)
			{
				if (fMarkup)
				{
					ret = "&nbsp;";
				}
				else
				{
					ret = "";
				}
			}
			else
			{
				if (fMarkup)
				{
					// The community index is passed with the opener's phone, email and name
					// arguments.
					ret = GetPersonURL(
						ixPersonCommunityOpenedBy,
						sPhoneOpenedBy,
						sEmailOpenedBy,
						sPersonOpenedBy);
				}
				else
				{
					ret = sPersonOpenedBy;
				}
			}

			return ret;
		}

		[CodeGenerator("memoizelastresult", "ixPersonDoneBy")]
		[UseAlias]
		internal string RawGridContentDoneBy(
			bool fMarkup,
			int ixPersonDoneBy,
			string sPhoneDoneBy,
			string sEmailDoneBy,
			string sPersonDoneBy)
		{
			string ret = default(string);

			// An index below 1 means no person. Markup gets "&nbsp;" instead of an empty cell.
			if (ixPersonDoneBy < 1)
			{
				if (fMarkup)
				{
					ret = "&nbsp;";
				}
				else
				{
					ret = "";
				}
			}
			else
			{
				if (fMarkup)
				{
					ret = GetPersonURL(
						ixPersonDoneBy, sPhoneDoneBy, sEmailDoneBy, sPersonDoneBy);
				}
				else
				{
					ret = sPersonDoneBy;
				}
			}

			return ret;
		}


		//
		// NOTE: specifically not tagged UseAlias. This means that ColumnSort
		// links will have classNameOfFunction as part of their names. We need
		// this to work correctly in showmultipletags.asp.
		//
		internal string GridContentTags(
			bool fMarkup,
			string sTags)
		{
			string ret = default(string);

			// SplitTags splits the tag list on ":", and the parts are joined with ", ". The result
			// is cleaned even in text mode, because fMarkup is not checked.
			ret = UnicodeClean(Strings.Join(SplitTags(sTags, ":", true), ", "));
			return ret;
		}


		internal string GridContentVersion(
			bool fMarkup,
			string sVersion)
		{
			string ret = default(string);

			// Non-empty values are cleaned only for markup. Empty values follow the usual "&nbsp;"
			// or "" rule. The computer and customer-email columns below follow the same pattern.
			if (Strings.Len(sVersion) > 0)
			{
				if (fMarkup)
				{
					ret = UnicodeClean(sVersion);
				}
				else
				{
					ret = sVersion;
				}
			}
			else
			{
				if (fMarkup)
				{
					ret = "&nbsp;";
				}
				else
				{
					ret = "";
				}
			}

			return ret;
		}


		internal string GridContentComputer(
			bool fMarkup,
			string sComputer)
		{
			string ret = default(string);

			if (Strings.Len(sComputer) > 0)
			{
				if (fMarkup)
				{
					ret = UnicodeClean(sComputer);
				}
				else
				{
					ret = sComputer;
				}
			}
			else
			{
				if (fMarkup)
				{
					ret = "&nbsp;";
				}
				else
				{
					ret = "";
				}
			}

			return ret;
		}


		internal string GridContentCustomerEmail(
			bool fMarkup,
			string sCustomerEmail)
		{
			string ret = default(string);

			if (Strings.Len(sCustomerEmail) > 0)
			{
				if (fMarkup)
				{
					ret = UnicodeClean(sCustomerEmail);
				}
				else
				{
					ret = sCustomerEmail;
				}
			}
			else
			{
				if (fMarkup)
				{
					ret = "&nbsp;";
				}
				else
				{
					ret = "";
				}
			}

			return ret;
		}


		internal string GridContentLastUpdated(
			bool fMarkup,
			System.DateTime dtLastUpdated)
		{
			string ret = default(string);

			// There is no invalid-date check, unlike the last-seen and due-date columns. Markup
			// shows only the date, and text shows date and time.
			if (fMarkup)
			{
				ret = CTZsDateFromUTC(dtLastUpdated);
			}
			else
			{
				ret = CTZsDateTimeFromUTC(dtLastUpdated);
			}


			return ret;
		}


		internal string GridContentLastSeen(
			bool fMarkup,
			System.DateTime dtLastView)
		{
			string ret = default(string);

			// vbInvalidDate marks a case the user has never viewed, so the cell is left blank.
			if (dtLastView == Information.vbInvalidDate)
			{
				if (fMarkup)
				{
					ret = "&nbsp;";
				}
				else
				{
					ret = "";
				}
			}
			else
			{
				if (fMarkup)
				{
					ret = CTZsDateFromUTC(dtLastView);
				}
				else
				{
					ret = CTZsDateTimeFromUTC(dtLastView);
				}
			}

			return ret;
		}


		[UseAlias]
		[CodeGenerator("memoizelastresult", "ixFixFor")]
		internal string RawGridContentFixFor(
			bool fMarkup,
			int ixFixFor,
			string sFixFor,
			System.DateTime dtFixFor)
		{
			// fMarkup is not used: the output is always cleaned. Later calls with an ixFixFor that
			// is already cached return the stored text, even if sFixFor or dtFixFor differ.
			string ret = default(string);

			if (!__GridContentFixFor_dictSCleaned_inited) { __GridContentFixFor_dictSCleaned = new WasabiDictionary<string>(); __GridContentFixFor_dictSCleaned_inited = true; }
			// A null lookup means this index has not been cached yet.
			if (__GridContentFixFor_dictSCleaned[Conversion.CStr(ixFixFor)] == null)
			{
				__GridContentFixFor_dictSCleaned[Conversion.CStr(ixFixFor)] = UnicodeClean(CTZFixForVersionFromUTC(sFixFor, dtFixFor));
			}

			ret = __GridContentFixFor_dictSCleaned[Conversion.CStr(ixFixFor)];

			return ret;
		}


		internal string GridContentDueDate(
			bool fMarkup,
			System.DateTime dtDue)
		{
			string ret = default(string);

			// An invalid date means no due date, which gives a blank cell.
			if (dtDue != Information.vbInvalidDate)
			{
				if (fMarkup)
				{
					ret = CTZsDateFromUTC(dtDue);
				}
				else
				{
					ret = CTZsDateTimeFromUTC(dtDue);
				}
			}
			else
			{
				if (fMarkup)
				{
					ret = "&nbsp;";
				}
				else
				{
					ret = "";
				}
			}

			return ret;
		}


		internal string GridContentCaseNumber(
			bool fMarkup,
			int ixBug,
			int ixBugEventLatest,
			int ixBugEventLastView)
		{
			string ret = default(string);

			// Example: ixBug 42 with latest event 7 gives href default.asp?42#7. The class comes
			// from GetBugLinkClass using the latest and last-viewed event indexes, and
			// CaseIdHoverJS adds a hover script. Text mode gives just "42".
			if (fMarkup)
			{
				ret =
					"<a href=" +
					Chr(34) +
					"default.asp?" +
					ixBug +
					"#" +
					ixBugEventLatest +
					Chr(34) +
					" class=" +
					Chr(34) +
					GetBugLinkClass(ixBugEventLatest, ixBugEventLastView) +
					Chr(34) +
					" " +
					CaseIdHoverJS(Conversion.CStr(ixBug)) +
					">" +
					ixBug +
					"</a>";
			}
			else
			{
				ret = Conversion.CStr(ixBug);
			}


			return ret;
		}


		internal string GridContentRemainingTime(
			bool fMarkup,
			System.Collections.IDictionary data,
			CBugOutlineNode node)
		{
			bool fOpen = false;
			double hrsCurrentEstimate = 0;
			double hrsCurrentEstimateIncludingChildren = 0;
			double hrsRemaining = 0;
			double hrsRemainingIncludingChildren = 0;
			string sRemainTagOpen = default(string);
			string sRemainText = default(string);

			// A closed case counts as zero hours for its own values. The totals taken from
			// node.HoursIncludingChildren do not depend on fOpen.
			fOpen = Conversion.NullToBool(data["fOpen"]);
			// This case's own estimate is read from "hrsOrigEst". It is only used as the total
			// when node is null, for the both-zero blank test below.
			hrsCurrentEstimate =
				(fOpen ?
				Conversion.NullToZeroDbl(data["hrsOrigEst"]) :
				0);

			if (node == null)
			{
				hrsCurrentEstimateIncludingChildren = hrsCurrentEstimate;
			}
			else
			{
				hrsCurrentEstimateIncludingChildren =
					node.HoursIncludingChildren("hrsOrigEst");
			}


			hrsRemaining = (fOpen ? Conversion.NullToZeroDbl(data["hrsRemaining"]) : 0);

			if (node == null)
			{
				hrsRemainingIncludingChildren = hrsRemaining;
			}
			else
			{
				hrsRemainingIncludingChildren =
					node.HoursIncludingChildren("hrsRemaining");
			}


			// fix display caused by floating point rounding
			if (hrsRemaining < 0.001)
			{
				hrsRemaining = 0;
			}

			// Negative totals are clamped to 0 as well, not just tiny positive ones.
			if (hrsRemainingIncludingChildren < 0.001)
			{
				hrsRemainingIncludingChildren = 0;
			}

			// Only markup gets the fb:remain wrapper, which carries this case's hours and the
			// subtree total. Example: own 2 and total 5 gives hrs="2" hrsTotal="5".
			sRemainTagOpen =
				fMarkup ?
				"<fb:remain " +
				"hrs=" +
				Chr(34) +
				hrsRemaining +
				Chr(34) +
				" " +
				"hrsTotal=" +
				Chr(34) +
				hrsRemainingIncludingChildren +
				Chr(34) +
				">" :
				"";

			// When the estimate and the remaining total are both zero, the cell is blank: "&nbsp;"
			// after the tag in markup, and just the empty tag text otherwise.
			if ((hrsCurrentEstimateIncludingChildren == 0) && (hrsRemainingIncludingChildren == 0))
			{
				if (fMarkup)
				{
					sRemainText = sRemainTagOpen + "&nbsp;";
				}
				else
				{
					sRemainText = sRemainTagOpen;
				}
			}
			else
			{
				// The visible number is always the subtree total; this case's own figure appears
				// only in the tag attribute.
				sRemainText =
					sRemainTagOpen +
					SFromHours(Conversion.CDbl(hrsRemainingIncludingChildren));
			}

			if (fMarkup)
			{
				sRemainText = sRemainText + "</fb:remain>";
			}


			if (fMarkup)
			{
				// With no node, hrs equals the total, so GridContentEstimateDisplay returns the
				// text unchanged. Example: 2 and 5 differ by 3, so the text gets wrapped in the
				// sigma span.
				sRemainText = GridContentEstimateDisplay(
					hrsRemaining, hrsRemainingIncludingChildren, sRemainText);
			}


			return sRemainText;
		}


		[ExecuteAnywhere]
		internal string DottedEstimateLink(int ixBug, string sContent)
		{
			// Wraps estimate text in an anchor to the case. onclick returns false, so clicking
			// does not navigate. The tag is produced by passing "a", the attributes and the
			// content to RenderTag through Response.PictureOf.
			string ret = default(string);

			// The first call sets the field to null, so the next check builds the dictionary.
			// Later calls reuse it.
			if (!__DottedEstimateLink_dictAttr_inited) { __DottedEstimateLink_dictAttr = null; __DottedEstimateLink_dictAttr_inited = true; }
			if (null == __DottedEstimateLink_dictAttr)
			{
				__DottedEstimateLink_dictAttr = new WasabiDictionary<string>();
				__DottedEstimateLink_dictAttr["class"] = "dotted";
				__DottedEstimateLink_dictAttr["onclick"] = "return false;";
			}

			// href must be reset on every call because the dictionary is shared between calls.
			__DottedEstimateLink_dictAttr["href"] = "default.asp?" + ixBug;

			ret = Response.PictureOf<string, WasabiDictionary<string>, string>(new Sub<string, WasabiDictionary<string>, string>(RenderTag), "a", __DottedEstimateLink_dictAttr, sContent);
			return ret;
		}


		internal string GridContentEstimateCurrent(
			bool fMarkup,
			System.Collections.IDictionary data,
			CBugOutlineNode node)
		{
			bool fOpen = false;
			double hrsCurrentEstimate = 0;
			double hrsCurrentEstimateIncludingChildren = 0;
			int ixBug = 0;
			string sCurrEstText = default(string);

			fOpen = Conversion.NullToBool(data["fOpen"]);
			// A closed case contributes zero hours of its own, but a node's subtree total is still
			// used when a node exists.
			hrsCurrentEstimate =
				(fOpen ?
				Conversion.NullToZeroDbl(data["hrsCurrEst"]) :
				0);

			if (node == null)
			{
				hrsCurrentEstimateIncludingChildren = hrsCurrentEstimate;
			}
			else
			{
				hrsCurrentEstimateIncludingChildren =
					node.HoursIncludingChildren("hrsCurrEst");
			}

			// ixBug is read only for the link target.
			ixBug = Conversion.CLng(data["ixBug"]);

			// GridContentEstimate decides blank versus formatted hours from the subtree total.
			sCurrEstText = GridContentEstimate(fMarkup, hrsCurrentEstimateIncludingChildren);

			if (fMarkup)
			{
				// This compares against the exact "&nbsp;" that GridContentEstimate returns for an
				// empty estimate. If that sentinel changes, blank cells will get a link.
				if (fOpen && (sCurrEstText != "&nbsp;"))
				{
					sCurrEstText = DottedEstimateLink(ixBug, sCurrEstText);
				}

				// The fb:est wrapper records the own and total hours in markup, whether or not a
				// link was added.
				sCurrEstText =
					"<fb:est " +
					"hrs=" +
					Chr(34) +
					hrsCurrentEstimate +
					Chr(34) +
					" " +
					"hrsTotal=" +
					Chr(34) +
					hrsCurrentEstimateIncludingChildren +
					Chr(34) +
					">" +
					sCurrEstText +
					"</fb:est>";
			}


			if (fMarkup)
			{
				// The sigma wrapper is only added for rows whose node has children, unlike the
				// original-estimate and remaining-time columns.
				if (node != null)
				{
					if (node.HasChildren)
					{
						sCurrEstText = GridContentEstimateDisplay(
							hrsCurrentEstimate,
							hrsCurrentEstimateIncludingChildren,
							sCurrEstText);
					}
				}
			}


			return sCurrEstText;
		}


		internal string GridContentEstimateOriginal(
			bool fMarkup,
			System.Collections.IDictionary data,
			CBugOutlineNode node)
		{
			double hrsOrigEstimate = 0;
			double hrsOrigEstimateIncludingChildren = 0;
			string sOrigEstText = default(string);

			// Unlike the current estimate, the original estimate is not zeroed for closed cases.
			hrsOrigEstimate = Conversion.NullToZeroDbl(data["hrsOrigEst"]);

			if (node == null)
			{
				hrsOrigEstimateIncludingChildren = hrsOrigEstimate;
			}
			else
			{
				hrsOrigEstimateIncludingChildren =
					node.HoursIncludingChildren("hrsOrigEst");
			}


			sOrigEstText = GridContentEstimate(fMarkup, hrsOrigEstimateIncludingChildren);

			if (fMarkup)
			{
				// Markup always goes through GridContentEstimateDisplay, which leaves the text
				// unchanged when there are no child hours.
				sOrigEstText = GridContentEstimateDisplay(
					hrsOrigEstimate, hrsOrigEstimateIncludingChildren, sOrigEstText);
			}


			return sOrigEstText;
		}


		internal string GridContentEstimate(
			bool fMarkup,
			double hrsEst)
		{
			string ret = default(string);

			// Zero, negative and tiny values up to 0.001 h count as no estimate. Example: 0.0005
			// gives "&nbsp;" in markup and "" in text.
			if (hrsEst <= 0.001)
			{
				if (fMarkup)
				{
					ret = "&nbsp;";
				}
				else
				{
					ret = "";
				}
			}
			else
			{
				ret = SFromHours(Conversion.CDbl(hrsEst));
			}

			return ret;
		}


		[ExecuteAnywhere]
		internal string GridContentEstimateDisplay(
			double hrs,
			double hrsTotal,
			string sEstimateHtml)
		{
			string ret = default(string);

			// Only wraps when the children add more than 0.001 h.
			if (hrsTotal - hrs <= 0.001)
			{
				ret = sEstimateHtml;
			}
			else
			{
				// Example: hrs 2, hrsTotal 5. Swap2 fills the title with SFromHours(2) for this
				// case and SFromHours(3) for the subcases.
				string sTitle = Swap2(FB_HOURS_THIS_CASE_AND_SUBCASES, SFromHours(Conversion.CDbl(hrs)), SFromHours(Conversion.CDbl(hrsTotal - hrs)));
				// The title is attribute-encoded before insertion. sEstimateHtml is inserted
				// as-is, because it is already markup.
				ret = Swap2("<span class=\"sigma\" title=\"%1\">%2</span>", HtmlAttributeEncode(sTitle), sEstimateHtml);
			}

			return ret;
		}


		[CodeGenerator("memoizelastresult", "ixPriority")]
		[UseAlias]
		internal string RawGridContentPriority(
			bool fMarkup,
			int ixPriority,
			string sPriority)
		{
			string ret = default(string);

			// Markup uses PriorityDisplay, cleaned. Text joins index and name, e.g. 3 and "Must
			// Fix" gives "3 - Must Fix".
			if (fMarkup)
			{
				ret = UnicodeClean(PriorityDisplay(ixPriority, sPriority));
			}
			else
			{
				ret = ixPriority + " - " + sPriority;
			}

			return ret;
		}


		internal string GridContentOccurrences(
			int c)
		{
			string ret = default(string);

			// Shows the count plus one, e.g. c = 0 gives "1". The output is always right-floated
			// HTML, since there is no text mode.
			ret = Strings.FormatString("<span style=\"float:right;\">{0}</span>", new object[] {
				Conversion.CStr(c + 1)});
			return ret;
		}


		[ExecuteAnywhere]
		internal string GridContentArrow(int ixBug, bool fExpanded)
		{
			string ret = default(string);
			string sHtml = default(string);

			// The down icon marks an expanded row and the right icon a collapsed one. The exp
			// attribute carries IntFromBool(fExpanded) so script can read the state.
			if (fExpanded)
			{
				sHtml = Response.PictureOf<string>(new Sub<string>(TreeDownIcon), null);
			}
			else
			{
				sHtml = Response.PictureOf<string>(new Sub<string>(TreeRightIcon), null);
			}


			ret = "<a " +
				"class=" +
				Chr(34) +
				"arrow" +
				Chr(34) +
				" " +
				"exp=" +
				Chr(34) +
				IntFromBool(fExpanded) +
				Chr(34) +
				">" +
				sHtml +
				"</a>";
			return ret;
		}


		internal string GridContentTitleImpl(
			bool fMarkup,
			System.Collections.IDictionary data,
			CBugOutlineNode node,
			string sExtra)
		{
			string ret = default(string);
			string sTitle = default(string);
			string sTitleText = default(string);
			System.Text.StringBuilder sb = default(System.Text.StringBuilder);

			sTitle = Conversion.NullToBlank(data["sTitle"]);
			sTitleText = "";

			// An empty title shows FB_NO_TITLE in both modes, without cleaning.
			if (Strings.Len(sTitle) == 0)
			{
				sTitleText = FB_NO_TITLE;
			}
			else
			{
				if (fMarkup)
				{
					sTitleText = UnicodeClean(sTitle);
				}
				else
				{
					sTitleText = sTitle;
				}
			}


			sb = new System.Text.StringBuilder();

			if (fMarkup)
			{
				if (node != null)
				{
					// Only parent rows get an arrow. Its expanded state comes from
					// node.ContainsSubtreeListGroupMatch.
					if (node.HasChildren)
					{
						sb.Append(GridContentArrow(node.ixBug, node.ContainsSubtreeListGroupMatch));
					}
				}
			}


			if (fMarkup)
			{
				// The data values are formatted as given. A null last-view index becomes 0 before
				// GetBugLinkClass compares it with the latest event.
				sb.AppendFormat(
					"<a href=\"default.asp?{0}#{1}\" class=\"title {2}\">{3}</a>",
					data["ixBug"],
					data["ixBugEventLatest"],
					GetBugLinkClass(
						Conversion.CLng(data["ixBugEventLatest"]),
						Conversion.NullToZero(data["ixBugEventLastView"])),
					sTitleText);
			}
			else
			{
				sb.Append(sTitleText);
			}



			// If not empty, wrap result in a span with class
			if (Strings.Len(sExtra) > 0)
			{
				if (fMarkup)
				{
					// Nested rows, those with Depth above 0, get the extra "light" class on their
					// trailing text. sExtra is appended without cleaning, so callers must pass
					// markup-ready text.
					if ((node != null) && (node.Depth > 0))
					{
						sb.Append("&nbsp;" + "<span class=\"light titleExtra\">" + sExtra + "</span>");
					}
					else
					{
						sb.Append("&nbsp;" + "<span class=\"titleExtra\">" + sExtra + "</span>");
					}
				}
				else
				{
					// Text mode separates the title and the extra text with " - ".
					sb.Append(" - " + sExtra);
				}
			}


			ret = sb.ToString();
			return ret;
		}


		internal string GridContentTitle(
			bool fMarkup,
			System.Collections.IDictionary data,
			CBugOutlineNode node)
		{
			string ret = default(string);

			// An empty sExtra adds nothing after the title.
			ret = GridContentTitleImpl(fMarkup, data, node, "");
			return ret;
		}


		internal string GridContentTitleComment(
			bool fMarkup,
			System.Collections.IDictionary data,
			CBugOutlineNode node)
		{
			string ret = default(string);
			string content = default(string);

			content = "";

			// In markup the latest comment summary is cleaned with carriage returns turned into
			// spaces, because GridContentTitleImpl does not clean sExtra.
			if (fMarkup)
			{
				content =
					UnicodeCleanCrToSpace(
						Conversion.NullToBlank(data["sLatestTextSummary"]));
			}
			else
			{
				content = Conversion.NullToBlank(data["sLatestTextSummary"]);
			}


			ret = GridContentTitleImpl(fMarkup, data, node, content);
			return ret;
		}


		internal string GridContentTitleEvent(
			bool fMarkup,
			System.Collections.IDictionary data,
			CBugOutlineNode node)
		{
			string ret = default(string);
			string sVerb = default(string);
			int ixCodeVerb = 0;
			int ixPerson = 0;
			string sStatusEvt = default(string);
			string content = default(string);

			sVerb = Conversion.NullToBlank(data["sVerb"]);

			ixCodeVerb = EventCodeFromVerb(sVerb);

			// A missing or non-positive assignee on the event falls back to the person derived
			// from the verb by AssignedToFromVerb.
			ixPerson = Conversion.NullToZero(data["ixPersonAssignedToEvt"]);

			if (ixPerson <= 0)
			{
				ixPerson = AssignedToFromVerb(sVerb);
			}


			sStatusEvt = Conversion.NullToBlank(data["sStatusEvt"]);

			// BugEventHeaderContent builds the event description that is appended after the title.
			content = BugEventHeaderContent(
				ixCodeVerb,
				Conversion.NullToBool(data["bExternalEvt"]),
				Conversion.CLng(data["ixPersonEvt"]),
				ixPerson,
				sStatusEvt,
				sVerb,
				Conversion.CLng(data["ixBug"]),
				false,
				null);

			ret = GridContentTitleImpl(fMarkup, data, node, content);
			return ret;
		}


		[UseAlias]
		[CodeGenerator("memoizelastresult", "")]
		internal string RawGridContentStatus(
			bool fMarkup,
			int ixStatus,
			bool fClosed,
			int nStatusSort)
		{
			string ret = default(string);

			// The name comes from StatusName using the status index and the closed flag. It is
			// cleaned only for markup.
			if (fMarkup)
			{
				ret = UnicodeClean(StatusName(ixStatus, fClosed));
			}
			else
			{
				ret = StatusName(ixStatus, fClosed);
			}


			return ret;
		}


		[UseAlias]
		[CodeGenerator("memoizelastresult", "")]
		internal string RawGridContentCategory(
			bool fMarkup,
			int ixCategory)
		{
			string ret = default(string);

			// Markup renders the category icon through CategoryIcon. Text gives the category name.
			if (fMarkup)
			{
				ret = Response.PictureOf<int, string>(new Sub<int, string>(CategoryIcon), ixCategory, "");
			}
			else
			{
				ret = CategoryName(ixCategory);
			}


			return ret;
		}


		internal string GridContentArea(
			bool fMarkup,
			string sArea)
		{
			string ret = default(string);

			// There is no empty-value handling here: an empty area stays "" even in markup.
			if (fMarkup)
			{
				ret = UnicodeClean(sArea);
			}
			else
			{
				ret = sArea;
			}


			return ret;
		}


		internal string GridContentFavorite(
			bool fMarkup,
			int ixBug)
		{
			string ret = default(string);

			// Markup renders a favorite toggle for this case. Text reports the current favorite
			// state as FB_YES or FB_NO.
			if (fMarkup)
			{
				ret = Response.PictureOf<string, int, string, System.Nullable<bool>, string>(new Sub<string, int, string, System.Nullable<bool>, string>(FavoriteToggleIcon), SEARCH_TYPE_BUG, ixBug, null, null, null);
			}
			else
			{
				if (IsFavorite(SEARCH_TYPE_BUG, ixBug))
				{
					ret = FB_YES;
				}
				else
				{
					ret = FB_NO;
				}
			}


			return ret;
		}


		[ExecuteAnywhere]
		[Picture]
		internal void GridCheckbox(int ixBug, int bitsAction, bool fChecked)
		{
			string sJs = default(string);

			// Without JavaScript the checkbox is written disabled, since bulk actions rely on
			// script.
			if (g_fJS)
			{
				sJs = "";
			}
			else
			{
				sJs = "disabled=" + Chr(34) + "1" + Chr(34);
			}


			if (fChecked)
			{
				sJs = sJs + " checked=" + Chr(34) + "1" + Chr(34);
			}


			// Every checkbox shares the name ixBulkBug, so a form submit sends the value, the case
			// index, of each checked box. The bulk attribute carries bitsAction.
			Response.Write("<input type=");
			Response.Write(Chr(34) + "checkbox" + Chr(34));
			Response.Write(" ");
			Response.Write(sJs);
			Response.Write(" bulk=");
			Response.Write(Chr(34));
			Response.Write((bitsAction));
			Response.Write(Chr(34));
			Response.Write(" name=");
			Response.Write(Chr(34) + "ixBulkBug" + Chr(34));
			Response.Write(" value=");
			Response.Write(Chr(34));
			Response.Write((ixBug));
			Response.Write(Chr(34) + " />");
		}


		internal void CaseListCategoryMenu()
		{
			RecordSet rsCategory = default(RecordSet);

			// PopupBegin and PopupEnd must be called with the same id so the popup is opened and
			// closed around the links.
			PopupBegin("caseListCategoryPopup", true);
			Response.Write("\t\t\r\n");
			Response.Write("\t<div>\t\t\r\n");
			Response.Write("\t");

			// Each category row becomes one link that calls SetNewCaseCategory with its index and
			// shows a 16x16 icon and the cleaned name. An empty recordset gives an empty popup.
			rsCategory = DlgListOfCategoriesSource(false);
			while (!rsCategory.EOF)
			{
				Response.Write("<a ");
				Response.Write("href=" +
					Chr(34) +
					"javascript:SetNewCaseCategory(" +
					Conversion.CInt(rsCategory["ixCategory"].Value) +
					");" +
					Chr(34));
				Response.Write(" ");
				Response.Write("onclick=");
				Response.Write(Chr(34) + "return doPopupClick();" + Chr(34));
				Response.Write("><");
				Response.Write("img ");
				Response.Write("height=");
				Response.Write(Chr(34) + "16" + Chr(34));
				Response.Write(" ");
				Response.Write("width=");
				Response.Write(Chr(34) + "16" + Chr(34));
				Response.Write(" ");
				Response.Write("src=" +
					Chr(34) +
					CategoryIconUrlFromIx(Conversion.CInt(rsCategory["ixCategory"].Value)) +
					Chr(34));
				Response.Write(" ");
				Response.Write("border=" +
					Chr(34) +
					"0px" +
					Chr(34));
				Response.Write(" ");
				Response.Write("alt=" +
					Chr(34) +
					Chr(34));
				Response.Write(" ");
				Response.Write("style=" +
					Chr(34) +
					"position: relative; top: 3px;" +
					Chr(34));
				Response.Write(" ");
				Response.Write("/> ");
				Response.Write(UnicodeClean(Conversion.NullToBlank(rsCategory["sCategory"].Value)));
				Response.Write("</a>");
				rsCategory.MoveNext();
			}

			// The recordset is closed after the loop has consumed every row.
			CloseRS(ref rsCategory);
			Response.Write("\r\n");
			Response.Write("\t</div>\r\n");
			Response.Write("\t");
			PopupEnd("caseListCategoryPopup", true);
		}


		internal void NewCaseRow(string sQueryParam = default(string))
		{
			// A null parameter is treated as "" before it is serialized.
			if (null == sQueryParam)
			{
				sQueryParam = "";
			}

			if (!__NewCaseRow_cRows_inited) { __NewCaseRow_cRows = 0; __NewCaseRow_cRows_inited = true; }
			// Example: the first call writes row idNewCase_0 with the script NewCaseRows.add("0",
			// …), where the second argument is the serialized query parameter.
			NewCaseRowContent(__NewCaseRow_cRows, "NewCaseRows.add(\"" + Conversion.CStr(__NewCaseRow_cRows) + "\", " + EscapeForSerialization(sQueryParam) + ");");
			__NewCaseRow_cRows += 1;
		}


		[ExecuteAnywhere]
		[Picture]
		internal void NewCaseRowContent(int cRow, string sScript = default(string))
		{
			if (null == sScript)
			{
				sScript = "";
			}

			// Each row is its own tbody. The icon cell links to the new-case page, and the text
			// cell spans MAX_GRID_COLS columns.
			Response.Write("<tbody><tr class=");
			Response.Write(Chr(34) + "newCase" + Chr(34));
			Response.Write(" ");
			Response.Write("id=");
			Response.Write(Chr(34));
			Response.Write("idNewCase_");
			Response.Write(cRow);
			Response.Write(Chr(34) + ">");
			Response.Write("<");
			Response.Write("th ");
			Response.Write("class=");
			Response.Write(Chr(34) + "center newIcon" + Chr(34));
			Response.Write(">");
			NewIcon("default.asp?pg=pgEditBug&amp;command=new");
			Response.Write("</th>");
			Response.Write("<");
			Response.Write("th ");
			Response.Write("class=");
			Response.Write(Chr(34) + "newText" + Chr(34));
			Response.Write(" ");
			Response.Write("colspan=");
			Response.Write(Chr(34));
			Response.Write((MAX_GRID_COLS));
			Response.Write(Chr(34) + ">");
			Response.Write(InsertPropURL("[" + FB_ADD_CASE + "]", "default.asp?pg=pgEditBug&command=new", "class=\"dotted\""));
			// The script block is written only when there is script to run.
			if (Strings.Len(sScript) > 0)
			{
				Response.Write("<");
				Response.Write("script>");
				Response.Write(sScript);
				Response.Write("</script>");
			}

			Response.Write("</th>");
			Response.Write("</tr></tbody>");
		}


		[Picture]
		internal void NoNewCaseRow()
		{
			// Written in place of the new-case row. A single cell spanning MAX_GRID_COLS shows
			// FB_CANNOT_ADD_CASE.
			Response.Write("<tbody><tr class=");
			Response.Write(Chr(34) + "newCase" + Chr(34) + ">");
			Response.Write("<");
			Response.Write("th ");
			Response.Write("colspan=" +
				Chr(34));
			Response.Write((MAX_GRID_COLS));
			Response.Write(Chr(34));
			Response.Write(">");
			Response.Write(FB_CANNOT_ADD_CASE);
			Response.Write("</th>");
			Response.Write("</tr></tbody>");
		}


		[Picture]
		internal void EmptyBorderTopRow()
		{
			// Writes a full-width row whose only content is a non-breaking space in a "clear" div,
			// styled by the emptyBorderTop class.
			Response.Write("<tbody><tr class=");
			Response.Write(Chr(34) + "emptyBorderTop" + Chr(34) + ">");
			Response.Write("<");
			Response.Write("th ");
			Response.Write("colspan=" +
				Chr(34));
			Response.Write((MAX_GRID_COLS));
			Response.Write(Chr(34) +
				"><");
			Response.Write("div ");
			Response.Write("class=");
			Response.Write(Chr(34) + "clear" + Chr(34) + ">");
			Response.Write("&nbsp;");
			Response.Write("</div></th>");
			Response.Write("</tr></tbody>");
		}

	} // class __Global

} // namespace ObdaLor.DrataRa

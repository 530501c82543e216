using System.Collections;
using System.Text;

namespace ObdaLor.DrataRa.UI
{
	/// <summary>
	/// Form fields as HTML strings for dialogs and inline forms. Names, values and attributes
	/// are encoded; the attributes of a dictionary come after (and so win over) the defaults.
	/// A value may be a template placeholder such as "{sFixFor}", filled in later.
	/// </summary>
	internal static class Forms
	{
		private static __Global g
		{
			get { return __Global.__Current; }
		}

		internal static string CheckedAttribute(bool fChecked)
		{
			return fChecked ? "checked=\"checked\"" : "";
		}

		// " name=\"value\"" for each pair, defaults first; a pair of dictAttr replaces the
		// default of the same name.
		private static string Attributes(IDictionary dictDefault, IDictionary dictAttr)
		{
			Hashtable dict = g.CopyIDictionary(dictDefault);
			ArrayList rgsNames = new ArrayList(dict.Keys);
			if (dictAttr != null)
			{
				foreach (DictionaryEntry e in dictAttr)
				{
					if (!dict.ContainsKey(e.Key)) rgsNames.Add(e.Key);
					dict[e.Key] = e.Value;
				}
			}
			StringBuilder sb = new StringBuilder();
			foreach (object oName in rgsNames)
			{
				if (dict[oName] == null) continue;
				sb.Append(" " + oName + "=\"" + g.HtmlAttributeEncode(dict[oName]) + "\"");
			}
			return sb.ToString();
		}

		private static Hashtable NameValue(string sType, string sName, string sValue)
		{
			Hashtable dict = new Hashtable();
			dict["type"] = sType;
			dict["name"] = sName;
			dict["value"] = sValue;
			return dict;
		}

		internal static string HiddenInput(string sName, string sValue, IDictionary dictAttr = null)
		{
			return "<input" + Attributes(NameValue("hidden", sName, sValue), dictAttr) + " />";
		}

		internal static string TextInput(string sName, string sValue, IDictionary dictAttr = null)
		{
			Hashtable dict = NameValue("text", sName, sValue);
			dict["class"] = "dlgText";
			return "<input" + Attributes(dict, dictAttr) + " />";
		}

		internal static string TextareaInput(string sName, string sValue, string sId = null, IDictionary dictAttr = null)
		{
			Hashtable dict = new Hashtable();
			dict["name"] = sName;
			dict["id"] = sId;
			dict["class"] = "dlgText";
			dict["rows"] = "4";
			dict["cols"] = "40";
			return "<textarea" + Attributes(dict, dictAttr) + ">" + g.UnicodeCleanTextArea(sValue) + "</textarea>";
		}

		/// <summary>
		/// A drop-down of rgsText, posting the matching rgsValue; the option whose value is
		/// sSelected is chosen. An image of rgsImgUrl, where given, is shown beside its option.
		/// </summary>
		internal static string SelectInput(string sName, string[] rgsText, string sSelected, string[] rgsValue, IDictionary dictAttr = null, string sId = null, string[] rgsImgUrl = null)
		{
			Hashtable dict = new Hashtable();
			dict["name"] = sName;
			dict["id"] = sId;
			dict["class"] = "dlg";
			dict["size"] = "1";
			StringBuilder sb = new StringBuilder("<select" + Attributes(dict, dictAttr) + ">");
			for (int i = 0; rgsText != null && i < rgsText.Length; i++)
			{
				string sValue = rgsValue[i];
				sb.Append("<option value=\"" + g.HtmlAttributeEncode(sValue) + "\"");
				if (sValue == sSelected) sb.Append(" selected=\"selected\"");
				if (rgsImgUrl != null && !g.IsNothingOrEmpty(rgsImgUrl[i]))
				{
					sb.Append(" class=\"imageOption\" style=\"background-image: url(" + g.HtmlAttributeEncode(rgsImgUrl[i]) + ");\"");
				}
				sb.Append(">" + g.UnicodeClean(rgsText[i]) + "</option>");
			}
			sb.Append("</select>");
			return sb.ToString();
		}

		internal static string RadioInput(string sName, string sValue, bool fChecked, string sLabel, string sId, IDictionary dictAttr)
		{
			Hashtable dict = NameValue("radio", sName, sValue);
			dict["id"] = sId;
			if (fChecked) dict["checked"] = "checked";
			return "<input" + Attributes(dict, dictAttr) + " />" + Label(sId, sLabel);
		}

		/// <summary>
		/// A radio button whose checked state is the text sCheckedAttribute (from
		/// CheckedAttribute, or a placeholder filled with it).
		/// </summary>
		internal static string RadioInputString(string sName, string sValue, string sCheckedAttribute, string sLabel, string sId)
		{
			return "<input" + Attributes(NameValue("radio", sName, sValue), IdOnly(sId)) + " " + sCheckedAttribute + " />" + Label(sId, sLabel);
		}

		/// <summary>
		/// A date field with the calendar button that fills it, as ShowCalendar writes.
		/// </summary>
		internal static string DateInputString(string sId, string sName, string sValue)
		{
			Hashtable dict = NameValue("text", sName, sValue);
			dict["id"] = sId;
			dict["class"] = "dlgText";
			dict["size"] = "12";
			dict["maxlength"] = "40";
			return "<input" + Attributes(dict, null) + " />"
				+ "<a href=\"#\" class=\"calendarButton\" onclick=\"return cal.show(document.getElementById(" + g.HtmlAttributeEncode(g.SingleQuote(sId)) + "), '');\">"
				+ "<img src=\"" + g.StaticContentUrl("images/calendar.gif") + "\" width=\"16\" height=\"16\" border=\"0\" alt=\"\" title=\"" + g.HtmlAttributeEncode(g.FB_CALENDAR_TODAY) + "\" /></a>";
		}

		internal static string SubmitButton(string sName, string sValue, IDictionary dictAttr = null)
		{
			Hashtable dict = NameValue("submit", sName, sValue);
			dict["class"] = "dlgButton";
			return "<input" + Attributes(dict, dictAttr) + " />";
		}

		/// <summary>
		/// OK and Cancel buttons, both named sName: the handlers tell them apart by the posted
		/// value (FB_CANCEL).
		/// </summary>
		internal static string SubmitOkCancel(string sName, IDictionary dictOkAttr = null, IDictionary dictCancelAttr = null)
		{
			return SubmitButton(sName, g.FB_OK, dictOkAttr) + "&nbsp;" + SubmitButton(sName, g.FB_CANCEL, dictCancelAttr);
		}

		private static Hashtable IdOnly(string sId)
		{
			Hashtable dict = new Hashtable();
			dict["id"] = sId;
			return dict;
		}

		private static string Label(string sId, string sLabel)
		{
			if (sLabel == null) return "";
			return g.IsNothingOrEmpty(sId) ? sLabel : "<label for=\"" + g.HtmlAttributeEncode(sId) + "\">" + sLabel + "</label>";
		}
	}
}

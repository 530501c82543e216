using Wasabi.Runtime;
using Wasabi.Runtime.Functional;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The events of a case as the case page shows them: one block per event with its header
	/// (who did what, when), its list of changes, its text and its attachments. Plugins with the
	/// bug event display interfaces may rewrite each of the three parts.
	/// </summary>
	internal partial class __Global
	{
		/// <summary>
		/// The events of case c, or of each case in sBugs when fMultipleBugs: oldest first when
		/// fOrderAscending, only the latest with fShowLastEvent. The list is never cut short, so a
		/// request for only the events left out (fOnlyMissing) gets none.
		/// </summary>
		[Picture]
		internal void BugViewBugEvents(string sCommand, bool fMultipleBugs, string sBugs, WasabiDictionary<string> dicts, CBug c, bool fOrderAscending,
			bool fShowLastEvent, bool fAllEvents, bool? fOnlyMissing, string sMiniGridId)
		{
			if (fOnlyMissing == true) return;
			if (!fMultipleBugs)
			{
				BugViewEventsOfBug(c, fOrderAscending, fShowLastEvent);
				return;
			}
			foreach (string sBug in Strings.Split(sBugs, ","))
			{
				CBug bug = new CBug();
				if (!bug.Load(Strings.Trim(sBug)) || !bug.CanRead()) continue;
				Response.Write("<div class=\"bugWindowItem\" id=\"bugItem_" + bug.ixBug + "\" windowtitle=\"" + HtmlAttributeEncode(bug.sTitle) + "\" defaultState=\"closed\">");
				BugViewEventsOfBug(bug, fOrderAscending, fShowLastEvent);
				Response.Write("</div>");
			}
		}

		private void BugViewEventsOfBug(CBug bug, bool fOrderAscending, bool fShowLastEvent)
		{
			CBugEventList list = new CBugEventList();
			if (!list.Load(bug.ixBug, fOrderAscending, fShowLastEvent)) return;
			CBugEvent[] rgEvent = FilterVisibleEvents(bug, list.ToArray(), 0, false);
			string[] rgsDisplay = BugEventDisplayArray(bug, rgEvent);
			string[] rgsChanges = BugEventChangesArray(bug, rgEvent);
			string[] rgsHeader = BugEventHeaderArray(bug, rgEvent);
			for (int i = 0; i < rgEvent.Length; i++)
			{
				BugViewBugEvent(rgEvent[i], rgsDisplay[i], rgsChanges[i], rgsHeader[i]);
			}
		}

		/// <summary>
		/// One event of goBug. The parts not passed in are made here, plugins included.
		/// </summary>
		[Picture]
		internal void BugViewBugEvent(CBugEvent ev, string sDisplay = null, string sChanges = null, string sHeader = null)
		{
			Response.Write("<div class=\"bugevent\" id=\"bugevent_" + ev.ixBugEvent + "\">");
			Response.Write("<div class=\"summary\">" + (sHeader ?? BugEventHeader(goBug, ev)) + "</div>");
			sChanges = sChanges ?? BugEventChanges(goBug, ev);
			if (Strings.Len(sChanges) > 0)
			{
				Response.Write("<div class=\"changes\">" + sChanges + "</div>");
			}
			Response.Write("<div class=\"body\">" + (sDisplay ?? BugEventDisplay(goBug, ev)) + "</div>");
			Response.Write("<div class=\"attach\">");
			ShowBugEventAttachments(ev);
			Response.Write("</div></div>");
		}

		/// <summary>The header of an event: what happened, by whom, and when.</summary>
		[Picture]
		internal void BugViewBugEventHeaderInner(CBugEvent ev)
		{
			Response.Write("<span class=\"action\">" + ev.HeaderContent() + "</span> <span class=\"date\">" + CTZsDateTimeFromUTC(ev.dt) + "</span>");
		}

		internal string BugEventDisplay(CBug bug, CBugEvent ev)
		{
			return BugEventDisplayArray(bug, new CBugEvent[] { ev })[0];
		}

		internal string BugEventChanges(CBug bug, CBugEvent ev)
		{
			return BugEventChangesArray(bug, new CBugEvent[] { ev })[0];
		}

		internal string BugEventHeader(CBug bug, CBugEvent ev)
		{
			return BugEventHeaderArray(bug, new CBugEvent[] { ev })[0];
		}

		private string[] BugEventDisplayArray(CBug bug, CBugEvent[] rgEvent)
		{
			string[] rgs = new string[rgEvent.Length];
			for (int i = 0; i < rgEvent.Length; i++)
			{
				CBugEvent ev = rgEvent[i];
				rgs[i] = (ev.ParseEmail() ? Response.PictureOf(delegate { BugDetailMailHeader(FB_FROM, ev.sFrom); BugDetailMailHeader(FB_TO, ev.sTo); BugDetailMailHeader(FB_CC, ev.sCC); BugDetailMailHeader(FB_BCC, ev.sBCC); BugDetailMailHeader(FB_SUBJECT, ev.sSubject); }) : "") + ev.RenderHTML();
			}
			return PluginBugEventDisplay(bug, rgEvent, rgs);
		}

		private string[] BugEventChangesArray(CBug bug, CBugEvent[] rgEvent)
		{
			string[] rgs = new string[rgEvent.Length];
			for (int i = 0; i < rgEvent.Length; i++) rgs[i] = rgEvent[i].sChangesHtml;
			return PluginBugEventChanges(bug, rgEvent, rgs);
		}

		private string[] BugEventHeaderArray(CBug bug, CBugEvent[] rgEvent)
		{
			string[] rgs = new string[rgEvent.Length];
			for (int i = 0; i < rgEvent.Length; i++) rgs[i] = Response.PictureOf<CBugEvent>(BugViewBugEventHeaderInner, rgEvent[i]);
			return PluginBugEventHeader(bug, rgEvent, rgs);
		}

		internal string[] PluginBugEventDisplay(CBug bug, CBugEvent[] rgEvent, string[] rgsHtml)
		{
			return RunBugEventPlugins("IPluginBugEventDisplay", new Lambda_PluginBugEventDisplay_73().__Create(this), bug, rgEvent, rgsHtml);
		}

		internal string[] PluginBugEventChanges(CBug bug, CBugEvent[] rgEvent, string[] rgsHtml)
		{
			return RunBugEventPlugins("IPluginBugEventDisplayChanges", new Lambda_PluginBugEventChanges_74().__Create(this), bug, rgEvent, rgsHtml);
		}

		internal string[] PluginBugEventHeader(CBug bug, CBugEvent[] rgEvent, string[] rgsHtml)
		{
			return RunBugEventPlugins("IPluginBugEventDisplayHeader", new Lambda_PluginBugEventHeader_75().__Create(this), bug, rgEvent, rgsHtml);
		}

		/// <summary>
		/// Hands the parts to each plugin with the interface in turn. A plugin that fails, or
		/// answers null or a list of another length, leaves them as they were.
		/// </summary>
		private string[] RunBugEventPlugins(string sInterface, Function<CPlugin, CBug, CBugEvent[], string[], string[]> fx, CBug bug, CBugEvent[] rgEvent, string[] rgsHtml)
		{
			foreach (CPlugin plugin in PluginCache().PluginsForInterface(sInterface))
			{
				try
				{
					string[] rgs = fx(plugin, bug, rgEvent, rgsHtml);
					if (rgs != null && rgs.Length == rgsHtml.Length) rgsHtml = rgs;
				}
				catch (System.Exception ex)
				{
					UI.PluginErrors.Add(ex, plugin);
				}
			}
			return rgsHtml;
		}
		/// <summary>The kind of event (BugEventType) a verb such as "Assigned to NAME" stands for.</summary>
		internal int EventCodeFromVerb(string sVerb)
		{
			CBugEvent ev = new CBugEvent();
			ev.sVerb = sVerb;
			return ev.evt;
		}

		/// <summary>The person a verb such as "Assigned to NAME" names; -1 when it names nobody known.</summary>
		internal int AssignedToFromVerb(string sVerb)
		{
			return FindPersonByName(GetNameFromSVerb(sVerb, ""));
		}
	}
}

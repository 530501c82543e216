using System;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Records by id, kept in the fragment cache (when there is one) until their table changes,
	/// and the small lookups built on them.
	/// </summary>
	internal partial class __Global
	{
		/// <summary>
		/// fx's result for key ix under sKeyName, cached per language; the entry is dropped when
		/// table sTable changes. A null result is cached too.
		/// </summary>
		private object MemoizedRecord(string sKeyName, int ix, string sTable, Func<object> fx)
		{
			object o = null;
			string sCacheKey;
			if (g_oFragmentCache == null)
			{
				return fx();
			}
			sCacheKey = MD5Hash(FB_LANGUAGE + ":" + Conversion.CStr(ix));
			if (!g_oFragmentCache.Retrieve(sKeyName, sCacheKey, ref o, 1, false))
			{
				o = fx();
				g_oFragmentCache.Store(sKeyName, sCacheKey, o, sTable, 1, false);
			}
			return o;
		}

		private static T LoadedOrNull<T>(T rec, int ix) where T : CActiveRecord
		{
			return rec.Load(ix) ? rec : null;
		}

		internal CProject RawGetProject(int ixProject)
		{
			return LoadedOrNull(new CProject(), ixProject);
		}

		internal CProject GetCProject(int ixProject)
		{
			return (CProject)MemoizedRecord("GetCProject", ixProject, "Project", () => RawGetProject(ixProject));
		}

		internal CProject GetCachedProject(int ixProject)
		{
			return GetCProject(ixProject);
		}

		internal CFixFor GetCFixFor(int ixFixFor)
		{
			return (CFixFor)MemoizedRecord("GetCFixFor", ixFixFor, "FixFor", () => LoadedOrNull(new CFixFor(), ixFixFor));
		}

		internal CFixFor GetCachedFixFor(int ixFixFor)
		{
			return (CFixFor)MemoizedRecord("GetCachedFixFor", ixFixFor, "FixFor", () => LoadedOrNull(new CFixFor(), ixFixFor));
		}

		internal CCategory GetCCategory(int ixCategory)
		{
			return (CCategory)MemoizedRecord("GetCCategory", ixCategory, "Category", () => LoadedOrNull(new CCategory(), ixCategory));
		}

		/// <summary>The project's name; "" when it does not load (as for -1, every project).</summary>
		internal string GetProjectName(int ixProject)
		{
			CProject project = GetCProject(ixProject);
			return project == null ? "" : project.sProject;
		}

		/// <summary>The category's name; "" when it does not load.</summary>
		internal string CategoryName(int ixCategory)
		{
			CCategory category = GetCCategory(ixCategory);
			return category == null ? "" : category.sCategory;
		}

		/// <summary>
		/// The icon of a category: its uploaded picture when it has one, else the built-in icon of
		/// nIconType.
		/// </summary>
		internal string CategoryIconUrl(int nIconType, int ixCategory, int ixAttachment)
		{
			if (ixAttachment > 0)
			{
				return "default.asp?pg=pgDownload&pgType=pgFile&ixAttachment=" + Conversion.CStr(ixAttachment);
			}
			return CategoryIconUrlFromType(nIconType);
		}

		internal string CategoryIconUrlFromIx(int ixCategory)
		{
			CCategory category = GetCCategory(ixCategory);
			return category == null ? "" : category.IconUrl();
		}

		/// <summary>The first schedule-item category (by order), -1 when there is none.</summary>
		internal int GetPrimaryScheduleItemCategory()
		{
			return GetCmd("SELECT ixCategory FROM Category WHERE fIsScheduleItem = 1 ORDER BY fDeleted, iOrder, ixCategory").ExecuteScalarInt32(-1);
		}

		/// <summary>Wiki page ixWikiPage; not loaded (fLoaded false) when there is no such page.
		/// The flags are those of CWikiPage.Load.</summary>
		internal CWikiPage LoadWikiPage(int ixWikiPage, bool? fLoadDraft = null, bool? fRecordView = null, bool? fCheckRead = null)
		{
			CWikiPage page = new CWikiPage();
			page.Load(ixWikiPage, fLoadDraft, fRecordView, fCheckRead);
			return page;
		}
	}
}

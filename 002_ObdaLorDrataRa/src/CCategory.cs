using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Exception;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one row of the Category table (bug, feature, inquiry, ...). Categories
	/// are ordered by iOrder; each names its default resolved and active statuses, shows one of
	/// the built-in icons (nIconType) or an uploaded one (ixAttachmentIcon), and the site
	/// setting ixCategoryDefault names the default category of new cases.
	/// </summary>
	[CodeGenerator("activerecord", "Category")]
	internal class CCategory : CActiveRecord, IPermissionable
	{
		private static readonly string[] rgsCols = { "sCategory", "sPlural", "ixStatusDefault", "fIsScheduleItem", "fDeleted", "iOrder", "nIconType", "ixAttachmentIcon", "ixStatusDefaultActive" };

		[ProxyRequireNone, ProxyReadOnly] private int m_ixCategory = -1;
		[ProxyNameField("FB_CATEGORY")] private string m_sCategory = "";
		private string m_sPlural = "";
		private int m_ixStatusDefault;
		private bool m_fIsScheduleItem;
		private bool m_fDeleted;
		private int m_iOrder;
		private int m_nIconType;
		private int m_ixAttachmentIcon;
		private int m_ixStatusDefaultActive;

		internal override string sTable { get { return "Category"; } }
		internal override string[] rgsColumns { get { return rgsCols; } }

		public int ixCategory { get { return m_ixCategory; } set { m_ixCategory = value; } }
		public string sCategory { get { return m_sCategory; } set { m_sCategory = value; } }
		public string sPlural { get { return m_sPlural; } set { m_sPlural = value; } }
		public int ixStatusDefault { get { return m_ixStatusDefault; } set { m_ixStatusDefault = value; } }
		public bool fIsScheduleItem { get { return m_fIsScheduleItem; } set { m_fIsScheduleItem = value; } }
		public bool fDeleted { get { return m_fDeleted; } }
		public int iOrder { get { return m_iOrder; } set { m_iOrder = value; } }
		public int nIconType { get { return m_nIconType; } set { m_nIconType = value; } }
		public int ixAttachmentIcon { get { return m_ixAttachmentIcon; } set { m_ixAttachmentIcon = value; } }
		public int ixStatusDefaultActive { get { return m_ixStatusDefaultActive; } set { m_ixStatusDefaultActive = value; } }
		public CategoryIconType IconType { get { return (CategoryIconType)m_nIconType; } set { m_nIconType = (int)value; } }

		internal static CCategory GetCategory(int ixCategory)
		{
			return __Global.__Current.GetCCategory(ixCategory);
		}

		/// <summary>
		/// The site's default category (ixCategoryDefault), or the first category not deleted when
		/// that one is gone.
		/// </summary>
		internal static CCategory DefaultCategory()
		{
			CCategory category = new CCategory();
			CSelectQuery query;
			RecordSet rs = null;
			if (category.Load(__Global.__Current.g_config.ixCategoryDefault) && !category.fDeleted)
			{
				return category;
			}
			query = category.GetSelectQuery();
			query.AddWhere("Category.fDeleted = 0");
			query.AddOrderBy("Category.iOrder");
			query.Limit = 1;
			try
			{
				rs = query.GetCommand().Execute();
				category.Load(rs);
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
			return category;
		}

		// -------------------------------------------------------------
		// Permissions: anyone who can see cases reads categories; admins change them.
		// -------------------------------------------------------------
		public bool IsReadable()
		{
			return IsReadableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsReadableByPerson(int ixPerson)
		{
			return __Global.__Current.CanSeeCases(ixPerson);
		}

		public bool IsWritable()
		{
			return IsWritableByPerson(__Global.__Current.GetPersonID());
		}

		[ProxyRequireCanSee("ixPerson")]
		public bool IsWritableByPerson(int ixPerson)
		{
			return __Global.__Current.IsAdmin(ixPerson);
		}

		// -------------------------------------------------------------
		// Icons
		// -------------------------------------------------------------
		[ProxyRequireRead]
		public string IconUrl()
		{
			return __Global.__Current.CategoryIconUrl(nIconType, ixCategory, ixAttachmentIcon);
		}

		[ProxyRequireRead]
		public string IconHtml()
		{
			return "<img src=\"" + __Global.__Current.HtmlAttributeEncode(IconUrl()) + "\" title=\"" + __Global.__Current.HtmlAttributeEncode(sCategory) + "\" class=\"catIcon\" height=\"16\" width=\"16\"/>";
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------

		/// <summary>
		/// The reasons the record cannot be saved: a blank name, or a name or plural longer than
		/// the columns' 50 characters.
		/// </summary>
		[ProxyRequireRead]
		public DrataRaException[] CommitExceptions()
		{
			ArrayList list = new ArrayList();
			string s = Strings.Trim(sCategory ?? "");
			if (s.Length == 0)
			{
				list.Add(new DrataRaException("sCategory is required."));
			}
			else if (s.Length > 50)
			{
				list.Add(new DrataRaException("sCategory exceeds the maximum length of 50 characters."));
			}
			if ((sPlural ?? "").Length > 50)
			{
				list.Add(new DrataRaException("sPlural exceeds the maximum length of 50 characters."));
			}
			return (DrataRaException[])list.ToArray(typeof(DrataRaException));
		}

		/// <summary>
		/// Inserts (a new category goes last) or updates the row; throws the first CommitExceptions
		/// reason.
		/// </summary>
		[ProxyRequireWrite, ProxyForceReload]
		public bool Commit()
		{
			DrataRaException[] rgex = CommitExceptions();
			if (rgex.Length > 0)
			{
				throw rgex[0];
			}
			sCategory = Strings.Trim(sCategory);
			if (ixCategory == -1)
			{
				iOrder = __Global.__Current.GetCmd("SELECT MAX(iOrder) FROM Category").ExecuteScalarInt32(0) + 1;
			}
			SaveRow();
			return true;
		}

		/// <summary>Marks the category deleted; the default category stops being the default.</summary>
		[ProxyRequireWrite]
		public bool Delete()
		{
			ClearDefault();
			m_fDeleted = true;
			return Commit();
		}

		[ProxyRequireWrite]
		public bool Undelete()
		{
			m_fDeleted = false;
			return Commit();
		}

		[ProxyRequireRead]
		public bool IsDefault()
		{
			return ixCategory > 0 && new CSetting().ReadIntDef("ixCategoryDefault", __Global.__Current.g_config.ixCategoryDefault) == ixCategory;
		}

		/// <summary>Makes this the site's default category (in the database only).</summary>
		[ProxyRequireWrite]
		public void MakeDefault()
		{
			new CSetting().Write("ixCategoryDefault", Conversion.CStr(ixCategory));
		}

		/// <summary>Leaves the site without a default category, if this one was it.</summary>
		[ProxyRequireWrite]
		public void ClearDefault()
		{
			if (IsDefault())
			{
				new CSetting().Write("ixCategoryDefault", "0");
			}
		}

		/// <summary>Swaps places with the category before it; the first stays put.</summary>
		[ProxyRequireWrite, ProxyForceReload]
		public void MoveUp()
		{
			SwapOrder(true);
		}

		[ProxyRequireWrite, ProxyForceReload]
		public void MoveDown()
		{
			SwapOrder(false);
		}

		private void SwapOrder(bool fUp)
		{
			CSelectQuery query = GetSelectQuery();
			CCategory other = new CCategory();
			RecordSet rs = null;
			int iOrderOther;
			query.AddWhere("Category.fDeleted = 0");
			query.AddWhere(fUp ? "Category.iOrder < @iOrder" : "Category.iOrder > @iOrder");
			query.AddOrderBy(fUp ? "Category.iOrder DESC" : "Category.iOrder ASC");
			query.SetParamInt("iOrder", iOrder);
			query.Limit = 1;
			try
			{
				rs = query.GetCommand().Execute();
				if (!other.Load(rs))
				{
					return;
				}
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
			iOrderOther = other.iOrder;
			other.iOrder = iOrder;
			iOrder = iOrderOther;
			other.Commit();
			Commit();
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CCategory GetProxy()
		{
			return WrapWithProxy(this);
		}

		internal static Plugins.Entity.CCategory WrapWithProxy(CCategory category)
		{
			return new Plugins.Entity.CCategory(category, category.IsReadable(), category.IsWritable(), null);
		}
	}
}

/*
 * Maps one Status row to fields and back. Load fills the fields from a record set and also keeps
 * every selected column, and Commit checks the name before it inserts or updates the row. Delete
 * clears the category's default before it sets the deleted flag and saves. The default methods
 * read or write whichever Category column fResolved selects. MoveUp and MoveDown exchange iOrder
 * with the nearest neighbour and save both rows. Any person who can see cases may read a status;
 * only admins may write one.
 */
using System;
using System.Collections;
using Wasabi.Runtime;
using RecordSet = Wasabi.Runtime.ADO.RecordSet;
using Field = Wasabi.Runtime.ADO.Field;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Exception;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Active record for one row of the Status table. Statuses are ordered (iOrder) within their
	/// category, active and resolved ones apart; a category names one default resolved status
	/// (Category.ixStatusDefault) and one default active status (ixStatusDefaultActive).
	/// </summary>
	[CodeGenerator("activerecord", "Status")]
	internal class CStatus : CMarshalByRefObject, IPermissionable
	{
		/// <summary>
		/// The value -1 marks a record not yet stored; Commit replaces it with the id the insert
		/// returns.
		/// </summary>
		[ProxyRequireNone, ProxyReadOnly] private int m_ixStatus = -1;
		[ProxyNameField("FB_STATUS")] private string m_sStatus = "";
		private int m_ixCategory = -1;
		private bool m_fWorkDone;
		private bool m_fResolved;
		private bool m_fDuplicate;
		private bool m_fDeleted;
		private int m_iOrder;
		[@NonSerialized, XmlNonSerialized] private bool m_fLoaded;
		/// <summary>
		/// Holds every column of the last loaded row, keyed by lowercased name, including any
		/// columns a query added beyond those in FillQuery.
		/// </summary>
		[XmlNonSerialized] private WasabiDictionary<object> m_dictQueryFields = new WasabiDictionary<object>();

		internal CStatus()
		{
		}

		public int ixStatus { get { return m_ixStatus; } set { m_ixStatus = value; } }
		public string sStatus { get { return m_sStatus; } set { m_sStatus = value; } }
		public int ixCategory { get { return m_ixCategory; } set { m_ixCategory = value; } }
		public bool fWorkDone { get { return m_fWorkDone; } set { m_fWorkDone = value; } }
		public bool fResolved { get { return m_fResolved; } set { m_fResolved = value; } }
		public bool fDuplicate { get { return m_fDuplicate; } set { m_fDuplicate = value; } }
		public int iOrder { get { return m_iOrder; } set { m_iOrder = value; } }
		/// <summary>
		/// There is no setter, so only Load, Delete and Undelete change this flag.
		/// </summary>
		public bool fDeleted { get { return m_fDeleted; } }
		public bool fLoaded { get { return m_fLoaded; } }
		internal WasabiDictionary<object> dictQueryFields { get { return m_dictQueryFields; } }

		internal static CStatus GetStatus(int ixStatus)
		{
			return __Global.__Current.GetCStatus(ixStatus);
		}

		// -------------------------------------------------------------
		// Permissions: anyone who can see cases reads statuses; admins change them.
		// -------------------------------------------------------------
		public bool IsReadable()
		{
			// Checks readability for the person making the current request.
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
		// Loading
		// -------------------------------------------------------------
		internal void FillQuery(CSelectQuery query)
		{
			// The selects below take their columns from Status, and their aliases are the names
			// Load(RecordSet) reads back.
			if (query.BaseTable != "Status")
			{
				throw new ArgumentException("Base table of query must be \"Status\"");
			}
			query.AddSelect("Status.ixStatus AS ixStatus");
			query.AddSelect("Status.sStatus AS sStatus");
			query.AddSelect("Status.ixCategory AS ixCategory");
			query.AddSelect("Status.fWorkDone AS fWorkDone");
			query.AddSelect("Status.fResolved AS fResolved");
			query.AddSelect("Status.fDuplicate AS fDuplicate");
			query.AddSelect("Status.fDeleted AS fDeleted");
			query.AddSelect("Status.iOrder AS iOrder");
		}

		internal bool Load(int ixStatus)
		{
			CSelectQuery query = new CSelectQuery("Status");
			RecordSet rs = null;
			FillQuery(query);
			query.AddWhere("Status.ixStatus = @STATUS_ixStatus");
			query.SetParamInt("STATUS_ixStatus", ixStatus);
			try
			{
				rs = query.GetCommand().Execute();
				// This returns false when no row matches the id; the finally block still closes
				// the record set.
				return Load(rs);
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
		}

		internal bool Load(RecordSet rs)
		{
			// The flag is reset first, so a failed load leaves it false, but the fields keep their
			// earlier values.
			m_fLoaded = false;
			if (rs == null || rs.EOF)
			{
				return false;
			}
			m_ixStatus = Conversion.CLng(rs["ixStatus"].Value);
			m_sStatus = __Global.__Current.NullToBlank(rs["sStatus"]);
			// A null category reads as 0, and every flag below is true for any nonzero value.
			m_ixCategory = __Global.__Current.NullToZero(rs["ixCategory"]);
			m_fWorkDone = 0 != __Global.__Current.NullToZero(rs["fWorkDone"]);
			m_fResolved = 0 != __Global.__Current.NullToZero(rs["fResolved"]);
			m_fDuplicate = 0 != __Global.__Current.NullToZero(rs["fDuplicate"]);
			m_fDeleted = 0 != __Global.__Current.NullToZero(rs["fDeleted"]);
			m_iOrder = __Global.__Current.NullToZero(rs["iOrder"]);
			// A new dictionary is made so keys from an earlier row do not linger.
			m_dictQueryFields = new WasabiDictionary<object>();
			foreach (Field fld in rs.Fields)
			{
				// Keys are lowercased, so callers must look up lowercase names.
				m_dictQueryFields[Strings.LCase(fld.Name)] = fld.ValueOrNull;
			}
			m_fLoaded = true;
			return true;
		}

		// -------------------------------------------------------------
		// Saving
		// -------------------------------------------------------------

		/// <summary>
		/// The reasons the record cannot be saved as it is: a blank name, or one longer than the
		/// column's 50 characters.
		/// </summary>
		[ProxyRequireRead]
		public DrataRaException[] CommitExceptions()
		{
			ArrayList list = new ArrayList();
			// A null name counts as blank, and the trimmed length is checked. For example, "  x  "
			// has a length of 1 and passes.
			string s = Strings.Trim(sStatus ?? "");
			if (s.Length == 0)
			{
				list.Add(new DrataRaException("sStatus is required."));
			}
			else if (s.Length > 50)
			{
				list.Add(new DrataRaException("sStatus exceeds the maximum length of 50 characters."));
			}
			// When the record is valid, this returns an empty array.
			return (DrataRaException[])list.ToArray(typeof(DrataRaException));
		}

		/// <summary>
		/// Inserts the record when ixStatus is -1 (taking the new id; a new status goes last in its
		/// category), else updates row ixStatus. Throws the first CommitExceptions reason.
		/// </summary>
		[ProxyRequireWrite, ProxyForceReload]
		public bool Commit()
		{
			DrataRaException[] rgex;
			CUpdateQuery update;
			CInsertQuery insert;
			// Only -1 or a positive id is accepted; 0 or -5 throws here before any validation.
			if (ixStatus < 1 && ixStatus != -1)
			{
				throw new ArgumentOutOfRangeException("ixStatus must either be a positive integer (to update an existing record) or -1 (to signal the insertion of a new record).");
			}
			rgex = CommitExceptions();
			if (rgex.Length > 0)
			{
				// Only the first reason is thrown, even when the list holds several.
				throw rgex[0];
			}
			// The trimmed name is stored, so the saved value matches the one that was checked.
			sStatus = Strings.Trim(sStatus);
			if (ixStatus == -1)
			{
				// On insert, any iOrder the caller set is overwritten by the value computed from
				// the category and fResolved.
				iOrder = __Global.__Current.RawStatusNextIOrder(ixCategory, fResolved);
				insert = new CInsertQuery("Status");
				insert.InsertString("sStatus", sStatus);
				insert.InsertInt("ixCategory", ixCategory);
				insert.InsertInt("fWorkDone", fWorkDone ? 1 : 0);
				insert.InsertInt("fResolved", fResolved ? 1 : 0);
				insert.InsertInt("fDuplicate", fDuplicate ? 1 : 0);
				insert.InsertInt("fDeleted", fDeleted ? 1 : 0);
				insert.InsertInt("iOrder", iOrder);
				// The new id is kept, so a later Commit on this object updates the row instead of
				// inserting another.
				ixStatus = insert.Execute();
			}
			else
			{
				update = new CUpdateQuery("Status");
				update.UpdateString("sStatus", sStatus);
				update.UpdateInt("ixCategory", ixCategory);
				update.UpdateInt("fWorkDone", fWorkDone ? 1 : 0);
				update.UpdateInt("fResolved", fResolved ? 1 : 0);
				update.UpdateInt("fDuplicate", fDuplicate ? 1 : 0);
				update.UpdateInt("fDeleted", fDeleted ? 1 : 0);
				// An update writes iOrder as held in memory, which is how SwapOrder saves a
				// swapped position.
				update.UpdateInt("iOrder", iOrder);
				update.AddWhere("ixStatus = @ixStatus");
				update.SetParamInt("ixStatus", ixStatus);
				update.Execute();
			}
			return true;
		}

		/// <summary>
		/// Marks the status deleted; a default status stops being the default.
		/// </summary>
		[ProxyRequireWrite]
		public bool Delete()
		{
			// This must run while fResolved still picks the right column, and before Commit saves
			// the deletion.
			ClearDefault();
			m_fDeleted = true;
			return Commit();
		}

		[ProxyRequireWrite]
		public bool Undelete()
		{
			// An already active status returns true without any database write.
			if (!m_fDeleted)
			{
				return true;
			}
			m_fDeleted = false;
			return Commit();
		}

		// -------------------------------------------------------------
		// Default status of the category
		// -------------------------------------------------------------
		private string DefaultColumn()
		{
			// Changing fResolved in memory changes which Category column the default methods read
			// and write.
			return fResolved ? "ixStatusDefault" : "ixStatusDefaultActive";
		}

		/// <summary>
		/// True when the category names this status its default (resolved or active, after the
		/// status's own kind).
		/// </summary>
		[ProxyRequireRead]
		public bool IsDefault()
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT " + DefaultColumn() + " FROM Category WHERE ixCategory = ?", "I");
			cmd.SetParam(1, ixCategory);
			// When ixStatus is not positive, the query never runs because of the short-circuit, so
			// an unsaved status is never reported as the default.
			return ixStatus > 0 && cmd.ExecuteScalarInt32() == ixStatus;
		}

		[ProxyRequireWrite]
		public void MakeDefault()
		{
			CUpdateQuery update = new CUpdateQuery("Category");
			// This overwrites whatever default the category had, without checking this status's id
			// or deleted flag.
			update.UpdateInt(DefaultColumn(), ixStatus);
			update.AddWhere("ixCategory = @ixCategory");
			update.SetParamInt("ixCategory", ixCategory);
			update.Execute();
		}

		/// <summary>
		/// Leaves the category without a default of this kind, if this status was it.
		/// </summary>
		[ProxyRequireWrite]
		public void ClearDefault()
		{
			CUpdateQuery update = new CUpdateQuery("Category");
			update.UpdateInt(DefaultColumn(), 0);
			update.AddWhere("ixCategory = @ixCategory");
			// The second condition makes the update do nothing when another status is the default.
			update.AddWhere(DefaultColumn() + " = @ixStatus");
			update.SetParamInt("ixCategory", ixCategory);
			update.SetParamInt("ixStatus", ixStatus);
			update.Execute();
		}

		// -------------------------------------------------------------
		// Order within the category
		// -------------------------------------------------------------

		/// <summary>
		/// Swaps places with the previous status of the same category and kind; the first one
		/// stays put.
		/// </summary>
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
			CSelectQuery query = new CSelectQuery("Status");
			CStatus other = new CStatus();
			RecordSet rs = null;
			int iOrderOther;
			FillQuery(query);
			query.AddWhere("Status.ixCategory = @ixCategory");
			query.AddWhere("Status.fResolved = @fResolved");
			query.AddWhere("Status.fDeleted = 0");
			// Only undeleted statuses of the same category and kind, with a strictly smaller or
			// larger iOrder, are candidates. Ties are never picked.
			query.AddWhere(fUp ? "Status.iOrder < @iOrder" : "Status.iOrder > @iOrder");
			// The nearest candidate is sorted first and Limit keeps only that one. For example,
			// with orders 10, 20 and 30, MoveUp on 30 finds 20.
			query.AddOrderBy(fUp ? "Status.iOrder DESC" : "Status.iOrder ASC");
			query.SetParamInt("ixCategory", ixCategory);
			query.SetParamInt("fResolved", fResolved ? 1 : 0);
			query.SetParamInt("iOrder", iOrder);
			query.Limit = 1;
			try
			{
				rs = query.GetCommand().Execute();
				if (!other.Load(rs))
				{
					// With no neighbour, the method returns and nothing changes, while the finally
					// block still closes the record set.
					return;
				}
			}
			finally
			{
				__Global.__Current.CloseRS(ref rs);
			}
			// The two values are exchanged. In the example, this status gets 20 and the other gets
			// 30.
			iOrderOther = other.iOrder;
			other.iOrder = iOrder;
			iOrder = iOrderOther;
			// If the neighbour's Commit throws, this record is not saved, although its iOrder in
			// memory has already been swapped.
			other.Commit();
			Commit();
		}

		// -------------------------------------------------------------
		// Proxies
		// -------------------------------------------------------------
		internal Plugins.Entity.CStatus GetProxy()
		{
			return WrapWithProxy(this);
		}

		internal static Plugins.Entity.CStatus WrapWithProxy(CStatus status)
		{
			// Readability and writability are evaluated once, for the current person, at the time
			// the status is wrapped.
			return new Plugins.Entity.CStatus(status, status.IsReadable(), status.IsWritable(), null);
		}
	}
}

/*
 * Returns recordsets of saved filters for different lists. ListPrivate and ListUsable run
 * hand-written SQL with a positional person id. ListShared and ListOwned start from CFilter's
 * select query and add conditions. Every list except ListOwned appends SQLVisibleFilterClauses.
 */
using System;
using ObdaLor.DrataRa.Database;
using Wasabi.Runtime.ADO;

namespace ObdaLor.DrataRa {

	class CFilterList {
		public CFilterList() {
		}
		
		public Wasabi.Runtime.ADO.RecordSet ListPrivate(Int32 ixPerson) {
			CCmd cmd = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;
			// The visibility clauses are appended right after the person condition, and fGlobal =
			// 0 then drops shared filters.
			cmd = __Global.__Current.GetCmd("  SELECT ixFilter,          sFilterName,          sView,          fGridView,          fFlatView,          fGlobal     FROM Filter    WHERE ixPerson = ? " + __Global.__Current.SQLVisibleFilterClauses() + 
				"     AND fGlobal = 0 ORDER BY sFilterName",
				"I");
			cmd.SetParam(1, ixPerson);
			rs = cmd.Execute();
			return rs;
		}
		
		public Wasabi.Runtime.ADO.RecordSet ListShared() {
			CFilter filter = null;
			CSelectQuery query = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;
			filter = new CFilter();
			query = filter.GetSelectQuery(false);
			query.AddWhere("Filter.fGlobal = 1");
			// Prefixing "1 = 1 " gives the appended fragment a complete condition to attach to, as
			// it has in the other queries. Wrapping it in DontValidate stops the builder from
			// checking this raw text.
			query.DontValidate(() =>
				query.AddWhere("1 = 1 " + __Global.__Current.SQLVisibleFilterClauses()));
			query.AddOrderBy("Filter.sFilterName");
			rs = query.GetCommand().Execute();
			return rs;
		}
		
		public Wasabi.Runtime.ADO.RecordSet ListOwned(Int32 ixPerson) {
			CFilter filter = null;
			CSelectQuery query = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;
			filter = new CFilter();
			query = filter.GetSelectQuery(false);
			// Unlike ListPrivate, this uses a named parameter and applies no visibility or fGlobal
			// filter, so it returns private and shared filters alike.
			query.AddWhere("Filter.ixPerson = @ixPerson");
			query.SetParamInt("ixPerson", ixPerson);
			query.AddOrderBy("Filter.sFilterName");
			rs = query.GetCommand().Execute();
			return rs;
		}
		
		public Wasabi.Runtime.ADO.RecordSet ListUsable(Int32 ixPerson) {
			CCmd cmd = null;
			Wasabi.Runtime.ADO.RecordSet rs = null;
			// Shared filters sort first (fGlobal DESC), then all by name; the visibility clauses
			// follow the bracketed OR, so they apply to both branches.
			cmd = __Global.__Current.GetCmd("  SELECT *     FROM Filter    WHERE (ixPerson = ?       OR fGlobal = 1) " + __Global.__Current.SQLVisibleFilterClauses() + "ORDER BY fGlobal DESC,          sFilterName ",
				"I");
			cmd.SetParam(1, ixPerson);
			rs = cmd.Execute();
			return rs;
		}
		
	}


}

/*
 * Builds and runs SQL queries over the FixFor table and returns RecordSets: one project's list, a
 * list across the user's projects, and bug counts per FixFor and category. Each method fills in
 * defaults for its optional arguments before it assembles the SQL. Filter clauses are appended as
 * text, while id values are bound as positional parameters. GetSummaryRow expects a record set
 * shaped like the output of Summary.
 */
namespace ObdaLor.DrataRa {
  using System;
  using System.Security.Cryptography;
  using System.Security.Principal;
  using System.Web;
  using Wasabi.Runtime;
  using Wasabi.Runtime.ADO;
  
  
  internal class CFixForList {
    private CFixForList() {}

    /// <summary>
    /// By default inactive rows are included and deleted ones are left out. The "I" signature
    /// matches the single ixProject parameter.
    /// </summary>
    internal static RecordSet ListNow(
      int ixProject,
      bool? fIncludeInactive /* NOVALUE */ = null,
      bool? fIncludeDeleted /* NOVALUE */ = null,
      string sOrderBy = null
    ) {
      string sql = null;
      CCmd cmd = null;
      RecordSet rs = null;
      
      if (fIncludeInactive == (bool?)(null)) {
        fIncludeInactive = true;
      }
      if (fIncludeDeleted == (bool?)(null)) {
        fIncludeDeleted = false;
      }
      if (sOrderBy == null) {
        sOrderBy = "FixFor.fInactive, FixFor.fDeleted, " + Database.Entity.CFixForQuery.DefaultOrderBy(null);
      }
      sql = "";
      // A plain assignment works here because sql was just set to empty, so the deleted clause
      // below appends after it.
      if (!fIncludeInactive.Value) {
        sql = " AND fInactive = 0 ";
      }
      if (!fIncludeDeleted.Value) {
        sql += " AND fDeleted = 0 " ;
      }
      cmd = __Global.__Current.GetCmd((("SELECT ixFixFor, sFixFor, fInactive, fDeleted, dt, dtStart, sStartNote, ixProject FROM FixFor WHERE ixProject = ? " + sql) + "ORDER BY " + sOrderBy), "I");
      cmd.SetParam(1, ixProject);
      rs = cmd.Execute(null);
      return rs;
    }

    internal static RecordSet ListAll(
      bool fIncludeInactive,
      int ixFixFor,
      bool? fIncludeDeleted /* NOVALUE */ = null,
      string sOrderBy = null
    ) {
      string sql = null;
      string sqlSig = null;
      CCmd cmd = null;
      RecordSet rs = null;
      
      if (fIncludeDeleted == (bool?)(null)) {
        fIncludeDeleted = false;
      }
      if (sOrderBy == null) {
        sOrderBy = "Project.sProject, FixFor.fInactive, FixFor.fDeleted, FixFor.dt, FixFor.sFixFor";
      }
      sql = "";
      sqlSig = "";
      // The filters are wrapped so that the given FixFor still matches even when it is inactive or
      // deleted. For example, fIncludeInactive false, deleted left at its default and ixFixFor 7
      // give " AND ( ( 1 = 1 AND FixFor.fInactive = 0 AND FixFor.fDeleted = 0 ) OR FixFor.ixFixFor
      // = ? )".
      if (!fIncludeInactive || !fIncludeDeleted.Value) {
        sql = " AND ( ( 1 = 1" ;
        if (!fIncludeInactive) {
          sql += " AND FixFor.fInactive = 0 ";
        }
        if (!fIncludeDeleted.Value) {
          sql += " AND FixFor.fDeleted = 0 " ;
        }
        sql += ")" ;
        if (ixFixFor > 0) {
          sql += " OR FixFor.ixFixFor = ? " ;
          sqlSig = "I" ;
        }
        sql += ")";
      }
      cmd = __Global.__Current.GetCmd(((((("SELECT ixFixFor, sFixFor, FixFor.fInactive AS fInactive, dt, dtStart, sStartNote, FixFor.fDeleted AS fDeleted, Project.ixProject AS ixProject, sProject FROM FixFor LEFT JOIN Project ON FixFor.ixProject = Project.ixProject WHERE FixFor.ixProject IN ( " + __Global.__Current.SQLUsersProjects(1, null)) + " )") + sql) + " ORDER BY ") + sOrderBy), sqlSig);
      // This must match the conditions that added the "?" above, so the parameter is bound only
      // when the placeholder exists.
      if ((!fIncludeInactive || !fIncludeDeleted.Value) && ixFixFor > 0) {
        cmd.SetParam(1, ixFixFor);
      }
      rs = cmd.Execute(null);
      return rs;
    }

    internal static RecordSet Summary() {
      RecordSet rs = null;
      
      // Rows are grouped by FixFor and category, and the ordering keeps each FixFor's category
      // rows together.
      rs = __Global.__Current.GetCmd(("\t  SELECT count(*) as n, " +
      "           FixFor.ixFixFor as ixFixFor, " +
      "           FixFor.sFixFor as sFixFor, " +
      "           FixFor.ixProject as ixProject, " +
      "\t\t     FixFor.dt as dt, " +
      "\t\t     Project.sProject as sProject, " +
      "\t\t     Bug.ixCategory as ixCategory " +
      "\t\tFROM ((((Bug INNER JOIN FixFor ON Bug.ixFixFor = FixFor.ixFixFor) INNER JOIN Area ON Bug.ixArea = Area.ixArea) INNER JOIN Category ON Bug.ixCategory = Category.ixCategory) LEFT JOIN Project ON FixFor.ixProject = Project.ixProject)      WHERE " + __Global.__Current.SummaryRowClauses() + "  GROUP BY FixFor.sFixFor, FixFor.ixFixFor, FixFor.dt, FixFor.ixProject, Category.iOrder, Bug.ixCategory, Project.sProject   ORDER BY FixFor.ixProject, FixFor.dt, FixFor.sFixFor, Category.iOrder ASC, Bug.ixCategory ASC"), "").Execute(null);
      return rs;
    }

    internal static void GetSummaryRow(
      RecordSet rs,
      ref int ixFixFor,
      ref string sFixFor,
      ref int[] rgn
    ) {
      // A null dt leaves just the name; otherwise the result is "name: date".
      if (rs[("dt")].IsNull) {
        sFixFor = (string)rs[("sFixFor")].Value;
      } else {
        sFixFor = (string)rs[("sFixFor")].Value + ": " + __Global.__Current.CTZsDateForFixForFromUTC((System.DateTime)rs[("dt")].Value);
      }
      __Global.__Current.UtilGetSummaryRow(rs, "ixFixFor", ref ixFixFor, ref rgn);
    }
  }
}

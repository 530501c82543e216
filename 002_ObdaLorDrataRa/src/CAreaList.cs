using System;
using System.Collections;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Lists of areas, for one project (Load) or all of them, as recordsets with the columns
	/// ixArea, sArea, ixProject, sProject, nType, cDoc, fDeleted, ixPersonOwner (null for the
	/// project's primary contact) and the owner's sPersonOwner, sEmail and sPhone, ordered by
	/// project and name.
	/// </summary>
	internal class CAreaList
	{
		private int ixProject = -1;

		/// <summary>The lists are of project ixProject's areas (-1: every project's).</summary>
		internal void Load(int ixProject)
		{
			this.ixProject = ixProject;
		}

		private static CSelectQuery Query()
		{
			CSelectQuery query = new CSelectQuery("Area");
			foreach (string sCol in new string[] { "ixArea", "sArea", "ixProject", "nType", "cDoc", "fDeleted" })
			{
				query.AddSelect("Area." + sCol + " AS " + sCol);
			}
			// Null where the area takes the project's primary contact (Area.ixPersonOwner -1).
			query.AddSelect("Person.ixPerson AS ixPersonOwner");
			query.AddSelect("Project.sProject AS sProject");
			query.AddSelect("Person.sFullName AS sPersonOwner");
			query.AddSelect("Person.sEmail AS sEmail");
			query.AddSelect("Person.sPhone AS sPhone");
			query.AddInnerJoin("Project", "Project.ixProject = Area.ixProject");
			query.AddLeftJoin("Person", "Person.ixPerson = Area.ixPersonOwner");
			query.AddOrderBy("Project.sProject, Area.sArea");
			return query;
		}

		/// <summary>
		/// The areas not deleted of the loaded project, or of every project when none is loaded.
		/// With fReadableOnly only those of projects the logged-on user may read; with
		/// fAddProject those plus the loaded project's.
		/// </summary>
		internal RecordSet ListNow(bool? fIncludeDeleted, bool? fReadableOnly, bool? fAddProject)
		{
			CSelectQuery query = Query();
			string sReadable = "Area.ixProject IN (" + __Global.__Current.SQLUsersProjects(ACLPermission.Read) + ")";
			// A deleted area is listed nowhere, the project page's list (fIncludeDeleted true) included.
			query.AddWhere("Area.fDeleted = 0 AND Project.fDeleted = 0");
			if (fAddProject == true)
			{
				query.AddWhere((fReadableOnly == true ? sReadable : "1 = 1") + " OR Area.ixProject = @ixProjectList");
				query.SetParamInt("ixProjectList", ixProject);
			}
			else
			{
				if (fReadableOnly == true) query.AddWhere(sReadable);
				if (ixProject > 0)
				{
					query.AddWhere("Area.ixProject = @ixProjectList");
					query.SetParamInt("ixProjectList", ixProject);
				}
			}
			return query.GetCommand().Execute();
		}

		/// <summary>The areas not deleted of the loaded project (or of all).</summary>
		internal int Count()
		{
			CCmd cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Area WHERE fDeleted = 0 AND (? < 1 OR ixProject = ?)", "II");
			cmd.SetParam(1, ixProject);
			cmd.SetParam(2, ixProject);
			return cmd.ExecuteScalarInt32(0);
		}

		/// <summary>The areas of the projects on which community user ixPerson has iPermission.</summary>
		internal RecordSet ListCommunityVisible(int iPermission, int ixPerson)
		{
			CSelectQuery query = Query();
			query.AddWhere("Area.fDeleted = 0 AND Project.fDeleted = 0");
			query.AddWhere("Area.ixProject IN (" + __Global.__Current.SQLCommunityUsersProjects(iPermission, ixPerson) + ")");
			return query.GetCommand().Execute();
		}

		/// <summary>The areas of the projects on which the logged-on user has iPermission, and area ixAreaExtra.</summary>
		internal RecordSet ListWithArea(int ixAreaExtra, int iPermission)
		{
			CSelectQuery query = Query();
			query.AddWhere("(Area.fDeleted = 0 AND Project.fDeleted = 0 AND Area.ixProject IN (" + __Global.__Current.SQLUsersProjects(iPermission) + ")) OR Area.ixArea = @ixAreaExtra");
			query.SetParamInt("ixAreaExtra", ixAreaExtra);
			return query.GetCommand().Execute();
		}

		/// <summary>The ids of the spam areas (type 3), with -1 so the list is never empty.</summary>
		internal string[] GetRgIxSpamArea()
		{
			ArrayList list = new ArrayList();
			RecordSet rs = __Global.__Current.GetCmd("SELECT ixArea FROM Area WHERE nType = 3").Execute();
			while (!rs.EOF)
			{
				list.Add(Conversion.CStr(rs["ixArea"].Value));
				rs.MoveNext();
			}
			__Global.__Current.CloseRS(ref rs);
			list.Add("-1");
			return (string[])list.ToArray(typeof(string));
		}
	}
}

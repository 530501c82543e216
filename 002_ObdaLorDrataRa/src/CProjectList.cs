using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// Lists of projects not deleted, by name, as recordsets with the columns ixProject, sProject,
	/// ixPersonOwner, sPersonOwner (the owner's name) and ixWorkflow.
	/// </summary>
	internal class CProjectList
	{
		private static CSelectQuery Query()
		{
			CSelectQuery query = new CSelectQuery("Project");
			query.AddSelect("Project.ixProject AS ixProject");
			query.AddSelect("Project.sProject AS sProject");
			query.AddSelect("Project.ixPersonOwner AS ixPersonOwner");
			query.AddSelect("Person.sFullName AS sPersonOwner");
			query.AddSelect("Project.ixWorkflow AS ixWorkflow");
			query.AddLeftJoin("Person", "Person.ixPerson = Project.ixPersonOwner");
			query.AddWhere("Project.fDeleted = 0");
			query.AddOrderBy("Project.sProject");
			return query;
		}

		/// <summary>The projects the logged-on user may read.</summary>
		internal RecordSet ListNow()
		{
			return ListWithProject(ACLPermission.Read, -1);
		}

		internal int Count()
		{
			CSelectQuery query = new CSelectQuery("Project");
			query.AddWhere("Project.fDeleted = 0");
			query.AddWhere("Project.ixProject IN (" + __Global.__Current.SQLUsersProjects(ACLPermission.Read) + ")");
			return query.Count();
		}

		/// <summary>The projects on which the logged-on user has iPermission, and project ixProjectExtra.</summary>
		internal RecordSet ListWithProject(int iPermission, int ixProjectExtra)
		{
			CSelectQuery query = Query();
			query.AddWhere("Project.ixProject IN (" + __Global.__Current.SQLUsersProjects(iPermission) + ") OR Project.ixProject = @ixProjectExtra");
			query.SetParamInt("ixProjectExtra", ixProjectExtra);
			return query.GetCommand().Execute();
		}

		/// <summary>The projects on which community user ixPerson has iPermission.</summary>
		internal RecordSet ListCommunityVisible(int iPermission, int ixPerson)
		{
			CSelectQuery query = Query();
			// The sections from the permissions themselves (SQLCommunityUsersProjects is made from
			// this list).
			query.AddWhere("Project.ixProject IN (" + __Global.__Current.GetPermissionManager().UnsafeGetSectionIDsForPersonImpl(ACLSection.Project, ixPerson, iPermission) + ")");
			return query.GetCommand().Execute();
		}

		/// <summary>The projects that take cases from anyone (the public group may write).</summary>
		internal RecordSet ListPublic()
		{
			CSelectQuery query = Query();
			query.DontValidate(() => query.AddWhere("Project.ixProject IN (SELECT ACL.ixProject FROM ACL WHERE ACL.ixPermissionGroup = @ixPublic AND ACL.iPermission >= @iWrite)"));
			query.SetParamInt("ixPublic", CPermissionCollection.PUBLIC);
			query.SetParamInt("iWrite", ACLPermission.Write);
			return query.GetCommand().Execute();
		}
	}
}

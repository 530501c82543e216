// [AspectOf.Optional] (CTagAssociation.cs) is the interop Optional attribute.
global using AspectOf = System.Runtime.InteropServices;
using System;
using Wasabi.Runtime;

namespace ObdaLor.DrataRa
{
	/// <summary>
	/// The ACL levels of a discussion group (and the levels CPermissionManager clamps to):
	/// the same numbers as ACLPermission.
	/// </summary>
	internal enum DiscussPermission
	{
		None = ACLPermission.None,
		Read = ACLPermission.Read,
		Edit = ACLPermission.Write,
		Manage = ACLPermission.Administer
	}

	/// <summary>
	/// The ixPerson values CPermissionManager takes besides real people: -1 is nobody signed on
	/// (GetPersonID), -2 the person without an account that the maintenance service and the
	/// upgrade run as (CPerson.GetMaintenanceServicePerson). 0 is no person.
	/// </summary>
	internal enum ParameterIxPerson
	{
		DefaultLogon = -1,
		Anonymous = -2
	}

	/// <summary>ACL levels under the names the case and project pages use.</summary>
	internal static class Permission
	{
		public const int Read = ACLPermission.Read;
		public const int Write = ACLPermission.Write;
		// Submitting a case to a project takes write access (CProject.fAllowCommunitySubmit).
		public const int Submitter = ACLPermission.Write;
	}

	internal static class ProjectPermission
	{
		public const int View = ACLPermission.Read;
	}

	// What GetPersonIDsForPerson returns at each index: who the person sees, who they may assign.
	internal enum GetPeopleIDsResult
	{
		visible = 0,
		assignable = 1
	}

	// The level a change to a section's ACL rows asks for.
	internal static class GetDesiredPermission
	{
		public const int FOR_DELETE = ACLPermission.Administer;
	}

	// The level SQLUsersProjects takes for the projects a person can see.
	internal static class UAP
	{
		public const int CanSeeProject = ACLPermission.Read;
	}

	internal partial class __Global
	{
		/// <summary>
		/// Whether ixPerson may work on (track time against) case ixBug: 1 yes; -1 no such case;
		/// -4 no permission on its project; -2 the case is closed; -3 it has no estimate yet.
		/// </summary>
		internal int CanWorkOn(int ixPerson, int ixBug)
		{
			CBug bug = new CBug();
			if (!bug.LoadNonEditable(Conversion.CStr(ixBug)) || bug.fDeleted) return -1;
			if (!PersonHasPermission(ixPerson, bug.ixProject, ACLSection.Project, ACLPermission.Read)) return -4;
			if (!bug.fOpen) return -2;
			if (bug.hrsCurrEst <= 0) return -3;
			return 1;
		}

		/// <summary>
		/// Whether people not logged on may submit cases to project ixProject (-1: to some
		/// project): the public group has write access to it and it is not deleted.
		/// </summary>
		internal bool AllowPublicSubmission(int ixProject)
		{
			CCmd cmd = GetCmd("SELECT COUNT(*) FROM ACL INNER JOIN Project ON ACL.ixProject = Project.ixProject WHERE ACL.ixPermissionGroup = ? AND ACL.iPermission >= ? AND Project.fDeleted = 0" + (ixProject == -1 ? "" : " AND Project.ixProject = ?"), ixProject == -1 ? "II" : "III");
			cmd.SetParam(1, CPermissionCollection.PUBLIC);
			cmd.SetParam(2, ACLPermission.Write);
			if (ixProject != -1) cmd.SetParam(3, ixProject);
			return cmd.ExecuteScalarInt32(0) > 0;
		}

		/// <summary>What a discussion group page shows when the group cannot be read.</summary>
		internal void DiscussNotAccessible(int ixDiscussGroup)
		{
			Response.Write("<p>" + FB_DISCUSS_NONE_ACCESSIBLE + "</p>");
		}
	}
}

/*
 * Reads and writes the ACL table, where rows written by UpdatePermissionValue grant one
 * iPermission level on one section (a project, wiki or discuss group) to either one person or one
 * permission group. Writes go through SetPermissionForPerson or SetPermissionForGroup, which clamp
 * the level and end in UpdatePermissionValue; that method deletes the matching row and inserts a
 * new one when the level is positive. Reads build CSelectQuery objects that union a person's
 * direct rows, the rows of their groups and the rows of their default group, then take the highest
 * level per section. The string helpers turn those results into comma lists that end in -1. A
 * per-instance dictionary caches each viewer's visible people for CanSee, and a fragment cache
 * keyed by language and person holds the visible and assignable person lists.
 */
using System;
using System.Collections;
using Wasabi.Runtime;
using Strings = Wasabi.Runtime.Strings;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Functional;
using ObdaLor.Core;
using ObdaLor.DrataRa.Database;
namespace ObdaLor.DrataRa {
	internal class CPermissionManager {
		/// <summary>
		/// Maps a viewer's person ID, as a string, to that viewer's visible IDs, which are
		/// separated and wrapped by '|'. CanSee fills it lazily and nothing here clears it, so
		/// entries last as long as this instance.
		/// </summary>
		private WasabiDictionary<string> __CanSee_cacheCanSee;
		
		/// <summary>
		/// Stays false until CanSee first runs and creates the dictionary, so no other member may
		/// read the cache before that.
		/// </summary>
		private bool __CanSee_cacheCanSee_inited;
		
		public CPermissionManager(

		) {
			
		}

		// If the permission for a section is missing, then that section does not grant permission.
		public void SetPermissionForAllWhereMissing(int iPermission)
		{
			// Covers the three section kinds in turn; each call returns at once unless the current
			// user is an administrator.
			SetPermissionForAllSectionWhereMissing(ACLSection.Project, iPermission);
			SetPermissionForAllSectionWhereMissing(ACLSection.Wiki, iPermission);
			SetPermissionForAllSectionWhereMissing(ACLSection.DiscussGroup, iPermission);
		}
		/// <summary>
		/// Finds each row of the section's own table whose ID appears in no ACL row, whether for a
		/// person or a group, and grants iPermission on it to the IxHavePermProject group. For a
		/// section name of Wiki the SQL reads SELECT ixWiki AS ix FROM Wiki WHERE NOT ixWiki IN
		/// (SELECT ixWiki FROM ACL).
		/// </summary>
		private void SetPermissionForAllSectionWhereMissing(ACLSection aclSect, int iPermission)
		{
			String sSectionName;
			CCmd cmdSectionsMissingPermission;
			RecordSet rsSectionsMissingPermission;
			
			// Only the global administrator flag lets this run; any other caller gets a silent
			// return and no error.
			if (! __Global.__Current.g_fAdmin)
			{
				return;
			}
			
			sSectionName = __Global.__Current.NameFromACLSection(aclSect);

			cmdSectionsMissingPermission
				= __Global.__Current.GetCmd("SELECT ix"
				+ sSectionName
				+ " AS ix FROM "
				+ sSectionName
				+ " WHERE NOT ix"
				+ sSectionName
				+ " IN (SELECT ix"
				+ sSectionName
				+ " FROM ACL)",
				"");

			rsSectionsMissingPermission = cmdSectionsMissingPermission.Execute();

			while (! rsSectionsMissingPermission.EOF)
			{
				// Goes through SetPermissionForGroup, so the grant is clamped by the non-community
				// rule, and on wikis and discuss groups it may lower the community group's level
				// if that level is higher.
				SetPermissionForGroup(aclSect,
				                      CPermissionGroup.IxHavePermProject,
				                      __Global.__Current.NullToZero(rsSectionsMissingPermission["ix"]),
				                      iPermission);

				rsSectionsMissingPermission.MoveNext();
			}

			__Global.__Current.CloseRS(ref rsSectionsMissingPermission);
 		}

		
		/// <summary>
		/// Returns one person's effective level on one section, with checks in a fixed order.
		/// Administrators get 3 and virtual users get 1 before any ACL lookup. Community users get
		/// 0 on any section kind other than wikis and discuss groups. Everyone else gets the
		/// highest ACL level from UnsafeQueryForPersonImpl.
		/// </summary>
		public int QueryForPerson(
			ACLSection aclSect,
			int ixSection,
			int ixPerson
		)
		{
			int iReturn;
			
			if (__Global.__Current.IsAdmin(ixPerson))
			{
				iReturn = 3;
			}
			else if (__Global.__Current.IsVirtualUser(ixPerson))
			{
				iReturn = 1;
			}
			else
			{
				if (DenySectionToCommunity(aclSect)
					&& __Global.__Current.IsCommunityUser(ixPerson))
				{
					iReturn = 0;
				}
				else
				{
					iReturn = UnsafeQueryForPersonImpl(aclSect, ixSection, ixPerson);
				}
			}

			return iReturn;
		}

		/// <summary>
		/// Runs the query from GetSectionIDsForPersonQuery with a minimum of 1 and narrows it to
		/// one section ID; if no row matches, the result is 0. It skips QueryForPerson's community
		/// check, so a community user gets whatever their ACL rows give.
		/// </summary>
		internal int UnsafeQueryForPersonImpl(
			ACLSection aclSect,
			int ixSection,
			int ixPerson
		)
		{
			CSelectQuery query;
			RecordSet rowRecord;
			int iHighestPermissionDirect;
			int iReturn;

			query = GetSectionIDsForPersonQuery(aclSect,
																				ixPerson,
																				1); // minimum permission 1
			// UACL is the alias under which GetSectionIDsForPersonQuery joins its union for normal
			// users; each branch of that union exposes the section ID as ixSection.
			query.AddWhere("UACL.ixSection = @ixSection");
			query.SetParamInt("ixSection", ixSection);
			
			rowRecord = query.GetCommand().Execute();
			
			iHighestPermissionDirect = 0;

			// No row means the person has no level of at least 1 here, so the result stays 0.
			if (! rowRecord.EOF)
			{
				iHighestPermissionDirect
					=	__Global.__Current.NullToZero(rowRecord["iPermission"]);
			}
			
			__Global.__Current.CloseRS(ref rowRecord); 
			
			iReturn = iHighestPermissionDirect;

			return iReturn;
		}

		/// <summary>
		/// Reads only rows keyed on this person. It ignores groups and the default group, does not
		/// treat administrators or virtual users specially, and does not drop levels above Manage
		/// as the union queries do.
		/// </summary>
		internal int QueryForPersonDirectOnly (
			ACLSection aclSection,
			int ixSection,
			int ixPerson
		) 
		{
			CCmd cmd;
			int iPermission;

			cmd = __Global.__Current.GetCmd("SELECT MAX(iPermission) FROM ACL WHERE ixPerson = ? AND ix{0} = ?"
				.FormatString(__Global.__Current.NameFromACLSection(aclSection)), "II");
			cmd.SetParam(1, ixPerson);
			cmd.SetParam(2, ixSection);
			
			iPermission = cmd.ExecuteScalarInt32(0);
			
			return iPermission;
		}
		
		/// <summary>
		/// Returns the highest level that ACL rows give this exact group on this section, or 0.
		/// SetPermissionForGroup uses it to compare neighbouring tiers before it writes.
		/// </summary>
		internal int QueryForGroup (   
			ACLSection aclSect,
			int ixSection,
			int ixPermissionGroup
		)
		{
			CSelectQuery query;
			string sSectionName;
			RecordSet rsPermission;
			int iHighestPermission;
			int iReturn;

			query = new CSelectQuery("ACL");

			sSectionName = __Global.__Current.NameFromACLSection(aclSect); // "Project", "Wiki" or "DiscussGroup"
			
			query.AddWhere("ix{0} = @ixSection".FormatString(sSectionName));
			query.SetParamInt("ixSection", ixSection);
			
			query.AddWhere("ixPermissionGroup = @ixPermissionGroup");
			query.SetParamInt("ixPermissionGroup", ixPermissionGroup);
			
			// An aggregate without GROUP BY returns one row even when nothing matches, holding a
			// NULL level, so the value goes through NullToZero rather than relying on EOF.
			query.AddSelect("MAX(iPermission) AS iPermission");
			
			rsPermission = query.GetCommand().Execute();
			iHighestPermission = 0;
			
			if (! rsPermission.EOF)
			{
				iHighestPermission
					= __Global.__Current.NullToZero(rsPermission["iPermission"]);
			}

			__Global.__Current.CloseRS(ref rsPermission);
			
			iReturn = iHighestPermission;

			return iReturn;
		}

		/// <summary>
		/// Removes every ACL row for one section, for persons and groups alike. It does this only
		/// when the current security token asserts delete rights on that section; otherwise it
		/// returns with nothing changed.
		/// </summary>
		public void CleanSection(
			ACLSection aclSect,
			int ixSection
		) 
		{
			CCmd cmd;
			if (!__Global.__Current.GetSecurityToken().Assert(aclSect, ixSection, GetDesiredPermission.FOR_DELETE))
			{
				return;
			}			
			cmd = __Global.__Current.GetCmd("DELETE FROM ACL WHERE ix{0} = ?"
				.FormatString(__Global.__Current.NameFromACLSection(aclSect)), "I");
			cmd.SetParam(1, ixSection);
			cmd.ExecuteNonQuery();
		}
		
		
		/// <summary>
		/// Deletes one person's direct rows; rows held by their groups stay. The current user must
		/// be an administrator and the ID must be positive, so special IDs at or below 0 are never
		/// cleared here.
		/// </summary>
		public void CleanPerson(
			int ixPerson
		)
		{
			CCmd cmd;

			if (! __Global.__Current.IsAdmin() || (ixPerson <= 0))
			{
				return;
			}

			cmd = __Global.__Current.GetCmd("DELETE FROM ACL WHERE ixPerson = ?", "S");
			cmd.SetParam(1, ixPerson);
			cmd.ExecuteNonQuery();
		}
				
		/// <summary>
		/// Binds all five key columns, so the delete in UpdatePermissionValue hits only the row for
		/// that exact combination, with 0 in the unused columns.
		/// </summary>
		private void SetACLParams(
			CDeleteQuery query,
			int ixPerson,
			int ixPermissionGroup,
			int ixDiscussGroup,
			int ixWiki,
			int ixProject
		)
		{
			query.SetParamInt("ixPerson", ixPerson);
			query.SetParamInt("ixPermissionGroup", ixPermissionGroup);
			query.SetParamInt("ixDiscussGroup", ixDiscussGroup);
			query.SetParamInt("ixWiki", ixWiki);
			query.SetParamInt("ixProject", ixProject);
		}
		
		/// <summary>
		/// Replaces the ACL row for one holder on one section. The holder must be exactly one of
		/// person or group, and the section exactly one of discuss group, wiki or project, with
		/// unused IDs set to 0. Any other combination returns false and writes nothing. A valid
		/// call deletes the matching row, then inserts a new one only for a positive level.
		/// Example: person 7, group 0, wiki 12, level 2 deletes the row keyed (7, 0, 0, 12, 0) in
		/// SetACLParams order and inserts it again at level 2.
		/// </summary>
		private bool UpdatePermissionValue(
			int iPermission,
			int ixPerson,
			int ixPermissionGroup,
			int? ixDiscussGroup_optional,
			int? ixWiki_optional,
			int? ixProject_optional
		) 
		{
			CDeleteQuery query;
			CInsertQuery insert;
			bool fReturn;
			
			// Null means that section kind is unused, and it becomes 0, the value the ACL columns
			// hold when unused.
			if (ixDiscussGroup_optional == null)
			{
				ixDiscussGroup_optional = 0;
			}
			
			if (ixWiki_optional == null)
			{
				ixWiki_optional = 0;
			}
			
			if (ixProject_optional == null)
			{
				ixProject_optional = 0;
			}

			// A row belongs to one holder only, so a person and a group together are refused.
			if (ixPerson != 0 && ixPermissionGroup != 0)
			{
				fReturn = false;
			}
			else if (ixPerson == 0 && ixPermissionGroup == 0)
			{
				fReturn = false;
			}
			else if (ixDiscussGroup_optional == 0 && ixWiki_optional == 0 && ixProject_optional == 0)
			{
				fReturn = false;
			}
			else if (ixDiscussGroup_optional != 0 &&
					 (ixWiki_optional != 0 || ixProject_optional != 0))
			{
				fReturn = false;
			}
			else if (ixWiki_optional != 0 &&
					 (ixDiscussGroup_optional != 0 || ixProject_optional != 0))
			{
				fReturn = false;
			}
			else if (ixProject_optional != 0 &&
					 (ixWiki_optional != 0 || ixDiscussGroup_optional != 0))
			{
				fReturn = false;
			}
			else
			{
				query = new CDeleteQuery("ACL");
				query.AddWhere("ixPerson = @ixPerson AND ixPermissionGroup = @ixPermissionGroup AND ixDiscussGroup = @ixDiscussGroup AND ixWiki = @ixWiki AND ixProject = @ixProject");
				SetACLParams(query, ixPerson, ixPermissionGroup, ixDiscussGroup_optional.Value, ixWiki_optional.Value, ixProject_optional.Value);
				query.Execute();
				
				// A level of 0 or below leaves the row deleted, which is how a grant is revoked.
				if (iPermission > 0)
				{
					insert = new CInsertQuery("ACL");
					insert.InsertInt("ixPerson", ixPerson);
					insert.InsertInt("ixPermissionGroup", ixPermissionGroup);
					insert.InsertInt("ixDiscussGroup", ixDiscussGroup_optional.Value);
					insert.InsertInt("ixWiki", ixWiki_optional.Value);
					insert.InsertInt("ixProject", ixProject_optional.Value);
					insert.InsertInt("iPermission", iPermission);
					insert.Execute();
				}

				// True once the key is valid, whether or not a row was inserted; callers in this
				// class discard the result.
				fReturn = true;
			}

			return fReturn;
		}

		/// <summary>
		/// Puts the section ID into the column for its kind and passes null for the other two,
		/// which become 0. An ACLSection value other than these three writes nothing.
		/// </summary>
		private void SetPermissionForAny(
			ACLSection aclSect,
			int ixPerson,
			int ixPermissionGroup,
			int ixSection,
			int iPermission
		)
		{
			if (aclSect == ACLSection.DiscussGroup)
			{
				UpdatePermissionValue(iPermission, ixPerson, ixPermissionGroup, ixSection, null, null);
			}
			if (aclSect == ACLSection.Wiki)
			{
				UpdatePermissionValue(iPermission, ixPerson, ixPermissionGroup, null, ixSection, null);
			}
			if (aclSect == ACLSection.Project)
			{
				UpdatePermissionValue(iPermission, ixPerson, ixPermissionGroup, null, null, ixSection);
			}
		}

		/// <summary>
		/// Caps a level at Edit for community holders and at Manage for everyone else. Values below
		/// None pass through unchanged, as do values already inside the cap.
		/// </summary>
		private int ClampPermission(int iPermission, bool fCommunity)
		{
			int iReturn;


			if (iPermission < (int)DiscussPermission.None)
			{
				iReturn = iPermission;
			}
			else if (fCommunity && iPermission > (int)DiscussPermission.Edit)
			{
				iReturn = (int)DiscussPermission.Edit;
			}
			else if (iPermission > (int)DiscussPermission.Manage)
			{
				iReturn = (int)DiscussPermission.Manage;
			}
			else iReturn = iPermission;
			
			return iReturn;
		}

		/// <summary>
		/// Writes a person's direct level after clamping it by that person's community flag. It
		/// skips, silently, any ID for which GetPerson gives null and any virtual person.
		/// </summary>
		public void SetPermissionForPerson(
			ACLSection aclSect,
			int ixPerson,
			int ixSection,
			int iPermission
		) 
		{
			CPerson person;

			person = CPerson.GetPerson(ixPerson);
			
			if (person != null)
			{
				if (! person.fVirtual)
				{
					iPermission = ClampPermission(iPermission, person.fCommunity);
					SetPermissionForAny(aclSect, ixPerson, 0, ixSection, iPermission);
				}
			}
		}
		
		/// <summary>
		/// Writes a group's level while keeping the built-in tiers ordered: anonymous stays at or
		/// below community, and outside projects community stays at or below the project group.
		/// Raising a lower tier above its neighbour first raises the neighbour, and lowering a
		/// higher tier below its neighbour first lowers it. Each of these is a recursive call that
		/// applies the same rule and its own clamp. Example on a wiki: setting anonymous to 2 while
		/// community holds 1 first sets community to 2, which in turn raises the project group if
		/// it is below 2.
		/// </summary>
		public void SetPermissionForGroup(
			ACLSection aclSect,
			int ixPermissionGroup,
			int ixSection,
			int iPermission
		) 
		{
			Sub<int, int> SetSimilarPermission;
			CPermissionGroup group;
			

			// Compares against the neighbour's stored level, so a tier already in order is left
			// alone. Lower and higher always differ, so at most one branch runs for a given group.
			SetSimilarPermission = delegate (int ixPermissionGroupLower, int ixPermissionGroupHigher)
			{
				if (ixPermissionGroup == ixPermissionGroupLower
				   && QueryForGroup(aclSect, ixSection, ixPermissionGroupHigher) < iPermission)
				{
					SetPermissionForGroup(aclSect,
					                      ixPermissionGroupHigher,
					                      ixSection,
					                      iPermission);
				}

				if (ixPermissionGroup == ixPermissionGroupHigher
				   && QueryForGroup(aclSect, ixSection, ixPermissionGroupLower) > iPermission)
				{
					SetPermissionForGroup(aclSect,
					                      ixPermissionGroupLower,
					                      ixSection,
					                      iPermission);
				}
			};

			SetSimilarPermission(CPermissionGroup.IxHavePermAnonymous,
			                     CPermissionGroup.IxHavePermCommunity);
				
			// Projects skip the community-to-project link, so only anonymous and community are
			// kept in order there.
			if (aclSect != ACLSection.Project)
			{
				SetSimilarPermission(CPermissionGroup.IxHavePermCommunity,
				                     CPermissionGroup.IxHavePermProject);
			}
			
			// Used only for groups other than the three built-in tiers; if Load returns false, the
			// call ends without writing.
			group = new CPermissionGroup(null, null);
			
			if (ixPermissionGroup == CPermissionGroup.IxHavePermAnonymous
				|| ixPermissionGroup == CPermissionGroup.IxHavePermCommunity)
			{
				iPermission = ClampPermission(iPermission, true);
			}
			else
			{
				if (ixPermissionGroup == CPermissionGroup.IxHavePermProject)
				{
					iPermission = ClampPermission(iPermission, false);
				}
				else
				{
					if (group.Load(ixPermissionGroup))
					{
						iPermission = ClampPermission(iPermission, group.fCommunity);
					}
					else
					{
						return;
					}
				}
			}
			
			SetPermissionForAny(aclSect, 0, ixPermissionGroup, ixSection, iPermission);
		}

		/// <summary>
		/// Based on GetSectionsForPersonQuery, but here we get all people who have permission to one
		///  particular section, specified by aclSection. This way we avoid collecting extra
		///  data, specially for secure cases such as HTMLIndexer.
		/// </summary>
		internal CSelectQuery GetPeopleWithOrAboveQuery(
			ACLSection aclSect,
			int ixSection,
			int iPermission
		)
		{
			// Builds, but does not run, a Person query for everyone who reaches iPermission on one
			// section. It covers people with direct rows, members of any group that has a row, and
			// all administrators; the union is joined back to Person on ixPerson.
			string sSectionName;
			Sub<CSelectQuery> AddSectionWhere;
			
			CSelectQuery iUACL, jUACL,
				adminQuery,
				outerQuery;
			
			// Person Permission
			
			sSectionName = __Global.__Current.NameFromACLSection(aclSect);
	
			// Both ACL branches share this filter: the level must lie between iPermission and
			// Manage, and the section ID is bound as a parameter.
			AddSectionWhere = delegate(
				CSelectQuery uQuery
			) {
				uQuery.AddWhere("ACL.iPermission >= @iPermission");
				uQuery.AddWhere("ACL.iPermission <= " + (int)DiscussPermission.Manage);
				uQuery.SetParamInt("iPermission", iPermission);
				
				uQuery.AddWhere(
					"ACL.ix{0} = @ixSection".FormatString(sSectionName)
				);
				uQuery.SetParamInt("ixSection", ixSection);
			};
	
			// select in the ACL the individual per-person permissions
			iUACL = new CSelectQuery("ACL");
				iUACL.AddSelect("ACL.ixPerson As ixPerson");
			AddSectionWhere(iUACL);
			
		 	// select in the ACL the group permissions
			jUACL = new CSelectQuery("ACL");
			jUACL.AddInnerJoin("PermissionGroup", "ACL.ixPermissionGroup = PermissionGroup.ixPermissionGroup");
			jUACL.AddInnerJoin("PermissionGroupMember", "PermissionGroup.ixPermissionGroup = PermissionGroupMember.ixPermissionGroup");
				jUACL.AddSelect("PermissionGroupMember.ixPerson AS ixPerson");
			AddSectionWhere(jUACL);
			
		 	// select for the admins
			adminQuery = new CSelectQuery("Person");
				adminQuery.AddSelect("ixPerson");
				adminQuery.AddWhere("fAdministrator = 1");
			
		 	// union of the three
			iUACL.AddUnion(jUACL);
			// Administrators are included whatever the section or level.
			iUACL.AddUnion(adminQuery);
			
		 	// apply all this back to two-tier
			outerQuery = new CSelectQuery("Person");
				outerQuery.AddInnerJoinSelect(iUACL, "UACL", "Person.ixPerson = UACL.ixPerson");
			
			return outerQuery;
		}

		/// <summary>
		/// Builds one person's per-section level query, with the columns ixSection and iPermission.
		/// Administrators get every section of the kind at Manage and virtual users every section
		/// at Read, with no ACL lookup and no minimum applied. Anyone else gets the union of their
		/// direct rows, their groups' rows and their default group's rows, each capped at Manage.
		/// That union is joined back to ACL by ixACL, grouped per section to the highest level and
		/// filtered to at least iMinPermission.
		/// </summary>
		private CSelectQuery GetSectionIDsForPersonQuery(
			ACLSection aclSect,
			int ixPerson,
			int iMinPermission
		)
		{
			string sSectionName;

			sSectionName = __Global.__Current.NameFromACLSection(aclSect);

			// Throws ArgumentException before any query is built for nonpositive IDs other than
			// DefaultLogon and Anonymous.
			AssertCanQueryIxPerson(ixPerson);
			
			if (__Global.__Current.IsAdmin(ixPerson))
			{
				CSelectQuery adminQuery;

				adminQuery	= new CSelectQuery(sSectionName);
					adminQuery.AddSelect("ix" + sSectionName + " AS ixSection");
					adminQuery.AddSelect((int)DiscussPermission.Manage + " AS iPermission ");				

				return adminQuery;
			}

			if (__Global.__Current.IsVirtualUser(ixPerson))
			{
				CSelectQuery virtualQuery;
				
				virtualQuery = new CSelectQuery(sSectionName);
					virtualQuery.AddSelect("ix" + sSectionName + " AS ixSection");
					virtualQuery.AddSelect((int)DiscussPermission.Read + " AS iPermission ");				

				return virtualQuery;
			}
			else
			{
				Sub<CSelectQuery> SetPermissionLimitOnQuery;
				CSelectQuery individualPermissionsForDefaultGroupQuery,
					acl,
					groupPermissionsQuery,
					selectedFromUACL,
					query;
				
				// Each branch exposes the section column and ixACL. ixACL is the key that joins
				// back to ACL in the outer query, and rows above Manage drop out of every branch.
				SetPermissionLimitOnQuery = delegate(
					CSelectQuery node
				) {
					node.AddSelect("ix" + sSectionName + " AS ixSection");
					node.AddSelect("ACL.ixACL");
					node.AddWhere("ACL.iPermission <= " + (int)DiscussPermission.Manage);
				};
				
				// individual permissions of the user
				acl = new CSelectQuery("ACL");
					acl.AddInnerJoin("Person", "ACL.ixPerson = Person.ixPerson");
				
				acl.AddWhere("ACL.ixPerson = @ixPerson");
				acl.SetParamInt("ixPerson", ixPerson);
				
				SetPermissionLimitOnQuery(acl);
				
				// permissions of the groups the user belongs to
				groupPermissionsQuery = new CSelectQuery("ACL");
				groupPermissionsQuery.AddInnerJoinSelect(CPermissionGroup.ListPermissionGroupIDsQuery(ixPerson),
				                                         "JPermissionGroup",
				                                         "ACL.ixPermissionGroup = JPermissionGroup.ixPermissionGroup");
				groupPermissionsQuery.SetParamInt("ixPerson", ixPerson);
				
				SetPermissionLimitOnQuery(groupPermissionsQuery);
				
				// permissions of the user's default permission group
				individualPermissionsForDefaultGroupQuery = new CSelectQuery("ACL");
					// GetDefaultGroup gives the project group for normal users, the community
					// group for community users and the anonymous group otherwise, so each person
					// inherits the grants of that tier.
					individualPermissionsForDefaultGroupQuery.AddWhere(
						"ACL.ixPermissionGroup = @ixDefaultPermissionGroup"
					);
					individualPermissionsForDefaultGroupQuery.SetParamInt(
						"ixDefaultPermissionGroup",
						GetDefaultGroup(ixPerson)
					);
					
				SetPermissionLimitOnQuery(individualPermissionsForDefaultGroupQuery);
				
				acl.AddUnion(groupPermissionsQuery);
				acl.AddUnion(individualPermissionsForDefaultGroupQuery);
				
				selectedFromUACL = new CSelectQuery("ACL");
					selectedFromUACL.AddSelect("ACL.ix" + sSectionName + " AS ixSection");

				selectedFromUACL.AddGroupBy("ACL.ix" + sSectionName);
					selectedFromUACL.AddSelect("MAX(ACL.iPermission) AS iPermission");
					// Joining on ixACL ties each union row back to its ACL row, so grouping by the
					// section column takes the MAX across all three sources. Example: a direct
					// level 1 and a group level 2 on project 5 give one row, with ixSection 5 and
					// iPermission 2.
					selectedFromUACL.AddInnerJoinSelect(acl,
					                                    "UACL", "ACL.ixACL = UACL.ixACL");
				selectedFromUACL.AddWhere("iPermission >= @iMinPermission");
				selectedFromUACL.SetParamInt("iMinPermission", iMinPermission);
				
				query = selectedFromUACL;
				
				return query;
			} 
		}
		
		/// <summary>
		/// Joins the ID query onto the section's own table under the alias SectionID, so only
		/// sections the person reaches at iMinPermission remain. Callers add their own selects and
		/// filters, as RawGetPersonIDsForPerson does.
		/// </summary>
		public CSelectQuery GetSectionsForPersonQuery(
			ACLSection aclSect,
			int ixPerson,
			int iMinPermission
		)
		{
			string sSectionName;
			CSelectQuery sectionIDsForPersonQuery,
				querySectionSelectedForPerson,
				query;

			sSectionName = __Global.__Current.NameFromACLSection(aclSect);
			
			sectionIDsForPersonQuery
				= GetSectionIDsForPersonQuery(aclSect,
				                              ixPerson,
				                              iMinPermission);
			
			querySectionSelectedForPerson = new CSelectQuery(sSectionName);
			querySectionSelectedForPerson
				.AddInnerJoinSelect(sectionIDsForPersonQuery, "SectionID",
				                    sSectionName + ".ix" + sSectionName + " = SectionID.ixSection");
			
			query = querySectionSelectedForPerson;
			
			return query;
		}
		
		/// <summary>
		/// Runs the ID query and returns the IDs as a comma list that always ends in -1, so it can
		/// go straight into an SQL IN list even when empty. Example: sections 4 and 9 give
		/// "4,9,-1", and no sections give "-1".
		/// </summary>
		internal string UnsafeGetSectionIDsForPersonImpl(
			ACLSection aclSect,
			int ixPerson,
			int iMinPermission
		) 
		{
			CCmd cmd;
			RecordSet rowRecord;
			string sListOfIDs;

			cmd = GetSectionIDsForPersonQuery(
				aclSect,
				ixPerson,
				iMinPermission
			)
			.GetCommand();

			rowRecord = cmd.Execute();

			// Starting from null is harmless, because C# string concatenation treats null as
			// empty, so no rows still gives "-1".
			sListOfIDs = null;
						
			while (! rowRecord.EOF)
			{
				sListOfIDs
					+= __Global.__Current.NullToZero(rowRecord["ixSection"])
					+ ",";
				rowRecord.MoveNext();
			}

			__Global.__Current.CloseRS(ref rowRecord);
			
			sListOfIDs = sListOfIDs + "-1";

			return sListOfIDs;
		}
		
		/// <summary>
		/// Wikis and discuss groups always run the lookup. For other section kinds, a person whom
		/// IsNormalUser rejects gets just "-1", so the IN list matches nothing.
		/// </summary>
		public string GetSectionIDsForPerson(
			ACLSection aclSect,
			int ixPerson,
			int iMinPermission
		)
		{
			string result;
			
			if (__Global.__Current.IsNormalUser(ixPerson) || AllowableSectionToCommunity(aclSect))
			{
				result = UnsafeGetSectionIDsForPersonImpl(aclSect, ixPerson, iMinPermission);
			}
			else result = "-1";
			
			return result;
		}
		
		// guards against querying for special or invalid ixPerson values;
		// further special values that may be queried are allowed here
		private void AssertCanQueryIxPerson(int ixPerson)
		{
			// Positive IDs pass, as do the DefaultLogon and Anonymous constants; any other value
			// at or below 0 throws.
			if (ixPerson != (int)ParameterIxPerson.DefaultLogon
				&& ixPerson != (int)ParameterIxPerson.Anonymous
				&& ixPerson <= 0)
			{
				throw new ArgumentException("ixPerson must be positive or refer to one of the IxPerson constants in CPerson");
			}
		}
		
		/// <summary>
		/// Joins the section table to this group's own ACL rows with levels from iMinPermission up
		/// to Manage; there is no inheritance between tiers. It selects no column yet;
		/// GetSectionIDsForGroup adds the ID.
		/// </summary>
		public CSelectQuery GetSectionsForGroupQuery(
			ACLSection aclSect,
			int ixPermissionGroup,
			int iMinPermission
		) 
		{
			CSelectQuery query;
			string sSectionName;

			query = new CSelectQuery(__Global.__Current.NameFromACLSection(aclSect));

			sSectionName = __Global.__Current.NameFromACLSection(aclSect);
			query.AddInnerJoin("ACL",
			                   "{0}.ix{0} = ACL.ix{0}"
			                   .FormatString(sSectionName));
			
			query.AddWhere("ACL.iPermission >= @iMinPermission");
			query.AddWhere("ACL.iPermission <= " + (int)DiscussPermission.Manage);
			query.SetParamInt("iMinPermission", iMinPermission);
			query.AddWhere("ACL.ixPermissionGroup = @ixPermissionGroup");
			query.SetParamInt("ixPermissionGroup", ixPermissionGroup);

			return query;			
		}

		/// <summary>
		/// Runs the group query, collects the IDs as strings and appends "-1" last before joining
		/// with commas, so an empty result is "-1" and any result fits inside IN.
		/// </summary>
		public string GetSectionIDsForGroup(
			ACLSection aclSect,
			int ixPermissionGroup,
			int iMinPermission
		) 
		{
			CSelectQuery query;
			string sSectionName;
			RecordSet rsSectionsForGroup;
			ArrayList alSectionIds;
			string sListOfIDs;

			query = GetSectionsForGroupQuery(aclSect, ixPermissionGroup, iMinPermission);
			sSectionName = __Global.__Current.NameFromACLSection(aclSect);
			
			query.AddSelect("{0}.ix{0} AS ixSection".FormatString(sSectionName));
			
			rsSectionsForGroup = query.GetCommand().Execute();
			
			alSectionIds = new ArrayList();
			
			while (! rsSectionsForGroup.EOF)
			{
				alSectionIds.Add(
					Conversion.CStr(
						__Global.__Current.NullToZero(rsSectionsForGroup["ixSection"])
					)
				);
				rsSectionsForGroup.MoveNext();
			}

			__Global.__Current.CloseRS(ref rsSectionsForGroup);

			alSectionIds.Add("-1");
			
			sListOfIDs = Strings.Join(Arrays.ArrayFromICollectionString(alSectionIds), ",");
			
			return sListOfIDs;
		}
		
		/// <summary>
		/// Filters the IDs from fxnGetSectionIds by the section table's fDeleted flag and returns
		/// them as a comma list ending in -1. The ID list is placed into the SQL text inside IN
		/// (...), so it must be integers joined by commas, which both supplied functions produce.
		/// </summary>
		private string GetMaybeDeletedSectionIDsForPerson(
			ACLSection aclSect,
			int ixPerson,
			int iMinPermission,
			bool fDeleted,
			Function<ACLSection, int, int, string> fxnGetSectionIds
		)
		{
			string sSectionsIDList,
				sSectionName,
				sDeleteQuery,
				sQuery;
			CCmd cmdSectionList;
			RecordSet rsSectionsData;

			sSectionsIDList = "";
			
			sSectionName = __Global.__Current.NameFromACLSection(aclSect);

			sDeleteQuery
				= " fDeleted = " + __Global.__Current.IntFromBool(fDeleted) + " AND ";

			// Example for wikis with IDs 4 and 9: SELECT ixWiki AS ixSection FROM Wiki WHERE
			// fDeleted = (flag) AND ixWiki IN (4,9,-1).
			sQuery = "SELECT ix" + sSectionName + " AS ixSection"
					+ "  FROM " + sSectionName
					+ " WHERE " + sDeleteQuery
					+ " ix" + sSectionName + " IN ("
					+ fxnGetSectionIds(aclSect, ixPerson, iMinPermission) + ")";
	
			cmdSectionList = __Global.__Current.GetCmd(sQuery, "");
			rsSectionsData = cmdSectionList.Execute();
			
			while (! rsSectionsData.EOF)
			{
				sSectionsIDList
					= sSectionsIDList
					+ (int)rsSectionsData["ixSection"].Value
					+ ",";
				rsSectionsData.MoveNext();
			}

			__Global.__Current.CloseRS(ref rsSectionsData);
			
			sSectionsIDList = sSectionsIDList + "-1";
			
			return sSectionsIDList;
		}

		/// <summary>
		/// Uses GetSectionIDsForPerson, so its community check applies.
		/// </summary>
		public string GetUndeletedSectionIDsForPerson(
			ACLSection aclSect,
			int ixPerson,
			int iMinPermission
		)
		{
			string sListOfIDs;
			
			sListOfIDs
				= GetMaybeDeletedSectionIDsForPerson(
					aclSect,
					ixPerson,
					iMinPermission,
					false,
					GetSectionIDsForPerson);
			
			return sListOfIDs; 
		}

		/// <summary>
		/// Same as GetUndeletedSectionIDsForPerson, but it goes through
		/// UnsafeGetSectionIDsForPersonImpl, which skips the normal-user and section-kind check.
		/// </summary>
		public string UnsafeGetUndeletedSectionIDsForPerson(
			ACLSection aclSect,
			int ixPerson,
			int iMinPermission
		)
		{
			string sListOfIDs;
			
			sListOfIDs
				= GetMaybeDeletedSectionIDsForPerson(
					aclSect,
					ixPerson,
					iMinPermission,
					false,
					UnsafeGetSectionIDsForPersonImpl);
			
			return sListOfIDs;
		}

		/// <summary>
		/// Deleted sections that the person reaches at iMinPermission, with the same check as
		/// GetSectionIDsForPerson.
		/// </summary>
		public string GetDeletedSectionIDsForPerson(
			ACLSection aclSect,
			int ixPerson,
			int iMinPermission
		)
		{
			string sListOfIDs;
			
			sListOfIDs
				= GetMaybeDeletedSectionIDsForPerson(
					aclSect,
					ixPerson,
					iMinPermission,
					true,
					GetSectionIDsForPerson);
			
			return sListOfIDs;
		}
		
		/// <summary>
		/// Combines the undeleted sections at the caller's minimum with the deleted sections at
		/// Manage only, so a deleted section needs the top level whatever minimum is asked for.
		/// Each part ends in -1, so the result holds -1 twice, for example "4,-1,7,-1".
		/// </summary>
		public string GetAccessibleSectionIDsForPerson(
			ACLSection aclSect,
			int ixPerson,
			int iMinPermission
		)
		{
			string sIDsUndeletedSectionsForPerson,
				sIDsDeletedSectionsForPerson,
				sIDsAccesibleAsDeleted;

			sIDsUndeletedSectionsForPerson
				= GetUndeletedSectionIDsForPerson(aclSect,
				                                  ixPerson,
				                                  iMinPermission);
			// can see deleted
			sIDsDeletedSectionsForPerson
				= GetDeletedSectionIDsForPerson(aclSect,
				                                ixPerson,
				                                (int)DiscussPermission.Manage);
			
			sIDsAccesibleAsDeleted
				= sIDsUndeletedSectionsForPerson + "," + sIDsDeletedSectionsForPerson;

			return sIDsAccesibleAsDeleted;
		}
		
		/// <summary>
		/// Returns the first undeleted ID. A list with any ID has a comma after it, so the text
		/// before the first comma is that ID; "4,9,-1" gives 4. The bare "-1" has no comma, and the
		/// method returns -1.
		/// </summary>
		public int GetUndeletedSectionIDForPerson(
			ACLSection aclSect,
			int ixPerson,
			int iMinPermission
		)
		{
			string sSectionIds
			,       sFirstId;
			int iReturn;
			
			sSectionIds
				= GetUndeletedSectionIDsForPerson(aclSect,
				                                  ixPerson,
				                                  iMinPermission);
				
			if (Strings.InStr(sSectionIds, ",") > 0)
			{
				sFirstId
					= Strings.Left(sSectionIds,
					               Strings.InStr(sSectionIds, ",") - 1);
				iReturn = (int)Conversion.CLng(sFirstId);
			}
			else iReturn = -1;

			return iReturn;
		}
		
		/// <summary>
		/// Picks the built-in tier whose grants the person inherits. The normal-user check runs
		/// first, then the community check, and anyone else falls to the anonymous group.
		/// </summary>
		internal int GetDefaultGroup(int ixPerson)
		{
			int defaultGroup;

			if (__Global.__Current.IsNormalUser(ixPerson))
			{
				defaultGroup = CPermissionGroup.IxHavePermProject;
			}
			else
			{
				if (__Global.__Current.IsCommunityUser(ixPerson))
				{
					defaultGroup = CPermissionGroup.IxHavePermCommunity;
				}
				else
				{
					defaultGroup = CPermissionGroup.IxHavePermAnonymous;
				}
			}

			return defaultGroup;
		}
		
		// Returns a pair of comma-separated lists of Person.ixPersons, cached per language and person:
		// <i>PeopleVisibleToThisUser</i>,<i>PeopleThisUserCanAssignTo</i>
		internal string[] GetPersonIDsForPerson(
			int? ixPerson_optional
		)
		{
			string sText;
			object oCacheResult;
			string sKey;
			string sHashedTextKey;
			object oResult;
			string[] iReturn;
			
			// Fixed key for this kind of fragment; the hashed text key tells entries apart.
			sKey = "ObdaLor.DrataRa.CPermissionManager.GetPersonIDsForPerson";
			if (ixPerson_optional == null)
			{
				ixPerson_optional = __Global.__Current.GetPersonID();
			}
			// The resolved person ID, with null taken as the logged-in user, goes into the key.
			sText = Strings.Join(new object[] { ixPerson_optional }, ",");

			// Without a fragment cache, each call runs the queries again.
			if (__Global.__Current.g_oFragmentCache == null)
			{
				oCacheResult = RawGetPersonIDsForPerson(ixPerson_optional);
			}
			else
			{
				// The key hashes the language together with the person argument, so the same
				// person gets separate entries per language; a null argument shares the key of
				// the explicit ID of the logged-in user.
				sHashedTextKey = __Global.__Current.MD5Hash(__Global.__Current.FB_LANGUAGE + ":" + sText);

				oResult = null;

				// the two lists are cached joined by '|'
				if (__Global.__Current.g_oFragmentCache.Retrieve(sKey,
						sHashedTextKey,
						ref oResult,
						((int)CacheFormat.Binary),
						false)
					&& Conversion.CStr(oResult).IndexOf('|') >= 0)
				{
					oCacheResult = Conversion.CStr(oResult).Split('|');
				}
				else
				{
					oCacheResult = RawGetPersonIDsForPerson(ixPerson_optional);
					// '|' cannot clash with the content, because both lists hold only integers and
					// commas.
					oResult = string.Join("|", (string[])oCacheResult);
					__Global.__Current.g_oFragmentCache.Store(
							sKey,
							sHashedTextKey,
							oResult,
							"Person",
							((int)CacheFormat.Binary),
							false /* alwayskeepfragment */);
				}
			}
			
			iReturn = (string[])oCacheResult;

			return iReturn;
		}
		
		// returns a list of person I who I can see
		// current user defaults to the session's logged in user
		public string[] GetVisibleAndAssignablePersonIDsForPerson(
			int? ixPerson = null
		) {
			// Both lists come back, at the indexes named visible and assignable in
			// GetPeopleIDsResult, and each ends in -1.
			string[] results;

			results = GetPersonIDsForPerson(ixPerson);
			return results;
		}
		
		// returns a list of person I who I can see
		// current user defaults to the session's logged in user
		public string GetVisiblePersonIDsForPerson(
			int? ixPerson = null
		) {
			string[] results;
			string sIDs;
			
			results = GetPersonIDsForPerson(ixPerson);
			sIDs = results[(int)GetPeopleIDsResult.visible];
			return sIDs;
		}
		
		// returns a list of person I who I can assign bugs to
		// current user defaults to the session's logged in user
		public string GetAssignablePersonIDsForPerson(
			int? ixPerson = null
		) {
			string[] results;
			string sIDs;
			
			results = GetPersonIDsForPerson(ixPerson);
			sIDs = results[(int)GetPeopleIDsResult.assignable];
			return sIDs;
		}
		
		/// <summary>
		/// Tests whether the viewee is in the viewer's visible list, which is cached in this
		/// instance after the first lookup for that viewer. Replacing commas with '|' and wrapping
		/// the list in '|' puts every ID between two bars, so searching for "|12|" cannot match 112
		/// or 123. Example: "5,12,1,-1" is stored as "|5|12|1|-1|".
		/// </summary>
		public bool CanSee(
			int ixViewerPerson,
			int ixVieweePerson
		) 
		{
			string ixViewer;
			bool fReturn;
			
			if (__CanSee_cacheCanSee_inited == false)
			{
				__CanSee_cacheCanSee = new WasabiDictionary<string>();
				__CanSee_cacheCanSee_inited = true;
			}
			

			ixViewer = Conversion.CStr(ixViewerPerson);
			
			if (! __CanSee_cacheCanSee.Exists(ixViewer))
			{
				__CanSee_cacheCanSee[ixViewer]
					= "|"
					+ Strings.Replace(GetVisiblePersonIDsForPerson(ixViewerPerson),
					                  ",", "|")
					+ "|";
			}
			
			// InStr gives 0 when the text is absent, so any other position means visible.
			fReturn = ! (Strings.InStr(
					__CanSee_cacheCanSee[ixViewer],
					"|" + Conversion.CStr(ixVieweePerson) + "|"
					) == 0);

			return fReturn;
		}

		/// <summary>
		/// True for every section kind except wikis and discuss groups.
		/// </summary>
		public bool DenySectionToCommunity(ACLSection aclSect)
		{
			bool result;

			result = ! AllowableSectionToCommunity(aclSect);
			return result;
		}

		public bool AllowableSectionToCommunity(ACLSection aclSect)
		{
			bool result;

			result = aclSect == ACLSection.DiscussGroup || aclSect == ACLSection.Wiki;
			return result;
		}
		
		/// <summary>
		/// Copies each ACL row of the template section to the target ID, keeping holder and level.
		/// The target is parameter 1 because its placeholder comes first in the SQL text, inside
		/// the SELECT list.
		/// </summary>
		internal void ClonePermissionsForSection(
			ACLSection aclSect,
			int ixSectionTemplate,
			int ixSectionTarget
		)
		{
			CCmd cmd;
			
			cmd = __Global.__Current.GetCmd("INSERT INTO ACL (ixPerson, ixPermissionGroup, iPermission, ix{0}) SELECT ixPerson, ixPermissionGroup, iPermission, ? AS ix{0} FROM ACL WHERE ix{0} = ?".FormatString(__Global.__Current.NameFromACLSection(aclSect)), "II");
			cmd.SetParam(1, ixSectionTarget);
			cmd.SetParam(2, ixSectionTemplate);
			cmd.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Copies the template person's direct rows to the target person, keeping all three section
		/// columns and the level. Rows the template holds through groups are not copied, and
		/// ixPermissionGroup is left out of the insert.
		/// </summary>
		internal void CloneSectionIdsForPerson(
			int ixPersonTemplate,
			int ixPersonTarget
		)
		{
			CCmd cmd;
			
			cmd = __Global.__Current.GetCmd("INSERT INTO ACL (ixPerson, iPermission, ixDiscussGroup, ixWiki, ixProject) SELECT ? AS ixPerson, iPermission, ixDiscussGroup, ixWiki, ixProject FROM ACL WHERE ixPerson = ?", "II");
			cmd.SetParam(1, ixPersonTarget);
			cmd.SetParam(2, ixPersonTemplate);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Computes the two lists behind GetPersonIDsForPerson. Community users see administrators
		/// and community users. Otherwise, administrators see everyone, as does every normal user
		/// when AllNormalUsersCanSeeAllNormalUsers holds. Others see people with direct rows on
		/// projects they can read, members of groups with levels on those projects, members of
		/// their own groups, and an always-visible set. The assignable list drops deleted and
		/// community people.
		/// </summary>
		[UseAlias]
		[CodeGenerator("Cacheable", "Person")]
		private string[] RawGetPersonIDsForPerson(
			int? ixPerson_optional
		)
		{
			Sub<CSelectQuery> SelectPeopleForQuery;
			int ixPerson;
			CSelectQuery people, accessibleSections,
				jSharedByProjects, sharedByGroup,
				groupMates, alwaysVisible;
			RecordSet rsPeopleForSection;
			string sListIDAllowedToSee,  sListIDAllowedToAssign;
			bool fPersonIsDeleted, fPersonIsCommunity;
			string[] iReturn;
			
			if (ixPerson_optional == null)
			{
				ixPerson_optional = __Global.__Current.GetPersonID();
			}

			AssertCanQueryIxPerson(ixPerson_optional.Value);
			ixPerson = ixPerson_optional.Value;
			
			// whatever -1 means [that we ask for ix=-1 of person], it isn't ix of person
			if (ixPerson == (int)ParameterIxPerson.DefaultLogon)
			{
				// DefaultLogon gets only "-1" in both lists, which matches nothing.
				iReturn = new [] { "-1", "-1" };
			}
			else
			{
				// Each union branch selects the same three columns in the same order, which a SQL
				// UNION needs.
				SelectPeopleForQuery
					= delegate (
						CSelectQuery applyQuery
					) {
						applyQuery.AddSelect("Person.ixPerson");
						applyQuery.AddSelect("Person.fDeleted");
						applyQuery.AddSelect("Person.fCommunity");
					};
				
				people = new CSelectQuery("Person");
				SelectPeopleForQuery(people);
			
				if (__Global.__Current.IsCommunityUser(ixPerson))
				{
					// can see only admins and other community users
					people.AddWhere(
						"Person.fAdministrator = 1 OR Person.fCommunity = 1"
					);
				}
				else
				{
					if (__Global.__Current.IsAdmin(ixPerson)
						|| AllNormalUsersCanSeeAllNormalUsers())
					{
						// here we can see everything
					}
					else
					{
						// we see all people with direct permissions on projects we can access
						accessibleSections = GetSectionsForPersonQuery(
								ACLSection.Project,
								ixPerson,
								(int)DiscussPermission.Read
							);
						// Gives the IN subquery its project ID column and leaves deleted projects
						// out.
						accessibleSections.AddSelect("ixProject");
						accessibleSections.AddWhere("Project.fDeleted = 0");
						
						people.AddInnerJoin("ACL", "Person.ixPerson = ACL.ixPerson");
						people.AddWhereIn("ACL.ixProject",
							accessibleSections);
						
						// we see all people who share projects with us
						jSharedByProjects = new CSelectQuery("Person");
						jSharedByProjects.AddInnerJoin("PermissionGroupMember",
						                               "Person.ixPerson = PermissionGroupMember.ixPerson");
						jSharedByProjects.AddInnerJoin(
							"PermissionGroup",
							"PermissionGroupMember.ixPermissionGroup = PermissionGroup.ixPermissionGroup"
						);
						jSharedByProjects.AddInnerJoin("ACL",
						                               "PermissionGroup.ixPermissionGroup = ACL.ixPermissionGroup");

						// Counts only groups with a positive level on a readable project, and only
						// members whose community flag matches the group's.
						jSharedByProjects.AddWhere("ACL.iPermission > " + (int)DiscussPermission.None);
						jSharedByProjects.AddWhere("PermissionGroup.fCommunity = Person.fCommunity");
						jSharedByProjects.AddWhereIn("ACL.ixProject",
							accessibleSections);
						SelectPeopleForQuery(jSharedByProjects);
						
						// we see all people from the groups we are at
						sharedByGroup = CPermissionGroup
							.ListPermissionGroupIDsQuery(ixPerson);
						
						groupMates = new CSelectQuery("Person");
						groupMates.AddInnerJoin("PermissionGroupMember",
						               "Person.ixPerson = PermissionGroupMember.ixPerson");
						groupMates.AddInnerJoin("PermissionGroup",
						               "PermissionGroupMember.ixPermissionGroup = PermissionGroup.ixPermissionGroup");
						
						// Members of any group this person belongs to, as listed by
						// ListPermissionGroupIDsQuery.
						groupMates.AddWhereIn("PermissionGroupMember.ixPermissionGroup",
							sharedByGroup);
						jSharedByProjects.AddWhere("PermissionGroup.fCommunity = Person.fCommunity");
						SelectPeopleForQuery(groupMates);
						
						alwaysVisible = new CSelectQuery("Person");
						// Administrators, community users, virtual users and the person themselves
						// are always visible.
						alwaysVisible.AddWhere(
							"Person.fAdministrator = 1 OR Person.fCommunity = 1 OR Person.fVirtual = 1 OR Person.ixPerson = @ixPerson"
						);
						alwaysVisible.SetParamInt("ixPerson", ixPerson);
						SelectPeopleForQuery(alwaysVisible);
						
						people.AddUnion(jSharedByProjects);
						people.AddUnion(groupMates);
						people.AddUnion(alwaysVisible);
					}
				}

				rsPeopleForSection = people.GetCommand().Execute();
				
				// result
				sListIDAllowedToSee = "";
				sListIDAllowedToAssign = "";
				
				while (! rsPeopleForSection.EOF)
				{
					// Flags count as true when nonzero.
					fPersonIsDeleted = !(__Global.__Current.NullToZero(rsPeopleForSection["fDeleted"]) == 0);
					fPersonIsCommunity = !(__Global.__Current.NullToZero(rsPeopleForSection["fCommunity"]) == 0);
						
					sListIDAllowedToSee
						= sListIDAllowedToSee
						    + (int)rsPeopleForSection["ixPerson"].Value + ",";
						    
				   // we don't want to assign to deleted or community people
				   if (! fPersonIsDeleted && ! fPersonIsCommunity) {
				    sListIDAllowedToAssign
				      = sListIDAllowedToAssign
				      + (int)rsPeopleForSection["ixPerson"].Value + ",";
				   }
					rsPeopleForSection.MoveNext();
				}

				__Global.__Current.CloseRS(ref rsPeopleForSection);
				
				sListIDAllowedToAssign = sListIDAllowedToAssign + "-1";
				// ID 1 is always appended to the visible list, and -1 keeps both lists non-empty
				// for IN clauses.
				sListIDAllowedToSee = sListIDAllowedToSee + "1,-1";
				
				if (ixPerson == (int)ParameterIxPerson.Anonymous)
				{
					sListIDAllowedToSee = sListIDAllowedToSee + "," + (int)ParameterIxPerson.Anonymous;
				}
				
				iReturn = new [] { sListIDAllowedToSee, sListIDAllowedToAssign };
			}
			
			return iReturn;
		}

		/// <summary>
		/// True when the project group holds a positive level on at least one project. The inner
		/// join to Project means rows pointing at no existing project do not count.
		/// </summary>
		internal static bool AllNormalUsersCanSeeAllNormalUsers(
		)
		{
			CSelectQuery query;
			bool fReturn;
			
			query = new CSelectQuery("ACL");
			
			query.AddInnerJoin("Project",
			                   "Project.ixProject = ACL.ixProject");
			
			query.AddSelect("COUNT(*)");

			query.AddWhere("ixPermissionGroup = " + CPermissionGroup.IxHavePermProject);
			query.AddWhere("iPermission > 0");
			
			fReturn = Conversion.CLng(query.GetCommand().ExecuteScalarInt32(0)) > 0;

			return fReturn;
		}
		
		/// <summary>
		/// Non-deleted people with the given community flag and an ID above 1, ordered by name and
		/// then by ID, so equal names keep a stable order.
		/// </summary>
		private static CSelectQuery BasePermissionedPersonQuery(
			bool fCommunity
		)
		{
			CSelectQuery query;

			query = new CSelectQuery("Person", null, false);

			query.AddSelect("Person.ixPerson AS ixPerson");
			query.AddSelect("Person.sFullName AS sFullName");

			query.AddWhere("Person.fCommunity = @fCommunity");
			query.AddWhere("Person.fDeleted = 0");
			query.AddWhere("Person.ixPerson > 1");
			
			query.AddOrderBy("Person.sFullName");
			query.AddOrderBy("Person.ixPerson");
	
			query.SetParamInt("@fCommunity", __Global.__Current.IntFromBool(fCommunity));
			
			return query;
		}
	
		/// <summary>
		/// Non-deleted groups with the given community flag, ordered by name and then by ID.
		/// </summary>
		private static CSelectQuery BasePermissionedGroupQuery(
			bool fCommunity
		)
		{
			CSelectQuery query;
			
			query = new CSelectQuery("PermissionGroup", null, false);
	
			query.AddSelect("PermissionGroup.ixPermissionGroup AS ixPermissionGroup");
			query.AddSelect("PermissionGroup.sName AS sName");

			query.AddWhere("PermissionGroup.fCommunity = @fCommunity");
			query.AddWhere("PermissionGroup.fDeleted = 0");
			
			query.AddOrderBy("PermissionGroup.sName");
			query.AddOrderBy("PermissionGroup.ixPermissionGroup");
	
			query.SetParamInt("@fCommunity", __Global.__Current.IntFromBool(fCommunity));
			
			return query;
		}
		
		/// <summary>
		/// Adds each person's level on one section. The section ID is tested in WHERE, so only
		/// people with a direct ACL row on that section remain.
		/// </summary>
		internal static CSelectQuery PermissionedPersonQuery(
			ACLSection aclSection,
			int ixSection,
			bool fCommunity
		) 
		{
			CSelectQuery query;
			
			query = BasePermissionedPersonQuery(fCommunity);
	
			query.AddLeftJoin("ACL", "ACL.ixPerson = Person.ixPerson");
			query.AddSelect("ACL.iPermission AS iPermission");
			
			query.AddWhere("ACL.ix{0} = @ix".FormatString(__Global.__Current.NameFromACLSection(aclSection)));
			query.SetParamInt("@ix", ixSection);
			
			return query;
		}
	
		/// <summary>
		/// Adds each group's level on one section; the section test in WHERE keeps only groups with
		/// a row there.
		/// </summary>
		internal static CSelectQuery PermissionedGroupQuery(
			ACLSection aclSection,
			int ixSection,
			bool fCommunity
		)
		{
			CSelectQuery query;
			
			query = BasePermissionedGroupQuery(fCommunity);
	
			query.AddLeftJoin("ACL", "ACL.ixPermissionGroup = PermissionGroup.ixPermissionGroup");
			query.AddSelect("ACL.iPermission AS iPermission");
	
			query.AddWhere("ACL.ix{0} = @ix".FormatString(__Global.__Current.NameFromACLSection(aclSection)));
			query.SetParamInt("@ix", ixSection);
			
			return query;
		}
		
		/// <summary>
		/// Non-virtual people with the given flag and no positive direct level on the section.
		/// Group levels are not checked, so someone who reaches the section only through a group
		/// still appears.
		/// </summary>
		internal static CSelectQuery UnpermissionedPersonQuery(
			ACLSection aclSection,
			int ixSection,
			bool fCommunity
		) 
		{
			CSelectQuery query;
			
			query = BasePermissionedPersonQuery(fCommunity);
	
			query.AddWhere(
				" Person.fVirtual = 0 AND Person.ixPerson NOT IN " +
				"(SELECT ixPerson FROM ACL WHERE iPermission > 0 AND ix{0} = @ix)"
				.FormatString(__Global.__Current.NameFromACLSection(aclSection))
			);
			query.SetParamInt("@ix", ixSection);
			
			return query;
		}
		
		/// <summary>
		/// Groups with the given flag and no positive row of their own on the section.
		/// </summary>
		internal static CSelectQuery UnpermissionedGroupQuery(
			ACLSection aclSection,
			int ixSection,
			bool fCommunity
		) 
		{
			CSelectQuery query;
			
			query = BasePermissionedGroupQuery(fCommunity);
	
			query.AddWhere(
				" PermissionGroup.ixPermissionGroup NOT IN " +
				"(SELECT ixPermissionGroup FROM ACL WHERE iPermission > 0 AND ix{0} = @ix)"
				.FormatString(__Global.__Current.NameFromACLSection(aclSection))
			);
			query.SetParamInt("@ix", ixSection);
			
			return query;
		}
	}
}

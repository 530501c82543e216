/*
 * Reads and updates rows of the Person table. It lists people under filters that BuildWhereClause
 * builds, turns those lists into id/name option arrays, resolves a login name or email to one
 * person, logs people on by password or LDAP, counts people for licensing, and does upkeep
 * updates. Several queries run under an Error object: if the full query throws, they run a simpler
 * query without newer columns and discard the error. A successful logon sets session state on
 * __Global.__Current (person id, admin flag, ix_personID, i_fDeleted) and then calls ConfirmLogon,
 * whose fConfirmed flag DeleteUnconfirmedCommunity relies on.
 */
using System;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Mail;

using ObdaLor.DrataRa.Database;

namespace ObdaLor.DrataRa
{
    using DateTime = System.DateTime;
    /// <summary>
    /// Has only static methods and keeps no state of its own; all shared state it reads or writes
    /// lives on __Global.__Current.
    /// </summary>
    internal class CPersonList
    {
        /// <summary>
        /// Returns Person rows filtered by five include flags plus an optional name/email search.
        /// The rows are sorted with non-deleted people first and then by name. The returned
        /// RecordSet is left open; FilterOptionsFromRS is one caller that closes it. If the full
        /// query fails, a column-patched retry runs, and after that a broader filter is tried.
        /// </summary>
        internal static RecordSet ListNow(bool fIncludeActive, bool fIncludeDeleted, bool fIncludeNormal, bool fIncludeCommunity,
            bool fIncludeVirtual, string sNameEmailSearch = null, int? cMax = null, bool? fIgnorePermissions = null,
            bool? fCountCases = null)
        {
            // The nullable parameters get their defaults here: an empty search, cMax 0 meaning no
            // row limit, permissions enforced, and no open-case count.
            if (null == sNameEmailSearch) sNameEmailSearch = "";
            if (!cMax.HasValue) cMax = 0;
            if (!fIgnorePermissions.HasValue) fIgnorePermissions = false;
            if (!fCountCases.HasValue) fCountCases = false;
            string sWhere;
            string sTop = "";
            string sLimit = "";
            // Built once here and reused by the first two attempts; only the last fallback
            // rebuilds it.
            sWhere = BuildWhereClause(fIncludeActive, fIncludeDeleted, fIncludeNormal, fIncludeCommunity, fIncludeVirtual, sNameEmailSearch, fIgnorePermissions);
            // The row cap needs different syntax per database. With cMax 50 on MySQL the statement
            // ends "... ORDER BY fDeleted, sFullName LIMIT 50 ", while on other databases "SELECT
            // TOP 50 ..." is used and sLimit stays empty.
            if (cMax.Value != 0)
            {
                if (__Global.__Current.g_fMySQL)
                {
                    sLimit = " LIMIT " + cMax.Value.CStr() + " ";
                }
                else
                {
                    sTop = " TOP " + cMax.Value.CStr() + " ";
                }
            }
            // The patch table in the catch block rewrites this text by plain substring
            // replacement. Each patched column name must therefore appear here only once and must
            // not be part of another name in the statement.
            string sSQL =
                "  SELECT " + sTop +
                "\t\t  ixPerson,          sFullName,          sEmail,          sPhone,          " +
                "fAdministrator,          fCommunity,          fVirtual,          fDeleted,          " +
                "fNotify,          sHomepage,          sLocale,          sLanguage,          " +
                "sTimeZoneKey,          sLDAPUid,          dtLastActivity,          fExpert,          " +
                "fRecurseBugChildren,          fPaletteExpanded,          ixBugWorkingOn, " +
                "\t  sFrom " ;
            // Adds a correlated subquery column cOpenCases. It counts the Bug rows assigned to
            // this person that have fOpen = 1.
            if (fCountCases.Value)
            {
                sSQL += ", (SELECT COUNT(ixBug) FROM Bug WHERE Bug.ixPersonAssignedTo = Person.ixPerson AND Bug.fOpen = 1) As cOpenCases";
            }
            // The first attempt selects every listed column as it is.
            CCmd cmd = __Global.__Current.GetCmd(sSQL +
                "	 FROM Person    WHERE " + sWhere + " ORDER BY fDeleted, sFullName" + sLimit);
            RecordSet rs = null;
            try
            {
                // there is an awkward upgrade path where you can have app code that 
                // uses sTimezonekey, but a DB that doesn't
                // so we have to try/catch it here.
                rs = cmd.Execute();
            }
            catch (System.Exception ex)
            {
                // Each pair is a column name and a literal to select in its place. An older Person
                // table without these columns then still yields a recordset with the same column
                // names. For example, "sTimeZoneKey" becomes "'' AS sTimeZoneKey" and
                // "dtLastActivity" becomes "NULL AS dtLastActivity".
                string[][] rgrptPatch =
                {
                    new[] { "sTimeZoneKey", "''" },
                    new[] { "sHomepage", "''" },
                    new[] { "sLanguage", "''"},
                    new[] { "sLocale", "''" },
                    new[] { "fCommunity", "0" },
                    new[] { "fVirtual", "0" },
                    new[] { "fRecurseBugChildren", "0" },
                    new[] { "ixBugWorkingOn", "0" },
                    new[] { "sLDAPUid", "''" },
                    new[] { "fPaletteExpanded", "0" },
                    new[] { "dtLastActivity", "NULL"}
                };
                foreach (var rgsPatch in rgrptPatch)
                {
                    // Every pair is applied in turn to the whole statement, including the optional
                    // cOpenCases subquery text.
                    sSQL = Strings.Replace(sSQL, rgsPatch[0], rgsPatch[1] + " AS " + rgsPatch[0]);
                }
                // The second attempt runs the patched column list with the unchanged WHERE clause.
                cmd = __Global.__Current.GetCmd(sSQL +
                "	 FROM Person    WHERE " + sWhere + " ORDER BY fDeleted, sFullName" + sLimit);
                // at least in SQLServer, it is possible to get this exception even after the column name problem has been 
                // fixed. Don't yet know enough about SQLServer exactly what is causing the exception, so this kludge may not
                // work for all users. Tentatively wrapping another try/catch aorund the retry, but if it fails, just 
                // default fCommunity and fVirtual to True (ignoring what was passed in as filter specifiers).
                // (the rest of the code may ignore it, but lets try it anyway)
                try
                {
                    rs = cmd.Execute();
                } 
                catch (System.Exception)
                {
                    // As a last resort the where clause is rebuilt with normal, community and
                    // virtual people all included and with no name/email search. It keeps the
                    // active/deleted flags and the permission filter, because the omitted
                    // arguments default to an empty search and fIgnorePermissions false.
                    sWhere = BuildWhereClause(fIncludeActive, fIncludeDeleted, true, true, true);
                    cmd = __Global.__Current.GetCmd(sSQL +
                        "	 FROM Person    WHERE " + sWhere + " ORDER BY fDeleted, sFullName" + sLimit);
                    // This third attempt is not wrapped, so its exception reaches the caller.
                    rs = cmd.Execute();
                }
            }
            return rs;
        }

        /// <summary>
        /// Returns the option array cached in g_rgrgsFilterOptions and builds it only when that
        /// field is null. While the cache is set, later Person changes are not seen here.
        /// </summary>
        internal static string[][] ListFilterOptions()
        {
            if (__Global.__Current.g_rgrgsFilterOptions == null)
            {
                // Includes active and deleted people, normal and virtual, but not community
                // accounts, with no row cap and permissions enforced.
                var arrAll = FilterOptionsFromRS(ListNow(true, true, true, false, true));
                // Each entry is {id as string, display text}. The current person is appended after
                // everyone else, with the FB_ME label as text.
                arrAll.Add(new[] { __Global.__Current.GetPersonID().CStr(), __Global.__Current.FB_ME });
                __Global.__Current.g_rgrgsFilterOptions = ObdaLor.Core.Arrays.ArrayFromICollectionStringArray(arrAll);
            }

            return __Global.__Current.g_rgrgsFilterOptions;
        }

        /// <summary>
        /// Same shape as ListFilterOptions but limited to community accounts, active or deleted,
        /// and not cached; each call queries again.
        /// </summary>
        internal static string[][] ListCommunityFilterOptions()
        {
            return ObdaLor.Core.Arrays.ArrayFromICollectionStringArray(FilterOptionsFromRS(ListNow(true, true, false, true, false)));
        }

        /// <summary>
        /// Consumes the whole RecordSet and closes it, so the caller must not use rs afterwards.
        /// The pairs keep the query's order.
        /// </summary>
        static ArrayList FilterOptionsFromRS(RecordSet rs)
        {
            ArrayList arrAll = null;
            arrAll = new ArrayList();
            while (!rs.EOF)
            {
                // Builds a pair of ixPerson as a string and sFullName, for example {"42", "Pat
                // Lee"}.
                arrAll.Add(new[] { ((int)rs["ixPerson"].Value).CStr(), (string)rs["sFullName"].Value });
                rs.MoveNext();
            }
            // CloseRS takes rs by reference. It runs after the loop has reached EOF.
            __Global.__Current.CloseRS(ref rs);
            return arrAll;
        }

        /// <summary>
        /// Every condition ends in " AND " and the chain always closes with "Person.ixPerson
        /// &lt;&gt; 1", so the result is never empty and always excludes person 1. With active on,
        /// deleted off, community off, no search, and IsAnyUser false, the result is
        /// "Person.fDeleted = 0 AND Person.fCommunity = 0 AND  Person.ixPerson &lt;&gt; 1".
        /// </summary>
        static string BuildWhereClause(bool fIncludeActive, bool fIncludeDeleted, bool fIncludeNormal, bool fIncludeCommunity,
            bool fIncludeVirtual, string sNameEmailSearch = null, bool? fIgnorePermissions = null)
        {
            if (null == sNameEmailSearch) sNameEmailSearch = "";
            if (!fIgnorePermissions.HasValue) fIgnorePermissions = false;
            string sWhere = "";
            string sIn = null;
            // Excluding active people keeps only deleted ones. If both active and deleted are
            // excluded, the two conditions contradict each other and no rows match.
            if (!fIncludeActive)
            {
                // Plain assignment is enough because sWhere is still empty at this point.
                sWhere = "Person.fDeleted <> 0 AND ";
            }
            if (!fIncludeDeleted)
            {
                sWhere += "Person.fDeleted = 0 AND ";
            }
            // A normal person has both flags zero, so excluding normal people keeps rows with at
            // least one flag set. Combined with the community exclusion below, only rows with
            // fVirtual <> 0 remain.
            if (!fIncludeNormal)
            {
                // We want (fCommunity = false AND fVirtual = false)
                // The correct minimal-branching reduction is to IgnoreNormal OR IgnoreCommunity OR IgnoreVirtual
                sWhere += "(Person.fCommunity <> 0 Or Person.fVirtual <> 0) AND ";
            }
            if (!fIncludeCommunity)
            {
                sWhere += "Person.fCommunity = 0 AND ";
            }
            if (!fIncludeVirtual)
            {
                sWhere += "Person.fVirtual = 0 AND ";
            }
            // Name and email matches are joined with OR inside parentheses so the OR stays inside
            // its own condition and does not split the AND chain.
            if (Strings.Len(sNameEmailSearch) > 0)
            {
                sWhere += "(" +
                    __Global.__Current.LikeSearchClause("Person.sFullName", sNameEmailSearch) + " OR " +
                    __Global.__Current.LikeSearchClause("Person.sEmail", sNameEmailSearch) + ") AND ";
            }
            // handle any user rights here
            if (__Global.__Current.IsAnyUser() && !fIgnorePermissions.Value)
            {
                // Limits rows to the ids produced by SQLUsersPeople, with sIn passed by reference.
                // The clause ends in "AND" with no trailing space, and the space that starts the
                // final literal keeps the SQL well formed.
                sWhere = sWhere + "Person.ixPerson IN (" + __Global.__Current.SQLUsersPeople(ref sIn) + ") AND";
            }
            sWhere += " Person.ixPerson <> 1";
            return sWhere;
        }

        /// <summary>
        /// Applies the same filtering and ordering as ListNow but returns an unexecuted
        /// CSelectQuery built from CPerson's select list, so the caller can extend it. Permissions
        /// are always enforced here because fIgnorePermissions is not passed on. There is no
        /// column-patch fallback.
        /// </summary>
        internal static CSelectQuery ListQuery(bool fIncludeActive, bool fIncludeDeleted, bool fIncludeNormal, bool fIncludeCommunity,
            bool fIncludeVirtual, string sNameEmailSearch = null, int? cMax = null, bool? fCountCases = null)
        {
            if (null == sNameEmailSearch) sNameEmailSearch = "";
            if (!cMax.HasValue) cMax = 0;
            if (!fCountCases.HasValue) fCountCases = false;
            CPerson per = new CPerson();
            CSelectQuery query = per.GetSelectQuery();
            if (fCountCases.Value)
            {
                // The raw subquery text is added inside DontValidate, as the handwritten WHERE
                // below is.
                query.DontValidate(() => query.AddSelect("(SELECT COUNT(ixBug) FROM Bug WHERE Bug.ixPersonAssignedTo = Person.ixPerson AND Bug.fOpen = 1) As cOpenCases"));
            }

            // The whole BuildWhereClause string goes in as a single WHERE condition, including its
            // trailing "Person.ixPerson <> 1".
            query.DontValidate(() => query.AddWhere(BuildWhereClause(fIncludeActive, fIncludeDeleted,
                           fIncludeNormal, fIncludeCommunity, fIncludeVirtual, sNameEmailSearch)));
            // Sorts the same way as ListNow: rows with fDeleted = 0 come before rows with a
            // positive fDeleted, and each group is ordered by full name.
            query.AddOrderBy("Person.fDeleted");
            query.AddOrderBy("Person.sFullName");
            if (cMax.Value != 0)
            {
                // A limit is set only for a nonzero cMax; 0 leaves the query unlimited.
                query.Limit = cMax.Value;
            }
            return query;
        }

        /// <summary>
        /// Returns ixPerson and viewCol1 through viewCol7 for everyone except person 1, with
        /// deleted people optional. If that query throws, a query with WHERE 1 = 0 runs instead, so
        /// the caller gets an empty recordset with only ixPerson. If both fail, null is returned
        /// and no error reaches the caller.
        /// </summary>
        internal static RecordSet ListViewCols(bool fIncludeDeleted)
        {
            Error err = new Error();
            String sWhere;
            CCmd cmd = null;
            RecordSet rs = null;
            RecordSet listNow = null;
            if (fIncludeDeleted)
            {
                sWhere = "";
            }
            else
            {
                // The trailing AND joins onto the fixed "ixPerson <> 1" condition in the
                // statement.
                sWhere = "fDeleted = 0 AND ";
            }
            cmd = __Global.__Current.GetCmd(
                    "  SELECT ixPerson,          viewCol1,          viewCol2,          viewCol3,          viewCol4," +
                    "          viewCol5,          viewCol6,          viewCol7     FROM Person    WHERE " + sWhere +
                    " ixPerson <> 1 ");
            err.Resume = true;
            try
            {
                // A failure is caught and loaded into err; a nonzero err.Number afterwards selects
                // the fallback.
                rs = cmd.Execute();
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            try
            {
                if (err.Number != 0)
                {
                    try
                    {
                        // The fallback query returns no rows by design; only the ixPerson column
                        // comes back.
                        cmd = __Global.__Current.GetCmd("SELECT ixPerson FROM Person WHERE 1 = 0");
                    }
                    catch (System.Exception e1)
                    {
                        err.LoadFromException(e1);
                    }
                    try
                    {
                        rs = cmd.Execute();
                    }
                    catch (System.Exception e1)
                    {
                        err.LoadFromException(e1);
                    }
                }
            }
            catch (System.Exception e_EH)
            {
                // Resume is set just before it is tested, so an exception here is recorded and not
                // rethrown.
                err.Resume = true;
                if (err.Resume)
                {
                    err.LoadFromException(e_EH);
                }
                else
                {
                    throw;
                }
            }
            // Clearing err drops any recorded failure, so the caller only sees the returned
            // recordset.
            err.Resume = false;
            err.Clear();
            listNow = rs;
            return listNow;
        }

        /// <summary>
        /// Finds active, non-virtual people other than person 1 whose email or full name equals
        /// sSearch exactly, optionally limited to community accounts. If that query throws, a
        /// fallback without the fVirtual and fCommunity conditions runs, and errors are discarded.
        /// </summary>
        internal static RecordSet ListLogins(string sSearch, bool? fCommunityOnly = null)
        {
            Error err = new Error();
            CCmd cmd = null;
            RecordSet rs = null;
            RecordSet listLogins = null;
            if (!fCommunityOnly.HasValue)
            {
                fCommunityOnly = false;
            }
            cmd =
                __Global.__Current.GetCmd("SELECT ixPerson, sFullName   FROM Person  WHERE fDeleted = 0    AND ixPerson <> 1    AND " +
                                       " fVirtual = 0 " + __Global.__Current.sIif(fCommunityOnly.Value, " AND fCommunity = 1 ", "")
                                       + "   AND ( sEmail = ? OR sFullName = ?) ", "SS");
            // The same search text is bound to both placeholders, one for the email match and one
            // for the name match.
            cmd.SetParam(1, sSearch);
            cmd.SetParam(2, sSearch);
            err.Resume = true;
            try
            {
                rs = cmd.Execute();
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            try
            {
                if (err.Number != 0)
                {
                    try
                    {
                        // The fallback lookup keeps the deleted and person-1 exclusions but drops
                        // the virtual and community filters, even when fCommunityOnly was
                        // requested.
                        cmd = __Global.__Current.GetCmd("SELECT ixPerson, sFullName   FROM Person  WHERE fDeleted = 0    AND ixPerson <> 1    AND ( sEmail = ? OR sFullName = ?) ", "SS");
                    }
                    catch (System.Exception e1)
                    {
                        err.LoadFromException(e1);
                    }
                    try
                    {
                        cmd.SetParam(1, sSearch);
                    }
                    catch (System.Exception e1)
                    {
                        err.LoadFromException(e1);
                    }
                    try
                    {
                        cmd.SetParam(2, sSearch);
                    }
                    catch (System.Exception e1)
                    {
                        err.LoadFromException(e1);
                    }
                    try
                    {
                        rs = cmd.Execute();
                    }
                    catch (System.Exception e1)
                    {
                        err.LoadFromException(e1);
                    }
                }
            }
            catch (System.Exception e_EH)
            {
                err.Resume = true;
                if (err.Resume)
                {
                    err.LoadFromException(e_EH);
                }
                else
                {
                    throw;
                }
            }
            err.Resume = false;
            err.Clear();
            listLogins = rs;
            return listLogins;
        }

        /// <summary>
        /// Runs the same statement twice with %1 swapped out: first as COUNT(ixPerson), then as
        /// ixPerson only when the count is exactly 1. It returns -1 for null input, no match or
        /// several matches. For example, two people sharing a full name give a count of 2, so it
        /// returns -1 and sets fMultipleMatches. For null input the flag is left unchanged.
        /// </summary>
        internal static int GetIxWithNameOrEmailForLogin(string sSearch, ref bool fMultipleMatches)
        {
            int fnReturn = 0;
            String sSQL;
            CCmd cmd;
            int n;
            int ixPerson;
            if (sSearch == null)
            {
                ixPerson = -1;
            }
            else
            {
                ixPerson = -1;
                fMultipleMatches = false;
                sSQL = "SELECT %1 " +
                    "  FROM Person " +
                    " WHERE fDeleted = 0 " +
                    "   AND ixPerson <> 1 " +
                    "   AND fVirtual = 0 " +
                    "   AND ( sEmail = ? " +
                    "Or sFullName = ?) ";
                cmd = __Global.__Current.GetCmd(__Global.__Current.Swap1(sSQL, "COUNT(ixPerson)"), "SS");
                cmd.SetParam(1, sSearch);
                cmd.SetParam(2, sSearch);
                // 0 is the default passed for an empty scalar result, which falls into the
                // no-match path.
                n = (cmd.ExecuteScalarDef(0)).CLng();
                if (n == 1)
                {
                    cmd = __Global.__Current.GetCmd(__Global.__Current.Swap1(sSQL, "ixPerson"), "SS");
                    cmd.SetParam(1, sSearch);
                    cmd.SetParam(2, sSearch);
                    // -1 is passed as the default, matching the "not found" value used elsewhere
                    // in this method.
                    ixPerson = (cmd.ExecuteScalarDef(-1)).CLng();
                }
                else if (n > 1)
                {
                    fMultipleMatches = true;
                }
            }
            fnReturn = ixPerson;
            return fnReturn;
        }

        /// <summary>
        /// Returns the emails of active administrators (fAdministrator exactly 1) other than person
        /// 1, ordered by id. The caller closes the recordset.
        /// </summary>
        internal static RecordSet ListAdminEmails()
        {
            RecordSet listAdminEmails = null;
            CCmd cmd;
            RecordSet rs;
            cmd = __Global.__Current.GetCmd("  SELECT sEmail     FROM Person    WHERE fDeleted = 0      AND ixPerson <> 1    " +
                "  AND fAdministrator = 1 ORDER BY ixPerson ");
            rs = cmd.Execute();
            listAdminEmails = rs;
            return listAdminEmails;
        }

        /// <summary>
        /// The WHERE on ixBug removes the LEFT JOIN rows that have no subscription, so only
        /// subscribers of this bug come back. Passing 0 returns nothing because of "ixBug &lt;&gt;
        /// 0". Unlike the wiki and discussion versions, deleted people are not filtered out;
        /// fDeleted is returned for the caller to check.
        /// </summary>
        internal static RecordSet ListSubscribers(int ixBug)
        {
            RecordSet listSubscribers = null;
            CCmd cmd;
            RecordSet rs;
            cmd = __Global.__Current.GetCmd("  SELECT Person.ixPerson as ixPerson,          sFullName,          sEmail," +
                "          sPhone,          fAdministrator,          fDeleted,          fNotify,          fExpert     FROM " +
                "Person  LEFT JOIN Subscriptions ON Person.ixPerson = Subscriptions.ixPerson    WHERE ixBug = ?" +
                   " AND ixBug <> 0", "I");
            cmd.SetParam(1, ixBug);
            rs = cmd.Execute();
            listSubscribers = rs;
            return listSubscribers;
        }

        /// <summary>
        /// Lists the ids and emails of non-deleted subscribers to one wiki page. An ixWikiPage of 0
        /// matches nothing.
        /// </summary>
        internal static RecordSet ListSubscribersToWikiPage(int ixWikiPage)
        {
            RecordSet listSubscribersToWikiPage = null;
            CCmd cmd;
            RecordSet rs;
            cmd = __Global.__Current.GetCmd("SELECT Person.ixPerson, sEmail FROM Person LEFT JOIN Subscriptions ON Person.ixPerson = Subscriptions.ixPerson WHERE Person.fDeleted = 0 AND Subscriptions.ixWikiPage = ? AND Subscriptions.ixWikiPage <> 0", "I");
            cmd.SetParam(1, ixWikiPage);
            rs = cmd.Execute();
            listSubscribersToWikiPage = rs;
            return listSubscribersToWikiPage;
        }

        /// <summary>
        /// Works the same way as the wiki version but for a discussion topic. The local variable
        /// name only holds the result.
        /// </summary>
        internal static RecordSet ListSubscribersToDiscussTopic(int ixDiscussTopic)
        {
            RecordSet listSubscribersToWikiPage = null;
            CCmd cmd;
            RecordSet rs;
            cmd = __Global.__Current.GetCmd("SELECT Person.ixPerson, sEmail FROM Person LEFT JOIN Subscriptions ON Person.ixPerson = Subscriptions.ixPerson WHERE Person.fDeleted = 0 AND Subscriptions.ixDiscussTopic = ? AND Subscriptions.ixDiscussTopic <> 0", "I");
            cmd.SetParam(1, ixDiscussTopic);
            rs = cmd.Execute();
            listSubscribersToWikiPage = rs;
            return listSubscribersToWikiPage;
        }

        /// <summary>
        /// Marks the person as confirmed. Each step's exception is caught and discarded, and
        /// LogOnPluginEvent fires afterwards whatever the update's outcome.
        /// DeleteUnconfirmedCommunity removes community accounts still at fConfirmed = 0.
        /// </summary>
        static void ConfirmLogon(int ixPerson)
        {
            Error err = new Error();
            CCmd cmd = null;

            err.Resume = true;
            try
            {
                cmd = __Global.__Current.GetCmd("UPDATE Person SET fConfirmed = 1 WHERE ixPerson = ?", "I");
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            try
            {
                cmd.SetParam(1, ixPerson);
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            try
            {
                cmd.ExecuteNonQuery(CacheClear.None);
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            err.Resume = false;
            err.Clear();
            __Global.__Current.LogOnPluginEvent(__Global.__Current.GetMe());
        }

        /// <summary>
        /// Returns true only for a person other than 1 whose row passes the community, virtual and
        /// lockout filters and whose password check succeeds. Success sets the session person,
        /// admin flag, ix_personID and i_fDeleted and confirms the logon. Any other outcome after
        /// the lookup sets ix_personID and i_fDeleted to -1.
        /// </summary>
        internal static Boolean Logon(int ixPerson, string sPassword, bool fRememberPassword)
        {
            Error err = new Error();
            string sCommunityWhere;
            string sFailedLogonClause;
            int nFailedLogonParam;
            CCmd cmd = null;
            RecordSet rs = null;
			string storedPass, storedPassword;
            string encryptedPass;
            Boolean fnReturn = false;
            fnReturn = false;
            if (!Information.IsNumeric(ixPerson))
            {
            }
            // anonymous user
            else if (ixPerson == 1)
            {
            }
            else
            {
                // When community features are off, only non-community accounts can log on here.
                // When they are on with LDAP authentication, only community accounts can. When
                // they are on without LDAP, no community condition applies.
                sCommunityWhere = "";
                // change so that community users can only log out if using LDAP
                if (__Global.__Current.IsCommunityOn())
                {
                    if (__Global.__Current.IsLDAPAuthType(__Global.__Current.g_config.iAuthType))
                    {
                        sCommunityWhere = " AND fCommunity = 1 ";
                    }
                }
                else
                {
                    sCommunityWhere = " AND fCommunity = 0 ";
                }
                // With cMaxFailedLogons set to 5, the clause is "cFailedLogons < ?" bound to 5, so
                // a person with 5 failures finds no row and fails. A setting of 0 or less binds "1
                // = ?" to 1, which always holds and keeps the two parameters declared by "II".
                if (__Global.__Current.g_config.cMaxFailedLogons > 0)
                {
                    sFailedLogonClause = "cFailedLogons < ?";
                    nFailedLogonParam = __Global.__Current.g_config.cMaxFailedLogons;
                }
                else
                {
                    sFailedLogonClause = "1 = ?";
                    nFailedLogonParam = 1;
                }
                cmd = __Global.__Current.GetCmd("SELECT ixPerson, sPassword, sPasswordVersion, fAdministrator " +
                    "  FROM Person " +
                    " WHERE fDeleted = 0 " +
                    "	 AND fVirtual = 0 " + sCommunityWhere +
                    "   AND ixPerson = ? AND " + sFailedLogonClause, "II");
                cmd.SetParam(1, ixPerson);
                cmd.SetParam(2, nFailedLogonParam);
                err.Resume = true;
                try
                {
                    rs = cmd.Execute();
                }
                catch (System.Exception e)
                {
                    err.LoadFromException(e);
                }
                try
                {
                    if (err.Number != 0)
                    {
                        try
                        {
                            // The fallback keeps only the deleted and id conditions, dropping the
                            // virtual, community and lockout filters.
                            cmd = __Global.__Current.GetCmd("SELECT ixPerson, sPassword, sPasswordVersion, fAdministrator " +
                            "  FROM Person " +
                            " WHERE fDeleted = 0 " +
                            "   AND ixPerson = ?", "I");
                        }
                        catch (System.Exception e1)
                        {
                            err.LoadFromException(e1);
                        }
                        try
                        {
                            cmd.SetParam(1, ixPerson);
                        }
                        catch (System.Exception e1)
                        {
                            err.LoadFromException(e1);
                        }
                        try
                        {
                            rs = cmd.Execute();
                        }
                        catch (System.Exception e1)
                        {
                            err.LoadFromException(e1);
                        }
                    }
                }
                catch (System.Exception e_EH)
                {
                    err.Resume = true;
                    if (err.Resume)
                    {
                        err.LoadFromException(e_EH);
                    }
                    else
                    {
                        throw;
                    }
                }
                err.Resume = false;
                err.Clear();
                if (!rs.EOF)
                {
                    // The salt is the leading part of the stored value, with a length that
                    // SaltLength gives for the stored version. The guess is encrypted with the
                    // same version and salt and compared with the stored string.
                    storedPass = (String)rs["sPassword"].Value;
                    storedPassword = __Global.__Current.NullToBlank(rs["sPasswordVersion"]);
                    encryptedPass = __Global.__Current.EncryptPassword(sPassword,
                        storedPassword,
                        Strings.Left(storedPass, __Global.__Current.SaltLength(storedPassword)));

                    // When PasswordsOrLDAP returns false the comparison is skipped and the row
                    // alone grants logon.
                    if (!__Global.__Current.PasswordsOrLDAP() || encryptedPass == storedPass)
                    {
                        // if the user is found, but their password is bad then we log in as
                        // an anonymous user.
                        __Global.__Current.LogOffPluginEvent(__Global.__Current.GetMe());
                        
                        // SetPersonID gets the remember flag, the id and the password encrypted
                        // again with the stored version, with null passed for the salt.
                        __Global.__Current.SetPersonID(fRememberPassword, ixPerson, __Global.__Current.EncryptPassword(sPassword,
                            __Global.__Current.NullToBlank(rs["sPasswordVersion"]), null));
                        
                        fnReturn = true;
                        
                        __Global.__Current.g_fExpert = false;

                        // Admin only when fAdministrator is 1; NullToZero turns a NULL into 0,
                        // which means not admin.
                        __Global.__Current.g_fAdmin = __Global.__Current.NullToZero(rs["fAdministrator"]) == 1;
                    }
                    else
                    {
                        // Records the wrong guess and increments cFailedLogons only when it
                        // differs from the last recorded guess. Wrong passwords "a", "a", "b" in a
                        // row therefore add 2, not 3, toward the lockout limit.
                        cmd = __Global.__Current.GetCmd("UPDATE Person SET sPasswordLastGuess = ?, cFailedLogons = cFailedLogons + 1 WHERE ixPerson = ? AND sPasswordLastGuess <> ?", "SIS");
                        cmd.SetParam(1, encryptedPass);
                        cmd.SetParam(2, ixPerson);
                        cmd.SetParam(3, encryptedPass);
                        cmd.ExecuteNonQuery(CacheClear.None);
                    }
                }
                // The recordset is closed on both the success and failure paths before the session
                // globals are set.
                __Global.__Current.CloseRS(ref rs);

                // we need to do this every time, because the logon return is
                // what determines whether one gets a valid login or not
                // Communities did not properly clear the ixPerson, etc
                if (fnReturn)
                {
                    __Global.__Current.ix_personID = ixPerson;
                    __Global.__Current.i_fDeleted = 0;
                    ConfirmLogon(ixPerson);
                }
                else
                {
                    // we clear ixPerson here to fix the bug where a community person could
                    // attempt to log onto a DrataRa server, and get in. Not good
                    __Global.__Current.ix_personID = -1;
                    __Global.__Current.i_fDeleted = -1;
                }
            }
            return fnReturn;
        }

        /// <summary>
        /// Resolves sPerson to exactly one active person by exact email or full name and then
        /// delegates to Logon, which applies its own community and lockout rules. An empty sPerson
        /// returns false without querying. More than one match sets bMultipleMatches and makes no
        /// logon attempt.
        /// </summary>
        internal static Boolean LogonWithName(string sPerson, string sPassword, bool fRememberPassword, ref bool bMultipleMatches, bool fCommunityOnly)
        {
            // second pass at the function to have it be smart
            // lookup the email and the name for a match
            // just the login, and for community accounts
            Error err = new Error();
            String sCommunityWhere;
            String sVirtualClause;
            CCmd cmd;
            RecordSet rs = null;
            RecordSet rs2;
            int nMatches;
            List<String> sa;
            String sAddr;
            Boolean fRetVal;
            fRetVal = false;
            bMultipleMatches = false;
            if (fCommunityOnly)
            {
                sCommunityWhere = " AND fCommunity = 1 ";
            }
            else
            {
                sCommunityWhere = "";
            }
            sVirtualClause = " AND fVirtual = 0 ";
            // an awkward upgrade case where we haven't upgraded to the version of
            // DrataRa that has the Virtual and Community fields yet. This is an edge case
            // that happens with people who have weird website configs and manage 
            // to show us the Landing page before their DB or code has been upgraded.
            cmd = __Global.__Current.GetCmd("SELECT fCommunity, fVirtual FROM Person WHERE ixPerson = 0");
            err.Resume = true;
            try
            {
                rs = cmd.Execute();
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            try
            {
                __Global.__Current.CloseRS(ref rs);
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            try
            {
                if (err.Number != 0)
                {
                    try
                    {
                        // Both filters are dropped together, so the lookups then match community
                        // and virtual people as well.
                        sCommunityWhere = "";
                    }
                    catch (System.Exception e1)
                    {
                        err.LoadFromException(e1);
                    }
                    try
                    {
                        sVirtualClause = "";
                    }
                    catch (System.Exception e1)
                    {
                        err.LoadFromException(e1);
                    }
                }
            }
            catch (System.Exception e_EH)
            {
                err.Resume = true;
                if (err.Resume)
                {
                    err.LoadFromException(e_EH);
                }
                else
                {
                    throw;
                }
            }
            err.Resume = false;
            err.Clear();
            if (Strings.Len(sPerson) > 0)
            {
                // first approximation. This could be much more efficient
                // just do a where "..." LIKE sSearch and then return count(*)
                // but that will change the behavior in some edge cases (for example, email with and without blank)
                // so this is a kludge that will still return the right stuff, but is less efficient.
                cmd = __Global.__Current.GetCmd("SELECT COUNT(*) as n " +
                    "  FROM Person " +
                    " WHERE fDeleted = 0 " +
                    sVirtualClause +
                    sCommunityWhere +
                    "   AND ( sEmail = ? " +
                    "OR sFullName = ?) ", "SS");
                cmd.SetParam(1, sPerson);
                cmd.SetParam(2, sPerson);
                // Counts exact matches first so the ambiguous and no-match cases can be told apart
                // before an id is fetched.
                nMatches = cmd.ExecuteScalarInt32(0);
                if (nMatches == 1)
                {
                    cmd = __Global.__Current.GetCmd("SELECT ixPerson " +
    "  FROM Person " +
    " WHERE fDeleted = 0 " +
    sVirtualClause +
    sCommunityWhere +
    "   AND ( sEmail = ? " +
    "OR sFullName = ?) ", "SS");
                    cmd.SetParam(1, sPerson);
                    cmd.SetParam(2, sPerson);
                    rs2 = cmd.Execute();
                    // If the row is gone between the count and this select, the session ids are
                    // reset to -1 as a failed logon would set them.
                    if (!rs2.EOF)
                    {
                        fRetVal = Logon((int)rs2["ixPerson"].Value, sPassword, fRememberPassword);
                    }
                    else
                    {
                        __Global.__Current.ix_personID = -1;
                        __Global.__Current.i_fDeleted = -1;
                    }
                    __Global.__Current.CloseRS(ref rs2);
                }
                else if (nMatches == 0)
                {
                    // handle the case where there are multiple entries in sEmail for a person
                    // it is possible that someone will try to login with the "correct" email address
                    // which is not the required field for a login.
                    if (__Global.__Current.WellFormedEmail(sPerson))
                    {
                        cmd = __Global.__Current.GetCmd("SELECT COUNT(*) " +
                            "  FROM Person " +
                        " WHERE fDeleted = 0 " +
                        sVirtualClause +
                        sCommunityWhere +
                        "   AND ( sEmail LIKE ?) ", "S");
                        cmd.SetParam(1, "%" + sPerson + "%");
                        // Continues only when exactly one row contains the text; zero or several
                        // return false with no flag set.
                        if (cmd.ExecuteScalarInt32(0) == 1)
                        {
                            cmd = __Global.__Current.GetCmd("SELECT ixPerson, sEmail " +
                                " FROM Person " +
                            " WHERE fDeleted = 0 " +
                            sVirtualClause +
                            sCommunityWhere +
                            "   AND ( sEmail LIKE ?) ", "S");
                            cmd.SetParam(1, "%" + sPerson + "%");
                            rs2 = cmd.Execute();
                            // The row is read without an EOF check because the count just returned
                            // 1. AddressListFromString splits the stored addresses.
                            sa = MailMessage.AddressListFromString((string)rs2["sEmail"].Value);
                            foreach (string sAddress in sa)
                            {
                                sAddr = sAddress;
                                if (Strings.Trim(sAddr) == sPerson)
                                {
                                    fRetVal = Logon((int)rs2["ixPerson"].Value, sPassword, fRememberPassword);
                                }
                            }
                            __Global.__Current.CloseRS(ref rs2);
                        }
                    }
                }
                else
                {
                    // Several exact matches; the caller learns this through the flag and nothing
                    // is logged on.
                    bMultipleMatches = true;
                }
            }
            return fRetVal;
        }
        
        /// <summary>
        /// Authenticates through FindCreateLDAP, which may create the account when
        /// fLDAPCanCreateAccounts allows it, and then logs on the Person whose sLDAPUid matches.
        /// Community accounts are refused. Success sets the same session state as Logon, but passes
        /// the stored sPassword to SetPersonID.
        /// </summary>
        internal static bool LogonLDAP(string sPerson, string sPassword, bool fRememberPassword)
        {
            CCmd cmd;
            RecordSet rs;
            bool fSuccess;
            
            fSuccess = false;

            // If it looks like an email address, lookup uid
            if (Strings.InStr(sPerson, "@") > 0)
            {
                cmd = __Global.__Current.GetCmd("SELECT sLDAPUid FROM Person WHERE sEmail = ?", "S");
                cmd.SetParam(1, sPerson);
                // Input containing "@" is replaced by that email's sLDAPUid, or by "" when no row
                // matches, before authentication.
                sPerson = cmd.ExecuteScalarDef("").CStr();
            }

            if (__Global.__Current.FindCreateLDAP(sPerson, sPassword, sPerson, __Global.__Current.g_config.fLDAPCanCreateAccounts) != 0)
            {
                cmd = __Global.__Current.GetCmd("SELECT ixPerson, fAdministrator, sPassword FROM Person WHERE sLDAPUid = ?", "S");
                // The lookup uses GetDomainUser of the name passed to FindCreateLDAP, not the raw
                // input.
                cmd.SetParam(1, __Global.__Current.GetDomainUser(sPerson));
                rs = cmd.Execute();
                if (!rs.EOF)
                {
                    // we don't allow community accounts to login using LDAP
                    if (!__Global.__Current.IsCommunityUser((int)rs["ixPerson"].Value))
                    {
                        __Global.__Current.LogOffPluginEvent(__Global.__Current.GetMe());
                        __Global.__Current.SetPersonID(fRememberPassword, (int)rs["ixPerson"].Value, (String)rs["sPassword"].Value);
                        __Global.__Current.g_fExpert = false;
                        __Global.__Current.g_fAdmin = __Global.__Current.NullToZero(rs["fAdministrator"]) == 1;

                        __Global.__Current.ix_personID = (int)rs["ixPerson"].Value;
                        __Global.__Current.i_fDeleted = 0;
                        // Confirms the logon as Logon does, using the id just stored in
                        // ix_personID.
                        ConfirmLogon(__Global.__Current.ix_personID);
                        __Global.__Current.CloseRS(ref rs);
                        fSuccess = true;
                    }
                }
            }
            return fSuccess;
        }

        /// <summary>
        /// True when GetLDAPUser returns at least one row; the recordset is closed before
        /// returning.
        /// </summary>
        internal static bool LDAPUserExists(string sLDAPUid)
        {
            RecordSet rs;
            bool fExists;

            fExists = false;

            rs = __Global.__Current.GetLDAPUser(sLDAPUid);
            fExists = !rs.EOF;
            __Global.__Current.CloseRS(ref rs);

            return fExists;
        }

        /// <summary>
        /// One prepared command is rebound on each pass. The first pass tries the name unchanged,
        /// and later passes append " (i)". Rows of ixPersonOriginal are ignored, so a person keeps
        /// their own name. If "Pat" and "Pat (2)" belong to others, the result is "Pat (3)". The
        /// loop runs until a free name is found.
        /// </summary>
        internal static string SafePersonName(int ixPersonOriginal, String sNameOriginal)
        {
            // generates a unique name based on the original name and a person passed in.
            // If a change is made to the name, we append (2), (3), etc...
            CCmd cmd;
            int i;
            String sName;
            bool fDone;
            String fnReturn = null;
            cmd = __Global.__Current.GetCmd("SELECT COUNT(*) FROM Person WHERE sFullName = ? AND ixPerson <> ?", "SI");
            i = 1;
            sName = sNameOriginal;
            fDone = false;
            while (!fDone)
            {
                if (i > 1)
                {
                    sName = sNameOriginal + " (" + i.CStr() + ")";
                }
                cmd.SetParam(1, sName);
                cmd.SetParam(2, ixPersonOriginal);
                fDone = (cmd.ExecuteScalarInt32(0)) == 0;
                ++i;
            }
            fnReturn = sName;
            return fnReturn;
        }

        /// <summary>
        /// Kept as a forwarder; the result is identical to CountLicensed.
        /// </summary>
        [Deprecated("Use CountLicensed instead")]
        internal static int Count()
        {
            return CountLicensed();
        }

        /// <summary>
        /// Counts active, non-virtual, non-community people other than person 1, then subtracts
        /// one. For example, 11 matching rows return 10. If that query throws, the fallback counts
        /// all active people other than 1. If both fail, n stays 0 and -1 is returned.
        /// </summary>
        internal static int CountLicensed()
        {
            Error err = new Error();
            CCmd cmd = null;
            int n = 0;
            cmd = __Global.__Current.GetCmd("  SELECT count(*) as n     FROM Person    WHERE fDeleted = 0 \t" +
                                         "   AND fVirtual = 0 \t   AND fCommunity = 0      AND ixPerson <> 1 ");
            err.Resume = true;
            try
            {
                n = cmd.ExecuteScalarInt32();
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            try
            {
                if (err.Number != 0)
                {
                    try
                    {
                        cmd = __Global.__Current.GetCmd("  SELECT count(*) as n     FROM Person    WHERE fDeleted = 0 " +
                                                        "     AND ixPerson <> 1 ");
                    }
                    catch (System.Exception e1)
                    {
                        err.LoadFromException(e1);
                    }
                    try
                    {
                        n = cmd.ExecuteScalarInt32();
                    }
                    catch (System.Exception e1)
                    {
                        err.LoadFromException(e1);
                    }
                }
            }
            catch (System.Exception e_EH)
            {
                err.Resume = true;
                if (err.Resume)
                {
                    err.LoadFromException(e_EH);
                }
                else
                {
                    throw;
                }
            }
            err.Resume = false;
            err.Clear();
            // don't include the anon user for the purposes of license checking
            n--;
            return n;
        }

        /// <summary>
        /// Counts every active person except person 1, including virtual and community accounts,
        /// with no decrement.
        /// </summary>
        internal static int CountAll()
        {
            CCmd cmd = null;
            int fnReturn = 0;
            cmd = __Global.__Current.GetCmd("  SELECT count(*) as n     FROM Person    WHERE fDeleted = 0 " +
                                         "     AND ixPerson <> 1 ");
            fnReturn = cmd.ExecuteScalarInt32().CLng();
            return fnReturn;
        }

        /// <summary>
        /// Counts active, non-virtual people other than person 1 whose sPassword is empty, NULL, or
        /// of string length 2 as measured by GetSqlStringLengthClause. Community accounts are
        /// included. When bIncludeLoggedOnUser is false, the current person is also left out.
        /// </summary>
        internal static int CountBlankPasswordUsers(bool bIncludeLoggedOnUser)
        {
            string sAnon = null;
            string wherePiece;
            CCmd cmd = null;
            RecordSet rs = null;
            int rsLength;
            int fnReturn = 0;
            if (!bIncludeLoggedOnUser)
            {
                // The current person's id is added as literal text; when sAnon stays null,
                // concatenation treats it as empty.
                sAnon = " AND ixPerson <> " + __Global.__Current.GetPersonID();
            }
            wherePiece = __Global.__Current.GetSqlStringLengthClause("sPassword") + " = 2 ";

            cmd = __Global.__Current.GetCmd("  SELECT count(*) as n     FROM Person   " +
                " WHERE fDeleted = 0 " +
                "\t   AND fVirtual = 0 " +
            "     AND ixPerson <> 1 " + sAnon + "     AND (sPassword = '' OR sPassword IS NULL OR " +
                wherePiece + " )");
            // The single count row is read through its alias n and the recordset is closed before
            // returning.
            rs = cmd.Execute();
            rsLength = rs["n"].Value.CLng();
            __Global.__Current.CloseRS(ref rs);
            fnReturn = rsLength;
            return fnReturn;
        }

        /// <summary>
        /// Uses the same conditions as CountBlankPasswordUsers but returns id, email and name rows,
        /// left open for the caller.
        /// </summary>
        internal static RecordSet ListBlankPasswordUsers(bool bIncludeLoggedOnUser)
        {
            string sAnon = null;
            string wherePiece;
            CCmd cmd = null;
            RecordSet listBlankPasswordUsers = null;
            RecordSet rs = null;
            if (!bIncludeLoggedOnUser)
            {
                sAnon = " AND ixPerson <> " + __Global.__Current.GetPersonID();
            }
            wherePiece = __Global.__Current.GetSqlStringLengthClause("sPassword") + " = 2 ";

            cmd = __Global.__Current.GetCmd("  SELECT ixPerson, sEmail, sFullName" +
                "     FROM Person   " +
                " WHERE fDeleted = 0 " +
                "\t   AND fVirtual = 0 " +
            "     AND ixPerson <> 1 " + sAnon + "     AND (sPassword = '' OR sPassword IS NULL OR " +
                wherePiece + ")");
            rs = cmd.Execute();
            listBlankPasswordUsers = rs;
            return listBlankPasswordUsers;
        }

        /// <summary>
        /// Counts bugs per assignee and category, ordered by person name and then category order.
        /// The inner joins leave out bugs whose project, person, area or category row is missing.
        /// Which bugs count is decided by SummaryRowClauses, and when IsAnyUser is true the rows
        /// are narrowed to SQLUsersPeople.
        /// </summary>
        internal static RecordSet Summary()
        {
            String sWhere;
            String sIn = null;
            CCmd cmd;
            RecordSet rs;
            sWhere = "";
            if (__Global.__Current.IsAnyUser())
            {
                // Starts with " AND ", so it appends to whatever condition SummaryRowClauses
                // returns.
                sWhere = " AND ixPerson IN (" + __Global.__Current.SQLUsersPeople(ref sIn) + ") ";
            }
            cmd = __Global.__Current.GetCmd(
               "       SELECT count(*) as n," +
               "               Person.ixPerson as ixPersonAssignedTo," +
               "               Person.sFullName as sFullName," +
               "               Bug.ixCategory as ixCategory" +
               "          FROM ((((Bug INNER JOIN Project ON Bug.ixProject = Project.ixProject)" +
               "    INNER JOIN Person ON Bug.ixPersonAssignedTo = Person.ixPerson)" +
               "    INNER JOIN Area ON Bug.ixArea = Area.ixArea)" +
               "    INNER JOIN Category ON Bug.ixCategory = Category.ixCategory)" +
               "         WHERE " + __Global.__Current.SummaryRowClauses() +
                sWhere +
                               "     GROUP BY Person.sFullName, Person.ixPerson, Category.iOrder, Bug.ixCategory " +
                               "      ORDER BY Person.sFullName ASC, Category.iOrder ASC, Bug.ixCategory ASC ");
            // Category.iOrder is in the GROUP BY so that it can also appear in the ORDER BY.
            rs = cmd.Execute();
            return rs;
        }

        /// <summary>
        /// Reads the current row's name directly and leaves the assignee id and the count array rgn
        /// to UtilGetSummaryRow, keyed on the ixPersonAssignedTo column alias from Summary.
        /// </summary>
        internal static void GetSummaryRow(RecordSet rs, ref int ixPersonAssignedTo, ref String sFullName, ref int[] rgn)
        {
            sFullName = (string)rs["sFullName"].Value;
            __Global.__Current.UtilGetSummaryRow(rs, "ixPersonAssignedTo", ref ixPersonAssignedTo, ref rgn);
        }

        /// <summary>
        /// Sets dtLastDailyTask to dt for every person whose sTimeZoneKey is '*'. Exceptions from
        /// each step are caught and discarded, so a failure leaves the rows unchanged without
        /// telling the caller.
        /// </summary>
        internal static void UpdateDefaultDtLastDailyTask(DateTime dt)
        {
            Error err = new Error();
            CCmd cmd = null;
            err.Resume = true;
            try
            {
                cmd = __Global.__Current.GetCmd("UPDATE Person SET dtLastDailyTask = ? WHERE sTimeZoneKey = '*'", "D");
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            try
            {
                cmd.SetParam(1, dt);
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            try
            {
                cmd.ExecuteNonQuery(CacheClear.None);
            }
            catch (System.Exception e)
            {
                err.LoadFromException(e);
            }
            err.Resume = false;
            err.Clear();
        }

        /// <summary>
        /// The ids are read before the update because afterwards no row would match ixBugWorkingOn.
        /// WorkOn with 0 then runs for each collected person, one call per id.
        /// </summary>
        internal static void StopAllWorkOnBug(int ixBug)
        {
            CCmd cmd;
            RecordSet rs;
            List<int> listPeople = new List<int>();
            cmd = __Global.__Current.GetCmd("SELECT ixPerson FROM Person WHERE ixBugWorkingOn = ?", "I");
            cmd.SetParam(1, ixBug);
            for (rs = cmd.Execute(); !rs.EOF; rs.MoveNext())
            {
                // NullToZero turns a NULL ixPerson into 0 before it is stored in the list.
                listPeople.Add(__Global.__Current.NullToZero(rs["ixPerson"]));
            }
            __Global.__Current.CloseRS(ref rs);
            cmd = __Global.__Current.GetCmd("UPDATE Person SET ixBugWorkingOn = 0 WHERE ixBugWorkingOn = ?", "I");
            cmd.SetParam(1, ixBug);
            cmd.ExecuteNonQuery(CacheClear.None);
            // Their running intervals end as stopping work ends them.
            foreach (int ixPerson in listPeople)
            {
                CTimeInterval.WorkOn(ixPerson, 0);
            }
        }

        /// <summary>
        /// Removes community accounts that are still unconfirmed, that is fConfirmed = 0 because
        /// ConfirmLogon never ran for them. The age test comes from GetHourDiffClause on
        /// dtRegistered with 48. A count runs first, and the DELETE only runs when at least one row
        /// matches.
        /// </summary>
        internal static void DeleteUnconfirmedCommunity()
        {
            String sWhereClause;
            CCmd cmd;
            sWhereClause = " WHERE fCommunity = 1 " +
                "   AND fConfirmed = 0 " +
                "   AND " + __Global.__Current.GetHourDiffClause("dtRegistered", 48, false);
            cmd = __Global.__Current.GetCmd("SELECT Count(*) FROM Person " + sWhereClause);
            if (cmd.ExecuteScalarInt32() > 0)
            {
                cmd = __Global.__Current.GetCmd("DELETE FROM Person " + sWhereClause);
                cmd.ExecuteNonQuery();
            }
        }
    }
}

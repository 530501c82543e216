////////////////////////////////////////////////////////////////////////////
//
//  views.cs
//
//  File contains ColTypeFromSort, SortFromColType
//  
//  File contains GridContentAssignedTo, GridContentOpenedBy, GridContentCommunityOpenedBy
//  GridContentDoneBy, GridContentFixFor, GridContentPriority
//  GridContentStatus, GridContentCategory
//  
//  File contains GetViews, GetView
//
////////////////////////////////////////////////////////////////////////////

using System;
using Wasabi;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using Wasabi.Runtime.Mail;
using Wasabi.Runtime.Web;

using ObdaLor.Ferret;
using ObdaLor.AppDomainTools;

using ObdaLor.DrataRa.UI;

namespace ObdaLor.DrataRa
{
    using DateTime = System.DateTime;
    partial class __Global : GlobalBase
    {
        /// <summary>
        /// Converts a grouping/sort code into a column-type code by testing branches in order, with
        /// the first match winning. Each branch accepts a low code and a second form; for most
        /// branches that second form is the same code plus 100. For example, 12 and 112 both give
        /// 1, and 0 and 100 both give 2. The second form of several branches is a COLTYPE_DG_
        /// constant. If one of those constants equalled the literal of an earlier branch, the
        /// earlier branch would win.
        /// </summary>
        [ExecuteAnywhere]
        internal int ColTypeFromSort(int iGroupBy) /*As Integer*/
        {
            int result = 0;
            // Only the first match matters, so adding a branch that reuses a value tested above
            // has no effect on the result.
            if (iGroupBy == 0 || iGroupBy == 100)
            {
                result = 2;
            }
            else if (iGroupBy == 2 || iGroupBy == COLTYPE_DG_FULLNAME)
            {
                result = 3;
            }
            else if (iGroupBy == 3 || iGroupBy == COLTYPE_DG_FIRSTCOMMENT)
            {
                result = 8;
            }
            else if (iGroupBy == 4 || iGroupBy == COLTYPE_DG_COUNT_REPLIES)
            {
                result = 9;
            }
            else if (iGroupBy == 5 || iGroupBy == COLTYPE_DG_GROUP)
            {
                result = 22;
            }
            else if (iGroupBy == 6 || iGroupBy == COLTYPE_DG_FAVORITE)
            {
                result = 5;
            }
            else if (iGroupBy == 7 || iGroupBy == COLTYPE_DG_POST_DATE)
            {
                result = 4;
            }
            else if (iGroupBy == 8 || iGroupBy == 108)
            {
                result = 7;
            }
            else if (iGroupBy == 9 || iGroupBy == 109)
            {
                result = 21;
            }
            else if (iGroupBy == 10 || iGroupBy == 110)
            {
                result = 17;
            }
            else if (iGroupBy == 11 || iGroupBy == 111)
            {
                result = 16;
            }
            else if (iGroupBy == 12 || iGroupBy == 112)
            {
                // Worked trace: ColTypeFromSort(112) lands here and returns 1. SortFromColType(1)
                // then returns 12, so a round trip always comes back in the low form, never the
                // +100 form.
                result = 1;
            }
            else if (iGroupBy == 13 || iGroupBy == 113)
            {
                result = 15;
            }
            else if (iGroupBy == 14 || iGroupBy == 114)
            {
                result = 13;
            }
            else if (iGroupBy == 17 || iGroupBy == 117)
            {
                result = 18;
            }
            else if (iGroupBy == 18 || iGroupBy == 118)
            {
                result = 19;
            }
            else if (iGroupBy == 19 || iGroupBy == 119)
            {
                result = 10;
            }
            else if (iGroupBy == 20 || iGroupBy == 120)
            {
                result = 11;
            }
            else if (iGroupBy == 21 || iGroupBy == 121)
            {
                result = 6;
            }
            else if (iGroupBy == 22 || iGroupBy == 122)
            {
                result = 20;
            }
            else if (iGroupBy == 23 || iGroupBy == 123)
            {
                result = 14;
            }
            else if (iGroupBy == 24 || iGroupBy == 124)
            {
                result = 12;
            }
            else if (iGroupBy == 25 || iGroupBy == 125)
            {
                // From 25 upward, every listed code maps to itself: 25 gives 25 and 125 also gives
                // 25. The same holds for 26, 27, 28 and 30 through 33.
                result = 25;
            }
            else if (iGroupBy == 26 || iGroupBy == 126)
            {
                result = 26;
            }
            else if (iGroupBy == 27 || iGroupBy == 127)
            {
                result = 27;
            }
            else if (iGroupBy == 28 || iGroupBy == 128)
            {
                result = 28;
            }
            else if (iGroupBy == 30 || iGroupBy == 130)
            {
                result = 30;
            }
            else if (iGroupBy == 31 || iGroupBy == 131)
            {
                result = 31;
            }
            else if (iGroupBy == 32 || iGroupBy == 132)
            {
                result = 32;
            }
            else if (iGroupBy == 33 || iGroupBy == 133)
            {
                result = 33;
            }
            else
            {
                // Any input that matches no branch returns -1. Callers must treat -1 as "no column
                // type"; it is not a valid index.
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Inverse of ColTypeFromSort: turns a column-type code back into the low form of the
        /// grouping/sort code. It is not a strict inverse, because several column types share one
        /// result and the +100 forms are never produced. For example, SortFromColType(21) is 9, and
        /// ColTypeFromSort(9) gives 21 again.
        /// </summary>
        [ExecuteAnywhere]
        internal int SortFromColType(int iColType) /*As Integer*/
        {
            int result = 0;
            switch (iColType)
            {
                // Column type 2 maps back to sort 0, matching ColTypeFromSort(0) == 2.
                case 2:
                    result = 0;
                    break;
                case 3:
                    result = 2;
                    break;
                // Column types 3, 23 and 24 all map back to sort 2. ColTypeFromSort(2) yields only
                // 3, so 23 or 24 does not survive a round trip: 23 becomes 2, which then becomes
                // 3.
                case 23:
                    result = 2;
                    break;
                case 24:
                    result = 2;
                    break;
                case 8:
                    result = 3;
                    break;
                case 9:
                    result = 4;
                    break;
                case 22:
                    result = 5;
                    break;
                case 5:
                    result = 6;
                    break;
                case 4:
                    result = 7;
                    break;
                case 7:
                    result = 8;
                    break;
                case 21:
                    result = 9;
                    break;
                case 17:
                    result = 10;
                    break;
                case 16:
                    result = 11;
                    break;
                case 1:
                    result = 12;
                    break;
                case 15:
                    result = 13;
                    break;
                case 13:
                    result = 14;
                    break;
                case 18:
                    result = 17;
                    break;
                case 19:
                    result = 18;
                    break;
                case 10:
                    result = 19;
                    break;
                case 11:
                    result = 20;
                    break;
                case 6:
                    result = 21;
                    break;
                case 20:
                    result = 22;
                    break;
                case 14:
                    result = 23;
                    break;
                case 12:
                    result = 24;
                    break;
                // As in ColTypeFromSort, codes 25 to 28 and 30 to 33 map to themselves.
                case 25:
                    result = 25;
                    break;
                case 26:
                    result = 26;
                    break;
                case 27:
                    result = 27;
                    break;
                case 28:
                    result = 28;
                    break;
                case 30:
                    result = 30;
                    break;
                case 31:
                    result = 31;
                    break;
                case 32:
                    result = 32;
                    break;
                case 33:
                    result = 33;
                    break;
                // Any unlisted column type, including 29 and negative values, returns -1, the same
                // "not found" marker that ColTypeFromSort uses.
                default:
                    result = -1;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Memoises RawGridContentAssignedTo for the most recent call only, using one set of
        /// g_cacheLast_ fields. This helps grid rendering when consecutive rows repeat a value.
        /// Only fOpen and ixPersonAssignedTo form the key. A call that repeats that pair gets the
        /// stored string even if fMarkup or the phone, email or name arguments differ.
        /// </summary>
        internal string GridContentAssignedTo(bool fMarkup, int fOpen /*As Integer*/, int ixPersonAssignedTo /*As Integer*/, string sPhoneAssignedTo, string sEmailAssignedTo, string sPersonAssignedTo) /*As String*/
        {
            string result;

            // Hit: the same pair as the previous computed call, so the stored string is returned
            // without calling the Raw function.
            if (fOpen == g_cacheLast_GridContentAssignedTo_fopen && ixPersonAssignedTo == g_cacheLast_GridContentAssignedTo_ixpersonassignedto)
            {
                result = g_cacheLast_GridContentAssignedTo_Result;
            }
            else
            {
                // Miss: compute the cell, then store the result and its key together. This single
                // entry is overwritten on every miss, so alternating values such as A, B, A never
                // hit.
                result = RawGridContentAssignedTo(fMarkup, fOpen, ixPersonAssignedTo, sPhoneAssignedTo, sEmailAssignedTo, sPersonAssignedTo);
                g_cacheLast_GridContentAssignedTo_Result = result;
                g_cacheLast_GridContentAssignedTo_fopen = fOpen;
                g_cacheLast_GridContentAssignedTo_ixpersonassignedto = ixPersonAssignedTo;
            }

            return result;
        }

        internal string GridContentOpenedBy(bool fMarkup, int ixPersonOpenedBy /*As Integer*/, string sPhoneOpenedBy, string sEmailOpenedBy, string sPersonOpenedBy) /*As String*/
        {
            string result;

            // Same single-entry scheme as above, keyed only on the person index. The markup flag
            // and the contact strings are not compared.
            if (ixPersonOpenedBy == g_cacheLast_GridContentOpenedBy_ixpersonopenedby)
            {
                result = g_cacheLast_GridContentOpenedBy_Result;
            }
            else
            {
                result = RawGridContentOpenedBy(fMarkup, ixPersonOpenedBy, sPhoneOpenedBy, sEmailOpenedBy, sPersonOpenedBy);
                g_cacheLast_GridContentOpenedBy_Result = result;
                g_cacheLast_GridContentOpenedBy_ixpersonopenedby = ixPersonOpenedBy;
            }

            return result;
        }

        internal string GridContentCommunityOpenedBy(bool fMarkup, int ixPersonCommunityOpenedBy /*As Integer*/, string sPhoneOpenedBy, string sEmailOpenedBy, string sPersonOpenedBy) /*As String*/
        {
            string result;

            // Keyed only on ixPersonCommunityOpenedBy, using fields separate from
            // GridContentOpenedBy. The two columns therefore do not evict each other's entry.
            if (ixPersonCommunityOpenedBy == g_cacheLast_GridContentCommunityOpenedBy_ixpersoncommunityopenedby)
            {
                result = g_cacheLast_GridContentCommunityOpenedBy_Result;
            }
            else
            {
                result = RawGridContentCommunityOpenedBy(fMarkup, ixPersonCommunityOpenedBy, sPhoneOpenedBy, sEmailOpenedBy, sPersonOpenedBy);
                g_cacheLast_GridContentCommunityOpenedBy_Result = result;
                g_cacheLast_GridContentCommunityOpenedBy_ixpersoncommunityopenedby = ixPersonCommunityOpenedBy;
            }

            return result;
        }

        internal string GridContentDoneBy(bool fMarkup, int ixPersonDoneBy /*As Integer*/, string sPhoneDoneBy, string sEmailDoneBy, string sPersonDoneBy) /*As String*/
        {
            string result;

            // Keyed only on ixPersonDoneBy; the other arguments are passed to the Raw function
            // only on a miss.
            if (ixPersonDoneBy == g_cacheLast_GridContentDoneBy_ixpersondoneby)
            {
                result = g_cacheLast_GridContentDoneBy_Result;
            }
            else
            {
                result = RawGridContentDoneBy(fMarkup, ixPersonDoneBy, sPhoneDoneBy, sEmailDoneBy, sPersonDoneBy);
                g_cacheLast_GridContentDoneBy_Result = result;
                g_cacheLast_GridContentDoneBy_ixpersondoneby = ixPersonDoneBy;
            }

            return result;
        }

        internal string GridContentFixFor(bool fMarkup, int ixFixFor /*As Integer*/, string sFixFor, DateTime dtFixFor) /*As String*/
        {
            string result;

            // Keyed only on ixFixFor, so sFixFor and dtFixFor are read only when the index changes
            // from the previous call.
            if (ixFixFor == g_cacheLast_GridContentFixFor_ixfixfor)
            {
                result = g_cacheLast_GridContentFixFor_Result;
            }
            else
            {
                result = RawGridContentFixFor(fMarkup, ixFixFor, sFixFor, dtFixFor);
                g_cacheLast_GridContentFixFor_Result = result;
                g_cacheLast_GridContentFixFor_ixfixfor = ixFixFor;
            }

            return result;
        }

        internal string GridContentPriority(bool fMarkup, int ixPriority /*As Integer*/, string sPriority) /*As String*/
        {
            string result;

            // Keyed only on ixPriority; sPriority is used only on a miss.
            if (ixPriority == g_cacheLast_GridContentPriority_ixpriority)
            {
                result = g_cacheLast_GridContentPriority_Result;
            }
            else
            {
                result = RawGridContentPriority(fMarkup, ixPriority, sPriority);
                g_cacheLast_GridContentPriority_Result = result;
                g_cacheLast_GridContentPriority_ixpriority = ixPriority;
            }

            return result;
        }

        internal string GridContentStatus(bool fMarkup, int ixStatus /*As Integer*/, bool fClosed, int nStatusSort /*As Integer*/) /*As String*/
        {
            string result;

            // Unlike the person and fix-for cells, this key includes all four arguments. A change
            // in fMarkup, fClosed or nStatusSort alone therefore forces recomputation.
            if (fMarkup == g_cacheLast_GridContentStatus_fmarkup && ixStatus == g_cacheLast_GridContentStatus_ixstatus && fClosed == g_cacheLast_GridContentStatus_fclosed && nStatusSort == g_cacheLast_GridContentStatus_nstatussort)
            {
                result = g_cacheLast_GridContentStatus_Result;
            }
            else
            {
                // Each key field is stored alongside the result so the next call can compare all
                // four against it.
                result = RawGridContentStatus(fMarkup, ixStatus, fClosed, nStatusSort);
                g_cacheLast_GridContentStatus_Result = result;
                g_cacheLast_GridContentStatus_fmarkup = fMarkup;
                g_cacheLast_GridContentStatus_ixstatus = ixStatus;
                g_cacheLast_GridContentStatus_fclosed = fClosed;
                g_cacheLast_GridContentStatus_nstatussort = nStatusSort;
            }

            return result;
        }

        internal string GridContentCategory(bool fMarkup, int ixCategory /*As Integer*/) /*As String*/
        {
            string result;

            // Key is fMarkup plus ixCategory, so marked-up and plain renderings of the same
            // category are cached as separate misses.
            if (fMarkup == g_cacheLast_GridContentCategory_fmarkup && ixCategory == g_cacheLast_GridContentCategory_ixcategory)
            {
                result = g_cacheLast_GridContentCategory_Result;
            }
            else
            {
                result = RawGridContentCategory(fMarkup, ixCategory);
                g_cacheLast_GridContentCategory_Result = result;
                g_cacheLast_GridContentCategory_fmarkup = fMarkup;
                g_cacheLast_GridContentCategory_ixcategory = ixCategory;
            }

            return result;
        }

        /// <summary>
        /// Returns the view menu items. When g_oFragmentCache is set, it goes through that cache;
        /// when it is null, RawGetViews runs on every call.
        /// </summary>
        internal CViewMenuItem[] GetViews() /*As CView()*/
        {
            const string sFunction = "GetViews";

            string sParameters = "";

            string sCacheKey = null;
            object oCacheValue = null;
            // Without a fragment cache there is no key to build, so the raw list is computed
            // directly.
            if (g_oFragmentCache == null)
            {
                oCacheValue = RawGetViews();
            }
            else
            {
                //Get the cache key.
                sCacheKey = MD5Hash(FB_LANGUAGE + ":" + sParameters);

                //Check the cache.
                if (!g_oFragmentCache.Retrieve(sFunction, sCacheKey, ref oCacheValue, 1, false))
                {
                    //If we didn't get it from the cache, run the function and save the results
                    oCacheValue = RawGetViews();
                    // The key is an MD5 hash of FB_LANGUAGE, a colon and the empty parameter
                    // string, so each UI language gets its own cached list. Retrieve fills
                    // oCacheValue through ref only on a hit, and a miss stores the freshly built
                    // list for later calls.
                    g_oFragmentCache.Store(sFunction, sCacheKey, oCacheValue, "", 1, false);
                }
            }
            // convert from object and return
            return oCacheValue as CViewMenuItem[];
        }

        /// <summary>
        /// Cached lookup of a single view by name, following the same pattern as GetViews. The view
        /// name becomes part of the cache key, so each language and name pair is cached on its own.
        /// If the stored or computed value is not a CViewMenuItem, the final as-cast returns null.
        /// </summary>
        internal CViewMenuItem GetView(string sView /*As String*/) /*As CView*/
        {
            const string sFunction = "GetView";

            // Joining a one-element array just yields sView itself. The key is therefore MD5 of
            // the language, a colon and the view name; for a view named "x" that is the hash of
            // FB_LANGUAGE + ":x".
            string sParameters = Strings.Join(new object[] { sView }, ",");

            string sCacheKey = null;
            object oCacheValue = null;
            if (g_oFragmentCache == null)
            {
                // No fragment cache, so the view is resolved on every call.
                oCacheValue = RawGetView(sView);
            }
            else
            {
                //Get the cache key.
                sCacheKey = MD5Hash(FB_LANGUAGE + ":" + sParameters);

                //Check the cache.
                if (!g_oFragmentCache.Retrieve(sFunction, sCacheKey, ref oCacheValue, 1, false))
                {
                    //If we didn't get it from the cache, run the function and save the results
                    oCacheValue = RawGetView(sView);
                    // Store on a miss, so the next request for the same view in the same language
                    // is served from the cache.
                    g_oFragmentCache.Store(sFunction, sCacheKey, oCacheValue, "", 1, false);
                }
            }

            // convert from object and return
            return oCacheValue as CViewMenuItem;
        }

        internal void list_was()
        {
        }

    }
}

/*
 * Per-request cache slots for the partial class __Global, each pairing a RegExp, TimeZoneHelper or
 * int field with a bool flag that records whether it has been filled. Every slot starts at its
 * default (null, 0 or false) with each __Global instance, so the flag, not the value, tells
 * whether the slot is set.
 */
using System;

namespace ObdaLor.DrataRa
{
	internal partial class __Global : Wasabi.Runtime.GlobalBase
	{
		// The static locals of functions in other files, kept as fields named
		// __Function_local with an _inited flag: made on a function's first call in the request,
		// then reused.

		// __Global.Utilities.cs
		private Wasabi.Runtime.RegExp __StripLeadingZeros_re;
		/// <summary>
		/// While this is false, the pattern field above still holds its default of null.
		/// </summary>
		private bool __StripLeadingZeros_re_inited;
		private Wasabi.Runtime.RegExp __StripNonNumeric_re;
		private bool __StripNonNumeric_re_inited;
		private Wasabi.Runtime.RegExp __ContainsAdvancedTables_reAdvancedTable;
		private bool __ContainsAdvancedTables_reAdvancedTable_inited;

		// __Global.DatesAndTimeZones.cs (the server's offset is read once a request)
		private object g_nServerTimeZoneOffset;
		/// <summary>
		/// Each time-zone function has its own TimeZoneHelper slot and flag rather than sharing
		/// one, so filling one slot leaves the others unset.
		/// </summary>
		private ObdaLor.DateTime.TimeZoneHelper __ListTimeZones_o;
		private bool __ListTimeZones_o_inited;
		private ObdaLor.DateTime.TimeZoneHelper __GetTimeZoneDisplayName_o;
		private bool __GetTimeZoneDisplayName_o_inited;
		private ObdaLor.DateTime.TimeZoneHelper __GetTimeZoneShortDisplayNameAdjusted_o;
		private bool __GetTimeZoneShortDisplayNameAdjusted_o_inited;
		private ObdaLor.DateTime.TimeZoneHelper __GetServerTimeZoneDisplayName_o;
		private bool __GetServerTimeZoneDisplayName_o_inited;
		private ObdaLor.DateTime.TimeZoneHelper __GetServerTimeZoneOffsetAdjusted_o;
		private bool __GetServerTimeZoneOffsetAdjusted_o_inited;
		private ObdaLor.DateTime.TimeZoneHelper __GetPersonTimeZoneOffsetAdjusted_oTimeZoneHelper;
		private bool __GetPersonTimeZoneOffsetAdjusted_oTimeZoneHelper_inited;
		private ObdaLor.DateTime.TimeZoneHelper __InternalGetCTZOffset_oTimeZoneHelper;
		private bool __InternalGetCTZOffset_oTimeZoneHelper_inited;
		private ObdaLor.DateTime.TimeZoneHelper __InternalGetCTZTransition_oTimeZoneHelper;
		private bool __InternalGetCTZTransition_oTimeZoneHelper_inited;
		private ObdaLor.DateTime.TimeZoneHelper __GetTimeZoneOffset_oTimeZoneHelper;
		private bool __GetTimeZoneOffset_oTimeZoneHelper_inited;
		private ObdaLor.DateTime.TimeZoneHelper __GetSiteTimeZoneOffsetAdjusted_oTimeZoneHelper;
		private bool __GetSiteTimeZoneOffsetAdjusted_oTimeZoneHelper_inited;

		// __Global.PersonAndPermissionCache.cs
		private int __GetAnyAdmin_ixFailSafeAdmin;
		/// <summary>
		/// This flag is needed because an int field defaults to 0, which cannot be told apart from
		/// a stored 0.
		/// </summary>
		private bool __GetAnyAdmin_ixFailSafeAdmin_inited;
		/// <summary>
		/// The same reasoning applies here, since an admin count of 0 looks like an unfilled slot
		/// without its flag.
		/// </summary>
		private int __AdminCount_ixAdminCount;
		private bool __AdminCount_ixAdminCount_inited;
	}
}

namespace ObdaLor.DrataRa
{
	internal partial class __Global
	{
		// The column types of the discussion topic list (100 and up, beside the case list's
		// 0-99: ColTypeFromSort pairs each case sort code with its "+100 partner") and of the
		// wiki page list (200 and up, after COLTYPE_WP_HEADLINE).
		[Wasabi.Runtime.ExecuteAnywhereAttribute]
		public const int COLTYPE_DG_FULLNAME = 102;
		[Wasabi.Runtime.ExecuteAnywhereAttribute]
		public const int COLTYPE_DG_FIRSTCOMMENT = 103;
		[Wasabi.Runtime.ExecuteAnywhereAttribute]
		public const int COLTYPE_DG_COUNT_REPLIES = 104;
		[Wasabi.Runtime.ExecuteAnywhereAttribute]
		public const int COLTYPE_DG_GROUP = 105;
		[Wasabi.Runtime.ExecuteAnywhereAttribute]
		public const int COLTYPE_DG_FAVORITE = 106;
		[Wasabi.Runtime.ExecuteAnywhereAttribute]
		public const int COLTYPE_DG_POST_DATE = 107;
		[Wasabi.Runtime.ExecuteAnywhereAttribute]
		public const int COLTYPE_WP_LAST_EDITOR = 202;
		[Wasabi.Runtime.ExecuteAnywhereAttribute]
		public const int COLTYPE_WP_LAST_COMMENT = 203;
	}
}

/*
 * ADO's enum values as integer constants, one static class per ADO enum; RecordSet uses
 * ObjectStateEnum for State and LockTypeEnum in Open.
 */
namespace Wasabi.Runtime.ADO {
	/// <summary>
	/// ADO's numeric constants, with the values ADO gives them.
	/// </summary>
	[Global]
	public static class XactAttribEnum {
		public const int adXactCommitRetaining = 131072;
		public const int adXactAbortRetaining = 262144;
	}

	[Global]
	public static class ObjectStateEnum {
		public const int adStateClosed = 0;
		public const int adStateOpen = 1;
	}

	[Global]
	public static class CursorTypeEnum {
		public const int adOpenForwardOnly = 0;
		public const int adOpenKeyset = 1;
	}

	[Global]
	public static class LockTypeEnum {
		/// <summary>
		/// Open uses this when no LockType is given; any other LockType makes the RecordSet
		/// writable.
		/// </summary>
		public const int adLockReadOnly = 1;
		public const int adLockOptimistic = 3;
	}
}

using System;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database;
using System.Data.SqlClient;
using static Wasabi.Runtime.Conversion;

namespace ObdaLor.DrataRa {
	/// <summary>BugOutlineUpdate</summary>
	internal class BugOutlineUpdate {
		private BugOutlineUpdate() {}

		public void NonStaticFix() {
			CBugOutlineQuery squery = new CBugOutlineQuery();
			squery.IncludeEntireFamily = true;
			RecordSet rs = squery.GetCommand().Execute();
			__Global.__Current.CloseRS(ref rs);
		}

		/// <summary>
		/// Appends a child bug to the parent, updating all of the nested set properties for the nested sets
		/// </summary>
		/// <param name="ixBug">The child to append</param>
		/// <param name="ixBugParent">The parent to append to</param>
		/// <remarks>Since moving the bug changes the nested set for all bugs in both nested sets, we take the locks of both
		/// and then requery the bugs to ensure that they haven't changed while we're updating them.</remarks>
		public static void AppendToParent(int ixBug, int ixBugParent) {
			CBug bugChild = null;
			CBug bugParent = null;
			int ixBugRoot = 0;
			int ixBugRootOther = 0;
			String keyLock = null;
			String keyLockOther = null;

			if (ixBug == ixBugParent) {
				return;
			}
			bugChild = new CBug();
			bugParent = new CBug();
			if (!bugChild.LoadNonEditable(Conversion.CStr(ixBug))) {
				return;
			}
			if (!bugParent.LoadNonEditable(Conversion.CStr(ixBugParent))) {
				return;
			}
			// The append shifts the parent's tree too, so the locks are keyed on the child's current
			// root and on the parent's (a top-level parent with no stored root is its own root). They
			// are taken before the re-check in CanAppendToParent, so that check sees stable trees,
			// and the lower root first, so that two appends between the same two trees cannot wait
			// on each other.
			ixBugRoot = System.Math.Min(bugChild.ixBugRoot, bugParent.ixBugRoot > 0 ? bugParent.ixBugRoot : bugParent.ixBug);
			ixBugRootOther = System.Math.Max(bugChild.ixBugRoot, bugParent.ixBugRoot > 0 ? bugParent.ixBugRoot : bugParent.ixBug);
			keyLock = GetLockForRoot(ixBugRoot);
			if (Strings.Len(keyLock) == 0) {
				throw new System.Exception("Unable to get lock for update of nested set with root: " + ixBugRoot + ".");
			}
			if (ixBugRootOther != ixBugRoot) {
				keyLockOther = GetLockForRoot(ixBugRootOther);
				if (Strings.Len(keyLockOther) == 0) {
					ReleaseLockForRoot(ixBugRoot, keyLock);
					throw new System.Exception("Unable to get lock for update of nested set with root: " + ixBugRootOther + ".");
				}
			}
			if (CanAppendToParent(bugChild, bugParent)) {
				// If it already exists in one, remove it temporarily.
				if (bugChild.ixBugParent > 0) {
					// Removing first turns the child into a root at 0..width-1, which
					// InternalAppendToParent relies on. Removal also shifts coordinates in the old
					// tree, so the child is reloaded before use.
					InternalRemoveFromParent(bugChild);
					bugChild.LoadNonEditable(Conversion.CStr(bugChild.ixBug));
				}
				// The parent was read before the locks were held, so it is reloaded as well.
				bugParent.LoadNonEditable(Conversion.CStr(bugParent.ixBug));

				// Now append to the new one.
				InternalAppendToParent(bugChild, bugParent);
			}

			ReleaseLockForRoot(ixBugRoot, keyLock);
			if (ixBugRootOther != ixBugRoot) {
				ReleaseLockForRoot(ixBugRootOther, keyLockOther);
			}
		}

		/// <summary>
		/// Removes a child bug from its parent, updating all of the nested set properties for the nested set
		/// </summary>
		/// <param name="ixBug">Bug to remove from parent</param>
		public static void RemoveFromParent(int ixBug) {
			CBug bug = null;
			int ixBugRoot = 0;
			String keyLock = null;

			bug = new CBug();
			if (!bug.LoadNonEditable(Conversion.CStr(ixBug))) {
				return;
			}
			if (!(bug.ixBugParent > 0)) {
				return;
			}
			ixBugRoot = bug.ixBugRoot;
			keyLock = GetLockForRoot(ixBugRoot);
			if (Strings.Len(keyLock) == 0) {
				throw new System.Exception("Unable to get lock for update of nested set with root: " + bug.ixBugRoot + ".");
			}
			if (CanRemoveFromParent(bug)) {
				InternalRemoveFromParent(bug);
			}

			ReleaseLockForRoot(ixBugRoot, keyLock);
		}

		/// <summary>
		/// Returns a boolean describing whether or not the bug can be appended to the parent
		/// </summary>
		/// <param name="bug">The child bug</param>
		/// <param name="bugParent">The parent bug</param>
		/// <returns>A boolean describing whether or not the bug can be appended to the parent</returns>
		/// <remarks>This actually requeries the bugs to ensure the nested set properties haven't changed since the bugs were last retrieved.</remarks>
		private static bool CanAppendToParent(CBug bug, CBug bugParent) {
			CBug bugCurrent = null;
			CBug bugCurrentParent = null;
			bool fCanAppendToParent = false;

			bugCurrent = new CBug();
			bugCurrentParent = new CBug();
			// Re-reads both bugs after the lock is held. A change to either bug's parent or root
			// since loading means another update intervened, and nothing is done.
			if (!bugCurrent.LoadNonEditable(Conversion.CStr(bug.ixBug)) || bugCurrent.ixBugParent != bug.ixBugParent || bugCurrent.ixBugRoot != bug.ixBugRoot) {
				fCanAppendToParent = false;
			} else if (!bugCurrentParent.LoadNonEditable(Conversion.CStr(bugParent.ixBug)) || bugCurrentParent.ixBugParent != bugParent.ixBugParent || bugCurrentParent.ixBugRoot != bugParent.ixBugRoot) {
				fCanAppendToParent = false;
			} else {
				fCanAppendToParent = bugCurrent.CanAppendToParent(bugCurrentParent);
			}

			return fCanAppendToParent;
		}

		/// <summary>
		/// Appends a bug to its parent, updating the nested set
		/// </summary>
		/// <param name="bug">The child bug</param>
		/// <param name="bugParent">The parent bug</param>
		private static void InternalAppendToParent(CBug bug, CBug bugParent) {
			int iSetWidth = 0;
			CCmd cmdShiftLeft = null;
			CCmd cmdShiftRightParent = null;
			CCmd cmdShiftRightTarget = null;
			CCmd cmdUpdate = null;

			// The span includes both ends, e.g. left 0, right 3 gives a width of 4.
			iSetWidth = bug.iSetRight - bug.iSetLeft + 1;
			// A top-level parent may have no stored root. Setting it to itself lets the shift
			// below, which filters on ixBugRoot, include the parent row.
			if (!(bugParent.ixBugParent > 0)) {
				cmdUpdate = __Global.__Current.GetCmd("UPDATE Bug SET ixBugRoot = ? WHERE ixBug = ?", "II");
				cmdUpdate.SetParam(1, bugParent.ixBug);
				cmdUpdate.SetParam(2, bugParent.ixBug);
				cmdUpdate.ExecuteNonQuery();
				bugParent.ixBugRoot = bugParent.ixBug;
			}

			// Shift all bug boundaries to the right of bugParent.iSetRight over to the right by iSetWidth to prepare for the insert
			cmdShiftLeft = __Global.__Current.GetCmd("UPDATE Bug SET"
				+ "\t iSetLeft = " + __Global.__Current.GetSqlIIF("iSetLeft > " + bugParent.iSetRight, "iSetLeft + " + iSetWidth, "iSetLeft")
				+ ", \t\t iSetRight = " + __Global.__Current.GetSqlIIF("iSetRight >= " + bugParent.iSetRight, "iSetRight + " + iSetWidth, "iSetRight")
				+ " WHERE"
				+ "\t ixBugRoot = ?", "I");
			// Uses the parent's pre-shift iSetRight throughout. Rights at or above it grow, so the
			// parent itself widens. Lefts strictly above it move, so the parent's left and earlier
			// nodes stay put.
			cmdShiftLeft.SetParam(1, bugParent.ixBugRoot);
			cmdShiftLeft.ExecuteNonQuery();

			// The child subtree starts at 0, so adding the parent's old iSetRight puts it in the
			// gap just opened. Example: parent 0..1 with a child of 0..3 gives the parent 0..5 and
			// the child 1..4. The subtree also moves into the parent's tree. A child with no stored
			// root is the root of its own set, as CNestedSetQueryResult reads it.
			cmdShiftRightParent = __Global.__Current.GetCmd("UPDATE Bug SET"
				+ "\tiSetLeft = iSetLeft + " + bugParent.iSetRight
				+ ", \t\tiSetRight = iSetRight + " + bugParent.iSetRight
				+ ", \t\tixBugRoot = ? WHERE"
				+ "\tixBugRoot = ? AND "
				+ "\t\tiSetLeft BETWEEN ? AND ?", "IIII");
			cmdShiftRightParent.SetParam(1, bugParent.ixBugRoot);
			cmdShiftRightParent.SetParam(2, bug.ixBugRoot > 0 ? bug.ixBugRoot : bug.ixBug);
			cmdShiftRightParent.SetParam(3, bug.iSetLeft);
			cmdShiftRightParent.SetParam(4, bug.iSetRight);
			cmdShiftRightParent.ExecuteNonQuery();

			// Fill in the gap
			cmdShiftRightTarget = __Global.__Current.GetCmd("UPDATE Bug SET"
				+ "\tiSetLeft = " + (bug.iSetLeft + bugParent.iSetRight)
				+ ", \t\tiSetRight = " + (bug.iSetRight + bugParent.iSetRight)
				+ ", \t\tixBugRoot = ?, \t\tixBugParent = ? WHERE"
				+ "\tixBug = ?", "III");
			cmdShiftRightTarget.SetParam(1, bugParent.ixBugRoot);
			cmdShiftRightTarget.SetParam(2, bugParent.ixBug);
			cmdShiftRightTarget.SetParam(3, bug.ixBug);
			cmdShiftRightTarget.ExecuteNonQuery();
		}

		/// <summary>
		/// Returns a boolean describing whether or not the bug can be removed from the parent
		/// </summary>
		/// <param name="bug">The child bug</param>
		/// <returns>A boolean describing whether or not the bug can be removed from the parent</returns>
		/// <remarks>This actually requeries the bugs to ensure the nested set properties haven't changed since the bugs were last retrieved.</remarks>
		private static bool CanRemoveFromParent(CBug bug) {
			CBug bugCurrent = null;
			bool fCanRemoveFromParent = false;

			bugCurrent = new CBug();
			if (!bugCurrent.LoadNonEditable(Conversion.CStr(bug.ixBug)) || bugCurrent.ixBugParent != bug.ixBugParent || bugCurrent.ixBugRoot != bug.ixBugRoot) {
				fCanRemoveFromParent = false;
			} else if (!(bugCurrent.ixBugParent > 0)) {
				fCanRemoveFromParent = false;
			} else {
				fCanRemoveFromParent = true;
			}

			return fCanRemoveFromParent;
		}

		/// <summary>
		/// Removes a bug from its parent, updating the nested set
		/// </summary>
		/// <param name="bug">The child bug</param>
		private static void InternalRemoveFromParent(CBug bug) {
			CCmd cmdShiftToEnd = null;
			CCmd cmdDetachFromParent = null;
			int iWidth = 0;
			CCmd cmdGapClosinglevel1 = null;

			// First shift the node and its children so that the bug becomes the root of its own set.
			cmdShiftToEnd = __Global.__Current.GetCmd("UPDATE Bug SET"
				+ "\tiSetLeft = iSetLeft - " + bug.iSetLeft
				+ ", \t\tiSetRight = iSetRight - " + bug.iSetLeft
				+ ", \t\tixBugRoot = ? WHERE"
				+ "\tixBugRoot = ? AND "
				+ "\t\tiSetLeft BETWEEN ? AND ? ", "IIII");
			cmdShiftToEnd.SetParam(1, bug.ixBug);
			cmdShiftToEnd.SetParam(2, bug.ixBugRoot);
			cmdShiftToEnd.SetParam(3, bug.iSetLeft);
			cmdShiftToEnd.SetParam(4, bug.iSetRight);
			cmdShiftToEnd.ExecuteNonQuery();

			cmdDetachFromParent = __Global.__Current.GetCmd("UPDATE Bug SET"
				+ "\tiSetLeft = ?, "
				+ "\t\tiSetRight = ?, "
				+ "\t\tixBugRoot = ?, "
				+ "\t\tixBugParent = ? WHERE"
				+ "\tixBug = ?", "IIIII");
			cmdDetachFromParent.SetParam(1, 0);
			// Root at 0 with right equal to the old span minus one, matching the shifted children.
			// For example, old 4..7 becomes 0..3.
			cmdDetachFromParent.SetParam(2, bug.iSetRight - bug.iSetLeft);
			cmdDetachFromParent.SetParam(3, bug.ixBug);
			cmdDetachFromParent.SetParam(4, 0);
			cmdDetachFromParent.SetParam(5, bug.ixBug);
			cmdDetachFromParent.ExecuteNonQuery();

			iWidth = bug.iSetRight - bug.iSetLeft + 1;
			// Close the gap
			cmdGapClosinglevel1 = __Global.__Current.GetCmd("UPDATE Bug SET"
				+ "\t iSetLeft = " + __Global.__Current.GetSqlIIF("iSetLeft > " + bug.iSetLeft, "iSetLeft - " + iWidth, "iSetLeft")
				+ ", \t\t iSetRight = " + __Global.__Current.GetSqlIIF("iSetRight > " + bug.iSetLeft, "iSetRight - " + iWidth, "iSetRight")
				+ " WHERE"
				+ "\t ixBugRoot = ?", "I");
			cmdGapClosinglevel1.SetParam(1, bug.ixBugRoot);
			cmdGapClosinglevel1.ExecuteNonQuery();
		}

		/// <summary>
		/// Regenerates the nested set for the root of the nested set that the bug lies in by rerunning queries on the table and rewriting data
		/// </summary>
		/// <param name="ixBug">The bug we wish to regenerate</param>
		/// <remarks>
		/// We query a CBugOutline for the family that the bug belongs to, which will pull it out in order, and then regenerate the nested sets based on
		/// nesting level using dictionaries.
		/// </remarks>

		public static void RegenerateNestedSet(int ixBug) {
			CBug bug = null;
			String keyLock = null;
			CBug bugCheckMembership = null;
			CBugOutlineQuery squery = null;
			CBugOutline outline = null;
			RecordSet rs = null;
			WasabiDictionary<int> dictLeft = null;
			WasabiDictionary<int> dictRight = null;
			Object[] rgBugs = null;

			bug = new CBug();
			if (!bug.LoadNonEditable(Conversion.CStr(ixBug))) {
				return;
			}
			keyLock = GetLockForRoot(bug.ixBugRoot);
			if (Strings.Len(keyLock) == 0) {
				throw new System.Exception("Unable to get lock for update of nested set with root: " + bug.ixBugRoot + ".");
			}
			// Re-read under the lock. If the bug has moved to another tree, the lock held is for
			// the wrong root, so nothing is rewritten.
			bugCheckMembership = new CBug();
			if (!bugCheckMembership.LoadNonEditable(Conversion.CStr(ixBug))) {
				ReleaseLockForRoot(bug.ixBugRoot, keyLock);
				return;
			}
			if (!(bugCheckMembership.ixBugRoot == bug.ixBugRoot)) {
				ReleaseLockForRoot(bug.ixBugRoot, keyLock);
				return;
			}
			squery = new CBugOutlineQuery();
			squery.AddOrderBy("Bug.iSetLeft");
			// The root row may have no ixBugRoot stored, hence the ixBug match as well. Ordering
			// by iSetLeft keeps children in their current order.
			squery.AddWhere("Bug.ixBug = @ixRoot OR Bug.ixBugRoot = @ixRoot");
			squery.SetParamInt("ixRoot", bug.ixBugRoot);
			squery.IncludeEntireFamily = true;
			outline = new CBugOutline();
			rs = squery.GetCommand().Execute();
			outline.LoadFromRS(rs, null);
			__Global.__Current.CloseRS(ref rs);

			// Now, take the resulting outline and regenerate the nested set values.
			dictLeft = new WasabiDictionary<int>();
			dictRight = new WasabiDictionary<int>();
			rgBugs = outline.Roots;
			// Only the first root is renumbered. Numbering starts at 0 so that HasAncestors treats
			// it as a root.
			if (!(Information.UBound(rgBugs) < 0)) {
				CBugOutlineNode node = (CBugOutlineNode)rgBugs[0];
				RegenerateNestedSetPropertiesForNode(node, dictLeft, dictRight, 0);
			}
			// Save to the database
			while (outline.MoveNext()) {
				CBugOutlineNode bugCurrent = (CBugOutlineNode)outline.Current;
				CCmd cmd = __Global.__Current.GetCmd("UPDATE Bug SET iSetLeft = ?, iSetRight = ? WHERE ixBug = ?", "III");
				cmd.SetParam(1, CLng(dictLeft[Conversion.CStr(bugCurrent.ixBug)]));
				cmd.SetParam(2, CLng(dictRight[Conversion.CStr(bugCurrent.ixBug)]));
				cmd.SetParam(3, bugCurrent.ixBug);
				cmd.ExecuteNonQuery();
			}

			ReleaseLockForRoot(bug.ixBugRoot, keyLock);
			return;
		}

		/// <summary>
		/// Regenerates nested set attributes for a node and its children
		/// </summary>
		/// <param name="node">the current node we're evaluating</param>
		/// <param name="dictLeft">Dictionary of iSetLeft by ixBug</param>
		/// <param name="dictRight">Dictionary of iSetRight by ixBug</param>
		/// <param name="iSetLeftCurrent">The iSetLeft of the current node</param>
		/// <returns>the iSetRight of the current node, which is used when regenerating nested set properties</returns>
		/// <remarks>This essentially does an in-order walk over the tree to regenerate the nested set coordinates. It generates the
		/// proper properties because when we retrieve the outline with CBug, we have the bugs returned in the order dictated by
		/// iSetLeft so the in-order walk will be exactly what we desire as the new nested set properties</remarks>
		private static int RegenerateNestedSetPropertiesForNode(CBugOutlineNode node, WasabiDictionary<int> dictLeft, WasabiDictionary<int> dictRight, int iSetLeftCurrent) {
			CBugOutlineNode nodeChild = null;
			int iSetRight = 0;

			// Each node takes one slot on entry and one after its children. A root with one leaf
			// child gets root 0..3 and child 1..2.
			dictLeft[Conversion.CStr(node.ixBug)] = iSetLeftCurrent;
			foreach (CBugOutlineNode currentNode in node.Children) {
				nodeChild = currentNode;
				// The value returned is the child's right, and the next sibling starts one past
				// it.
				iSetLeftCurrent = RegenerateNestedSetPropertiesForNode(nodeChild, dictLeft, dictRight, iSetLeftCurrent + 1);
			}
			iSetLeftCurrent++;
			dictRight[Conversion.CStr(node.ixBug)] = iSetLeftCurrent;
			iSetRight = iSetLeftCurrent;

			return iSetRight;
		}

		/// <summary>
		/// Attempts to get a lock for the nested set with the given root.
		/// </summary>
		/// <param name="ixRoot">The root</param>
		/// <returns>The lock string value | or "" if it fails</returns>
		/// <remarks>We will attempt to spin for up to 30 seconds to see if we can acquire the lock</remarks>
		private static String GetLockForRoot(int ixRoot) {
			bool fSoftTImeout = false;
			return CLock.GetLockOrSpin("NestedSetRoot_" + ixRoot, 120, ref fSoftTImeout, 30);
		}

		/// <summary>
		/// Releases the lock for the nested set with the given root.
		/// </summary>
		/// <param name="ixRoot">The root</param>
		private static void ReleaseLockForRoot(int ixRoot, String sKey) {
			CLock.ReleaseLock("NestedSetRoot_" + ixRoot, sKey);
		}
	}
}

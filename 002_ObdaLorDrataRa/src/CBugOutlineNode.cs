/*
 * Holds one bug's place in the outline: its id, its parent id, its row columns in data, its
 * children, and display and match flags. Setting Parent or Depth keeps ixParent and the depths of
 * the whole subtree in step, and setting either ContainsSubtree flag to true passes it up to the
 * ancestors. DeepTreeCopyForListGroup copies a subtree and marks the nodes in one list group.
 * HoursIncludingChildren sums an hours column over open descendants and keeps the result for each
 * column.
 */
namespace ObdaLor.DrataRa {
    using System.Collections;
    using Wasabi.Runtime;
    using Wasabi.Runtime.ADO;

    internal class CBugOutlineNode {

	public int ixBug;

	/// <summary>
	/// Zero means no parent; the Parent setter keeps this equal to the parent's ixBug.
	/// </summary>
	public int ixParent;

	/// <summary>
	/// Null when the node is built without a record set; MatchesQuery is then false.
	/// </summary>
	public Hashtable data;

	public ArrayList listChildren;

	/// <summary>
	/// On nodes made by DeepTreeCopyForListGroup this is the node that was copied; otherwise it is
	/// null.
	/// </summary>
	public CBugOutlineNode copyOf;

	public int listGroupOrder;

	CBugOutlineNode nodeParent;

	int cDepth;

	bool fExpanded;

	bool fUnderCollapsedTree;

	bool fContainsSubtreeMatch;

	bool fMatchesListGroup;

	bool fContainsSubtreeListGroupMatch;

	internal CBugOutlineNode(int ixBug, int ixParent, RecordSet rs = null) {
	    this.ixBug = ixBug;
	    this.ixParent = ixParent;
	    this.fExpanded = false;
	    this.fUnderCollapsedTree = false;
	    this.fContainsSubtreeMatch = false;
	    this.fMatchesListGroup = false;
	    this.fContainsSubtreeListGroupMatch = false;
	    this.copyOf = null;
	    this.listGroupOrder = -1;
	    this.listChildren = new ArrayList();
	    this.cDepth = 0;

	    if (rs != null) {
		this.data = __Global.__Current.DictFromRS(rs);
	    }
	}

	public CBugOutlineNode Parent {
	    get {
		return this.nodeParent;
	    }
	    // Doesn't add this node to the parent's children; AddChild does both. Example: a parent at
	    // depth 2 puts this node at 3 and its children at 4.
	    set {
		nodeParent = value;
		if (nodeParent != null) {
		    this.ixParent = nodeParent.ixBug;
		    this.Depth = (nodeParent.Depth + 1);
		} else {
		    this.ixParent = 0;
		    this.Depth = 0;
		}
	    }
	}

	public int Depth {
	    get {
                return cDepth;
	    }
	    // Recurses through the whole subtree, so the cost grows with its size.
	    set {
		this.cDepth = value;
		foreach (CBugOutlineNode child in this.listChildren) {
		    child.Depth = value + 1;
		}
	    }
	}

	public bool IsExpanded {
	    get {
                return fExpanded;
	    }
		
	    set {
                this.fExpanded = value;
	    }
	}

	public bool IsUnderCollapsedTree {
	    get {
                return fUnderCollapsedTree;
	    }
	    set {
                fUnderCollapsedTree = value;
	    }
	}

	public bool ContainsSubtreeMatch {
	    get {
                return fContainsSubtreeMatch;
	    }
	    // Only true travels upward, and it stops at the first ancestor already true; setting false
	    // clears no ancestor.
	    set {
                this.fContainsSubtreeMatch = value;
                if (nodeParent != null && fContainsSubtreeMatch && (nodeParent.ContainsSubtreeMatch == false)) {
                    nodeParent.ContainsSubtreeMatch = fContainsSubtreeMatch;
                }
	    }
	}

	public bool ContainsSubtreeListGroupMatch {
	    get {
                return fContainsSubtreeListGroupMatch;
	    }
	    set {
                this.fContainsSubtreeListGroupMatch = value;
                if (nodeParent != null && fContainsSubtreeListGroupMatch && (nodeParent.ContainsSubtreeListGroupMatch == false)) {
                    nodeParent.ContainsSubtreeListGroupMatch = fContainsSubtreeListGroupMatch;
                }
	    }
	}

	/// <summary>
	/// Returns a new array on each read; use AddChild to change the children.
	/// </summary>
	public object[] Children {
	    get {
		return this.listChildren.ToArray();
	    }
	}

	public bool HasChildren {
	    get {
                return (listChildren.Count > 0);
	    }
	}

	public bool MatchesQuery {
	    get {
                // The query-match column must convert to exactly 1.
                return ((data != null) && (Wasabi.Runtime.Conversion.CLng(data[CBugOutlineQuery.sColumnMatchesQuery]) == 1));
	    }
	}

	public bool MatchesListGroup {
	    get {
                return fMatchesListGroup;
	    }
	    set {
                this.fMatchesListGroup = value;
	    }
	}

	/// <summary>
	/// Counts only direct children that neither match nor have a matching descendant.
	/// </summary>
	public int CountChildrenNotMatching {
	    get {
		int result = 0;
		result = 0;
		foreach (CBugOutlineNode child in this.listChildren) {
		    if ((!(child.MatchesQuery) && !(child.ContainsSubtreeMatch))) {
			result = (result + 1);
		    }
		}
		return result;
	    }
	}

	public int CountChildrenNotMatchingListGroup {
	    get {
                int result = 0;
                result = 0;
                foreach (CBugOutlineNode child in this.listChildren) {
                    if ((!(child.MatchesListGroup) && !(child.ContainsSubtreeListGroupMatch))) {
                        result = (result + 1);
                    }
                }
                return result;
	    }
	}

	public CBugOutlineNode DeepTreeCopyForListGroup(CListGroup listGroup) {
	    return this.DeepTreeCopyForListGroupHelper(null, listGroup);
	}

	/// <summary>
	/// Copies this node and its subtree, giving each copy a shallow clone of data. Parent is set
	/// before Depth, and children are copied after the node's own flags, so a matching descendant's
	/// ContainsSubtreeListGroupMatch reaches ancestor copies that already exist. MatchesListGroup
	/// is not taken from the source; it is decided afresh for each copy.
	/// </summary>
	private CBugOutlineNode DeepTreeCopyForListGroupHelper(CBugOutlineNode parentNodeCopy, CListGroup listGroup) {
	    CBugOutlineNode result = default(CBugOutlineNode);
	    result = new CBugOutlineNode(this.ixBug, this.ixParent);
	    result.data = (Hashtable)this.data.Clone();
	    result.Parent = parentNodeCopy;
	    result.Depth = this.Depth;
	    result.IsExpanded = this.IsExpanded;
	    result.IsUnderCollapsedTree = this.IsUnderCollapsedTree;
	    result.ContainsSubtreeMatch = this.ContainsSubtreeMatch;
	    result.listGroupOrder = this.listGroupOrder;
	    result.copyOf = this;
	    
	    if (result.MatchesQuery && listGroup.sGroupByValue == __Global.__Current.GetGroupByValue(result, listGroup.sGroupByName)) {
		result.MatchesListGroup = true;
		// Copies are made in pre-order, so this keeps the first match in outline order.
		if (listGroup.nodeFirstMatch == null) {
		    listGroup.nodeFirstMatch = result;
		}
		if (result.Parent != null) {
		    result.Parent.ContainsSubtreeListGroupMatch = true;
		}
	    }
	    
	    foreach (CBugOutlineNode child in this.listChildren) {
		// Children are appended directly instead of through AddChild, because Parent is already
		// set on each copy.
		result.listChildren.Add(child.DeepTreeCopyForListGroupHelper(result, listGroup));
	    }
	    
	    return result;
	}

	public void AddChild(CBugOutlineNode nodeChild) {
	    nodeChild.Parent = this;
	    this.listChildren.Add(nodeChild);
	}

	WasabiDictionary<double> __HoursIncludingChildren_dictHoursIncludingChildren = new WasabiDictionary<double>();

	/// <summary>
	/// The first result for each column name is kept and reused by later calls on this node.
	/// Example: an open node with 5 hrsRemaining, an open child with 3 and a closed child with 4
	/// gives 8; a closed node with the same children gives 3.
	/// </summary>
	public double HoursIncludingChildren(string sColumnHrs) {
	    double result = 0;
	    double hrs;
	    if (!__HoursIncludingChildren_dictHoursIncludingChildren.Exists(sColumnHrs)) {
		hrs = Conversion.NullToZeroDbl(this.data[sColumnHrs]);

		if (((sColumnHrs == "hrsCurrEst") || (sColumnHrs == "hrsRemaining"))
		    && !Conversion.NullToBool(this.data["fOpen"])) {
		    hrs = 0;
		}

		if (hrs < 0 && sColumnHrs == "hrsRemaining") {
		    hrs = 0;
		}

		foreach (CBugOutlineNode child in this.listChildren) {
		    // Closed children and all their descendants are left out, except for hrsElapsed, which
		    // sums every child.
		    if (Conversion.NullToBool(child.data["fOpen"]) || sColumnHrs == "hrsElapsed") {
			hrs += child.HoursIncludingChildren(sColumnHrs);
		    }
		}

		__HoursIncludingChildren_dictHoursIncludingChildren[sColumnHrs] = hrs;
	    }
	    result = __HoursIncludingChildren_dictHoursIncludingChildren[sColumnHrs];
	    return result;
	}
    }
}

/*
 * Turns a record set of bug rows into a forest of CBugOutlineNode objects and hands the nodes out
 * in depth-first order. LoadFromRS makes one node per row with a positive nested id.
 * BuildTreeWithSort then links children to parents, chooses roots, sets depths and marks the
 * ancestors of query matches. The object is its own enumerator: GetEnumerator resets the shared
 * index, and the first MoveNext flattens the roots into rgNodesFlat, cut to the cap set by
 * ExceedsLimit, so walks started on the same object share one position.
 */
namespace ObdaLor.DrataRa {
    using System;
    using System.Collections;
    using Wasabi.Runtime;
    using Strings = Wasabi.Runtime.Strings;
    using Wasabi.Runtime.ADO;
    using ObdaLor.Core;

    internal class CBugOutline : IEnumerable, IEnumerator {
	
	public BugOutlineMode mode;
	
	/// <summary>
	/// Every node in record order; tree building, root selection, match marking and list-group
	/// numbering all go through this list.
	/// </summary>
	ArrayList listNodesDuringBuild;
	
	ArrayList listRoots;
	
	/// <summary>
	/// Nodes keyed by the decimal string of their bug id, used to find a parent from ixParent and
	/// to look up sort-list entries.
	/// </summary>
	WasabiDictionary<CBugOutlineNode> dictNodes;
	
	/// <summary>
	/// cCount is the number of nodes loaded, before any cap from ExceedsLimit; cCountQuery counts
	/// those among them whose MatchesQuery is true.
	/// </summary>
	int cCount;
	
	int cCountQuery;
	
	/// <summary>
	/// Position in rgNodesFlat; -1 means no walk has started and tells MoveNext to rebuild the flat
	/// array.
	/// </summary>
	int ixNodeFlat;
	
	CBugOutlineNode[] rgNodesFlat;

	/// <summary>
	/// When no mode is given the outline is built as a hierarchy; in any other mode nothing is
	/// linked, so every node becomes a root.
	/// </summary>
	internal CBugOutline(BugOutlineMode? mode = null) {
	    this.ixNodeFlat = -1;
	    this.rgNodesFlat = new CBugOutlineNode[] {

            };
	    if (!mode.HasValue) {
		mode = BugOutlineMode.Hierarchy;
	    }
	    this.mode = mode.Value;
	    this.listRoots = new ArrayList();
	    this.listNodesDuringBuild = new ArrayList();
	    this.dictNodes = new WasabiDictionary<CBugOutlineNode>();
	    this.cCount = 0;
	    this.cCountQuery = 0;
	}

	/// <summary>
	/// Returns a new array, so changing it leaves the roots as they are.
	/// </summary>
	public object[] Roots {
	    get {
		return listRoots.ToArray();
	    }
	}

       public int Count {
            get {
                return cCount;
	    }
	}

	public int CountInQuery {
	    get {
                return cCountQuery;
	    }
	}

	public bool EOF {
	    get {
                return (this.cCount == 0) || !(this.ixNodeFlat < cCount);
	    }
	}

	/// <summary>
	/// Valid only after MoveNext has returned true; before that the index is -1, or the array is
	/// null after Reset.
	/// </summary>
	public object Current {
	    get {
		return rgNodesFlat[ixNodeFlat];
	    }
	}

	public CBugOutlineNode[] FlatArray {
	    get {
                CBugOutlineNode[] result = null;
                BuildFlatNodeArray();
                result = rgNodesFlat;
                return result;
	    }
	}

	public void LoadFromRS(RecordSet rs) {
	    this.LoadFromRS(rs, null);
	}

	public void LoadFromRS(RecordSet rs, string sSortIx = null) {
	    if (sSortIx == null) {
		sSortIx = null;
	    }

	    // Clears earlier results, including the built-node record in BuildNodeIntoTree, so the
	    // object can be reloaded.
	    this.__BuildNodeIntoTree_dictBuilt = new WasabiDictionary<bool>();
	    this.cCount = 0;
	    this.cCountQuery = 0;
	    this.listNodesDuringBuild = new ArrayList();
	    this.listRoots = new ArrayList();
	    this.dictNodes = new WasabiDictionary<CBugOutlineNode>();
	    
	    // Reads to the end of the record set, leaving it at EOF; rows are kept in record order,
	    // which later decides child order and root order.
	    while (!rs.EOF) {
		this.AddNode(rs);
		rs.MoveNext();
	    }

	    this.BuildTreeWithSort(sSortIx);
	}
	
	public IEnumerator GetEnumerator() {
	    IEnumerator result = null;
	    this.Reset();
	    result = this;
	    return result;
	}

	/// <summary>
	/// The flat array is built on the first call after Reset, so any load or cap change made before
	/// the walk is picked up. Example: three flat nodes give an upper bound of 2, so the fourth
	/// call moves the index to 3 and returns false.
	/// </summary>
	public bool MoveNext() {
	    bool result = false;
	    if (ixNodeFlat < 0) {
		this.BuildFlatNodeArray();
	    }

	    ixNodeFlat++;
	    result = ixNodeFlat <= Information.UBound(rgNodesFlat, null);
	    return result;
	}

	public void Reset() {
	    rgNodesFlat = null;
	    ixNodeFlat = -1;
	}

	private void BuildFlatNodeArray() {
	    ArrayList listNodes;
	    listNodes = new ArrayList();
	    foreach (CBugOutlineNode node in this.listRoots) {
		this.BuildNodeIntoFlatNodeArray(node, listNodes);
	    }
	    // Example: with a cap of 2 and flat order A, B, D, C, only A and B are kept; a cap of 0 or
	    // less keeps everything.
	    if (cMaxNodes > 0 && listNodes.Count > cMaxNodes) {
		listNodes.RemoveRange(cMaxNodes, listNodes.Count - cMaxNodes);
	    }
	    this.rgNodesFlat = Arrays.ArrayFromICollectionCBugOutlineNode(listNodes);
	}

	int cMaxNodes;

	/// <summary>
	/// The outline holds more cases than may be given out: walks stop after the first cMax.
	/// </summary>
	public void ExceedsLimit(int cMax) {
	    cMaxNodes = cMax;
	    this.Reset();
	}
	
	/// <summary>
	/// Pre-order walk: each node comes before its children, and children keep their list order. For
	/// root A with children B (which has child D) and C, the order is A, B, D, C.
	/// </summary>
	private void BuildNodeIntoFlatNodeArray(CBugOutlineNode node, ArrayList listNodes) {
	    listNodes.Add(node);
	    foreach (CBugOutlineNode childNode in node.Children) {
		this.BuildNodeIntoFlatNodeArray(childNode, listNodes);
	    }
	}
	
	/// <summary>
	/// Numbers runs of equal group-by values in record order, so separate runs of the same value
	/// get different numbers. Example: values a, a, b, a give 0, 0, 1, 2; a leading run with a null
	/// value stays -1, because null equals the starting value.
	/// </summary>
	public void SetListGroupOrder(int nGroupBy) {
	    string sGroupByName;
	    string sNextGroupByValue;
	    string sListGroupByValue;
	    int cListGroupIndex;

	    sGroupByName = __Global.__Current.GetGroupByNameFromIndex(nGroupBy);
	    sListGroupByValue = null;
	    cListGroupIndex = -1;
	    foreach (CBugOutlineNode node in this.listNodesDuringBuild) {
		sNextGroupByValue = __Global.__Current.GetGroupByValue(node, sGroupByName);
		if (sNextGroupByValue != sListGroupByValue) {
		    cListGroupIndex++;
		    sListGroupByValue = sNextGroupByValue;
		}
		node.listGroupOrder = cListGroupIndex;
	    }
	}
	
	private void BuildTreeWithSort(string sSortIx) {
	    bool fSortIx;
	    string[] rgsSortIx;
	    string sIx;
	    CBugOutlineNode node;

	    // Sorting applies only in Hierarchy mode with a non-empty, comma-separated list of bug
	    // ids.
	    fSortIx = (Strings.Len(sSortIx) > 0) && (this.mode == BugOutlineMode.Hierarchy);

	    if (this.mode == BugOutlineMode.Hierarchy) {
		if (fSortIx) {
		    // Each listed node is linked first and its ancestors are climbed, so the roots reached
		    // are added to listRoots in sort-list order. Example: for "7,3" where 7's parent is
		    // root 3, node 7 links under 3 and 3 becomes the first root; the "3" entry is then
		    // passed over as already built.
		    rgsSortIx = Strings.Split(sSortIx, ",");

		    foreach (string sIxLoopVar in rgsSortIx) {
			sIx = sIxLoopVar;
			if (Wasabi.Runtime.Conversion.CLng(sIx) > 0 && this.dictNodes.Exists(sIx)) {
			    node = this.dictNodes[sIx];
			    this.BuildNodeIntoTree(node, true);
			}
		    }
		}

		// Links the remaining nodes in record order, passing over those already built. With
		// sorting on, nodes that can't be linked become roots here, after the sorted ones; without
		// sorting, roots come from UpdateRoots.
		foreach (CBugOutlineNode nodeRootSort in this.listNodesDuringBuild) {
		    this.BuildNodeIntoTree(nodeRootSort, fSortIx);
		}
	    }

	    if (!fSortIx) {
		this.UpdateRoots();
	    }
	    // Depths are set only once the roots are final; setting each root to 0 cascades down
	    // through the Depth setter.
	    this.UpdateDepths();
	    this.UpdateSubtreeMatches();
	}

	WasabiDictionary<bool> __BuildNodeIntoTree_dictBuilt = new WasabiDictionary<bool>();

	/// <summary>
	/// Links a node under its parent at most once, tracked by bug id, so no node is added twice as
	/// a child or a root. With fRecurseToRoot the climb continues to the top ancestor, which goes
	/// into listRoots when it has no loaded parent.
	/// </summary>
	private void BuildNodeIntoTree(CBugOutlineNode node, bool? fRecurseToRoot = false) {
	    bool fMadeIt;
	    CBugOutlineNode nodeParent;

	    if (!fRecurseToRoot.HasValue) {
		fRecurseToRoot = false;
	    }

	    if (__BuildNodeIntoTree_dictBuilt.Exists(node.ixBug.ToString())) {
	    } else {
		fMadeIt = false;

		if (node.ixParent > 0) {
		    nodeParent = this.dictNodes[node.ixParent.ToString()];
		    // A parent id with no loaded node, where the lookup gives null, leaves this node
		    // unlinked.
		    if (nodeParent != null) {
			nodeParent.AddChild(node);
			fMadeIt = true;
			if (fRecurseToRoot.Value) {
			    this.BuildNodeIntoTree(nodeParent, true);
			}
		    }
		}

		if (fRecurseToRoot.Value && !fMadeIt) {
		    this.listRoots.Add(node);
		}

		this.__BuildNodeIntoTree_dictBuilt[node.ixBug.ToString()] = true;
	    }
	}

	private void AddNode(RecordSet rs) {
	    int ixBugNested;
	    int ixBugparent;
	    CBugOutlineNode node;

	    // Null columns count as zero; rows whose nested id is not above zero get no node and are
	    // not counted.
	    ixBugNested = __Global.__Current.NullToZero(rs["ixBugNested"]);
	    ixBugparent = __Global.__Current.NullToZero(rs["ixBugParent"]);

	    if (!(ixBugNested > 0)) {
	    } else {
		node = new CBugOutlineNode(ixBugNested, ixBugparent, rs);
		// A repeated id replaces the earlier dictionary entry, while both nodes stay in the list
		// and in cCount.
		this.dictNodes[ixBugNested.ToString()] = node;
		
		this.listNodesDuringBuild.Add(node);
		
		this.cCount++;
		if (node.MatchesQuery) {
		    this.cCountQuery++;
		}
	    }
	}
	
	private void UpdateDepths() {
	    foreach (CBugOutlineNode node in this.listRoots) {
		node.Depth = 0;
	    }
	}
	
	private void UpdateRoots() {
	    bool fRoot;
	    
	    foreach (CBugOutlineNode node in this.listNodesDuringBuild) {
		// A node is a root when it wasn't linked or has no parent id; clearing Parent also resets
		// its ixParent and Depth to 0.
		fRoot = (node.Parent == null) || !(node.ixParent > 0);
		if (fRoot) {
		    node.Parent = null;
		    this.listRoots.Add(node);
		}
	    }
	}
	
	/// <summary>
	/// Marks the parent of each matching node, and the ContainsSubtreeMatch setter carries the flag
	/// on up through the ancestors; the matching node itself is not marked.
	/// </summary>
	private void UpdateSubtreeMatches() {
	    foreach (CBugOutlineNode node in this.listNodesDuringBuild) {
		if (node.Parent != null && node.MatchesQuery) {
		    node.Parent.ContainsSubtreeMatch = true;
		}
	    }
	}

    }
}

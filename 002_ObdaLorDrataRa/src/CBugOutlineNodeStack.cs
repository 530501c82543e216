namespace ObdaLor.DrataRa {
    using System.Collections.Generic;

    /// <summary>
    /// A thin typed wrapper around the generic stack of outline nodes.
    /// </summary>
    internal class CBugOutlineNodeStack {
	
	Stack<CBugOutlineNode> stack;

	public CBugOutlineNodeStack() {
	    this.stack = new Stack<CBugOutlineNode>();
	}

	public int Count {
	    
	    get {
                int result = 0;
		result = this.stack.Count;
		return result;
	    }
	}

	/// <summary>
	/// Peek and Pop throw InvalidOperationException on an empty stack, as the generic stack does.
	/// </summary>
	public CBugOutlineNode Peek() {
	    CBugOutlineNode result = default(CBugOutlineNode);
	    result = this.stack.Peek();
	    return result;
	}
	
	public CBugOutlineNode Pop() {
	    CBugOutlineNode result = default(CBugOutlineNode);
	    result = this.stack.Pop();
	    return result;
	}
	
	public void Push(CBugOutlineNode node) {
	    stack.Push(node);
	}
    }
}

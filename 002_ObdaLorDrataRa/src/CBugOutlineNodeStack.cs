/*
 * Thin last-in-first-out wrapper over a generic Stack of outline nodes; Peek and Pop on an empty
 * stack throw InvalidOperationException, as Stack does.
 */
namespace ObdaLor.DrataRa {
    using System.Collections.Generic;

    internal class CBugOutlineNodeStack {
	
	Stack<CBugOutlineNode> stack;

	public CBugOutlineNodeStack() {
	    this.stack = new Stack<CBugOutlineNode>();
	}

	public int Count {
	    
	    get {
		return this.stack.Count;
	    }
	}

	public CBugOutlineNode Peek() {
	    return this.stack.Peek();
	}
	
	public CBugOutlineNode Pop() {
	    return this.stack.Pop();
	}
	
	public void Push(CBugOutlineNode node) {
	    stack.Push(node);
	}
    }
}

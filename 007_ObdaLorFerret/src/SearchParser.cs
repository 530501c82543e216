/*
 * Turns a query string into a binary tree of SearchToken nodes. ParseQuery parses the text with
 * SearchGrammar and either returns a single Error token holding the parser messages or walks the
 * Irony tree through NodeToToken. That walk recurses by node name and folds away grouping and
 * pass-through nodes, so only operators, negations and leaf terms remain.
 */
using System.Text;
using System.Linq;
using Irony.Parsing;

namespace ObdaLor.Ferret
{
	public enum TokenType
	{
		// generic tokens
		Error = 0,
		Axis,
		Phrase,
		Term,
		And,
		Or,
		Not,

		// aliases
		AndTok = And,
		OrTok = Or,
		NotTok = Not,
		QT_AND = And,
		QT_OR = Or,
		QT_NOT = Not,
		QT_AXIS = Axis,
		QT_TEXT = Term,
		QT_STRING = Phrase,
		QT_UNKNOWN = Error,

	}

	public class SearchToken
	{
		public TokenType type;
		public string axis;
		public string value;

		/// <summary>
		/// Not tokens use only leftchild, while leaf tokens have neither child.
		/// </summary>
		public SearchToken leftchild = null;
		public SearchToken rightchild = null;

		/// <summary>
		/// Each nesting level indents its children four spaces further than the parent line.
		/// </summary>
		private string ToString(int spacecount)
		{
			StringBuilder retVal = new StringBuilder();
			string spaces = "";
			for (int x = 0; x < spacecount; x++)
			{
				spaces += " ";
			}
			retVal.Append(spaces + "Token: " + this.type.ToString());
			if (!string.IsNullOrEmpty(axis)) { retVal.Append(" Axis: " + axis); }
			if (!string.IsNullOrEmpty(value)) { retVal.Append(" Value: " + value); }
			retVal.Append("\n");
			if (leftchild != null) { retVal.AppendLine(spaces + "Left:\n" + leftchild.ToString(spacecount + 4)); }
			if (rightchild != null) { retVal.AppendLine(spaces + "Right:\n" + rightchild.ToString(spacecount + 4)); }

			return retVal.ToString();
		}

		public override string ToString()
		{
			return ToString(0);
		}
	}

    public class SearchParser
    {
		/// <summary>
		/// A new grammar and parser are built on every call.
		/// </summary>
		public static SearchToken ParseQuery(string query)
		{
			SearchGrammar grammar = new SearchGrammar();
			Parser parser = new Parser(grammar);

			ParseTree tree = parser.Parse(query);
			SearchToken retTok;


			// On any error the caller gets one childless Error token whose value lists each parser
			// message on its own line.
			if (tree.HasErrors())
			{
				StringBuilder ret = new StringBuilder();
				foreach (Irony.LogMessage msg in tree.ParserMessages) { ret.AppendLine(msg.Message); }

				retTok = new SearchToken();
				retTok.type = TokenType.Error;
				retTok.value = ret.ToString();
				return retTok;
			}

			return NodeToToken(tree.Root);
		}

		private static SearchToken NodeToToken(ParseTreeNode node)
		{
			SearchToken retVal = new SearchToken();

			switch (node.Term.Name)
			{
				case "BinaryExpression":
					// Child 1 is the binop node and its only child is the operator terminal, so
					// anything but "or" (either "and" or ImpliedAnd) becomes And, and value keeps
					// that terminal's name.
					retVal.type = (node.ChildNodes[1].ChildNodes[0].Term.Name == "or" ? TokenType.Or : TokenType.And);
					retVal.value = node.ChildNodes[1].ChildNodes[0].Term.Name;
					retVal.leftchild = NodeToToken(node.ChildNodes[0]);
					retVal.rightchild = NodeToToken(node.ChildNodes[2]);
					break;
				case "Expression":
					// Three children mean "(" expr ")", two mean "-" expr, and one is a Term or
					// BinaryExpression passed straight through.
					if (node.ChildNodes.Count == 3)
					{
						retVal = NodeToToken(node.ChildNodes[1]);
					}
					else if (node.ChildNodes.Count == 2)
					{
						retVal.type = TokenType.Not;
						retVal.leftchild = NodeToToken(node.ChildNodes[1]);
					}
					else
					{
						retVal = NodeToToken(node.ChildNodes[0]);
					}
					break;
				case "Term":
					retVal = NodeToToken(node.ChildNodes[0]);
					break;
				case "term":
					// One child is a word node whose own child is the oneword or phrase leaf;
					// three children are axis, ":" and word, so title:x gives an Axis token with
					// axis "title" and value "x".
					if (node.ChildNodes.Count == 1)
					{
						retVal = NodeToToken(node.ChildNodes[0].ChildNodes[0]);
					}
					else
					{
						retVal.type = TokenType.Axis;
						retVal.axis = node.ChildNodes[0].FindTokenAndGetText();
						retVal.value = node.ChildNodes[2].FindTokenAndGetText();
					}
					break;
				case "oneword":
					retVal.type = TokenType.Term;
					retVal.value = node.FindTokenAndGetText();
					break;
				case "phrase":
					retVal.type = TokenType.Phrase;
					retVal.value = node.FindTokenAndGetText();
					break;
				// The type stays at its default value, Error.
				default:
					retVal.value = "unknown tok type";
					break;
			}

			return retVal;
		}

    }
}

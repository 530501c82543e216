/*
 * Checks that SearchParser.ParseQuery turns a query string into a binary tree of SearchToken
 * nodes. Neighbouring terms join under an implied And, and Or binds tighter than And unless
 * parentheses group the terms. A malformed query collapses to a single Error token with no
 * children.
 */
using ObdaLor.Ferret;
using Xunit;

namespace Tests.Ferret
{
	public class SearchParserTests
	{
		[Fact]
		public void ParsesPhraseAxisAndNegationJoinedByImpliedAnd()
		{
			SearchToken t = SearchParser.ParseQuery("\"disk full\" project:Inbox -crash");
			Assert.Equal(TokenType.And, t.type);
			Assert.Equal(TokenType.Phrase, t.leftchild.type);
			Assert.Equal("\"disk full\"", t.leftchild.value);
			// Three operands nest to the right. The root And holds the phrase on its left and a
			// second And on its right, which holds the axis term and the negation.
			SearchToken u = t.rightchild;
			Assert.Equal(TokenType.Axis, u.leftchild.type);
			Assert.Equal("project", u.leftchild.axis);
			Assert.Equal("Inbox", u.leftchild.value);
			Assert.Equal(TokenType.Not, u.rightchild.type);
			Assert.Equal(TokenType.Term, u.rightchild.leftchild.type);
			Assert.Equal("crash", u.rightchild.leftchild.value);
		}

		[Fact]
		public void OrBindsTighterThanAndAndParenthesesOverride()
		{
			// "a b OR c" parses as a AND (b OR c), so the root is And and the Or hangs on its
			// right.
			SearchToken t = SearchParser.ParseQuery("a b OR c");
			Assert.Equal(TokenType.And, t.type);
			Assert.Equal(TokenType.Or, t.rightchild.type);
			t = SearchParser.ParseQuery("(a b) or c");
			Assert.Equal(TokenType.Or, t.type);
			Assert.Equal(TokenType.And, t.leftchild.type);
		}

		[Fact]
		public void MalformedQueryGivesOneErrorToken()
		{
			SearchToken t = SearchParser.ParseQuery("(a or b");
			Assert.Equal(TokenType.Error, t.type);
			Assert.Contains("Syntax error", t.value);
			Assert.Null(t.leftchild);
		}
	}
}

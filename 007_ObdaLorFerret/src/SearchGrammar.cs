/*
 * Defines a case-insensitive Irony grammar for search queries: bare words or quoted phrases, each
 * optionally prefixed by a word and a colon, combined with "and", "or" or plain adjacency, negated
 * with a leading "-" and grouped with parentheses. The node names set here are the ones the
 * parser's tree walk switches on.
 */
using System.Collections.Generic;
using System.Globalization;
using Irony.Parsing;

namespace ObdaLor.Ferret
{
	class SearchGrammar : Grammar
	{
		public const string BinOp = "BinaryOp";
		public const string BinExpr = "BinaryExpression";
		public const string Expr = "Expression";

		internal SearchGrammar()
			: base(false)
		{
			IdentifierTerminal term = CreateIdentifierTerminal("oneword");
			BnfExpression phrase = new StringLiteral("phrase", "\"") | new StringLiteral("phrase", "'");
			NonTerminal word = new NonTerminal("word", term | phrase);
			// A "term" has either one child (a word) or three (an identifier, ":" and a word), and
			// the tree walk tells the two apart by that count.
			NonTerminal termParam = new NonTerminal("term", word | (term + ":" + word));
			NonTerminal binop = new NonTerminal(BinOp);
			NonTerminal expr = new NonTerminal(Expr);
			NonTerminal binExpr = new NonTerminal(BinExpr);
			ImpliedSymbolTerminal impliedAnd = new ImpliedSymbolTerminal("ImpliedAnd");

			NonTerminal Term = new NonTerminal("Term");
			Term.Rule = termParam;

			expr.Rule = Term | binExpr
				| ("(" + expr + ")")
				| "-" + expr;
			binExpr.Rule = expr + binop + expr;
			// ImpliedAnd matches no text, so two adjacent terms with no operator between them
			// still form a binary expression.
			binop.Rule = impliedAnd | "and" | "or";

			this.Root = expr;

			// Higher numbers bind tighter in Irony, so "or" groups before "and" and adjacency: "a
			// b or c" reads as a AND (b OR c).
			RegisterOperators(1, "and");
			RegisterOperators(1, impliedAnd);
			RegisterOperators(2, "or");
			RegisterOperators(3, "-");
		}

		private static IdentifierTerminal CreateIdentifierTerminal(string name) {
			var terminal = new IdentifierTerminal(name, ",!@#$%^*_'.?-/=", "!@#$%^*_'.?0123456789=");
			terminal.CharCategories.AddRange(new UnicodeCategory[] {
				UnicodeCategory.UppercaseLetter,
				UnicodeCategory.LowercaseLetter, UnicodeCategory.TitlecaseLetter, UnicodeCategory.ModifierLetter,
				UnicodeCategory.OtherLetter, UnicodeCategory.LetterNumber, UnicodeCategory.DecimalDigitNumber,
				UnicodeCategory.ConnectorPunctuation, UnicodeCategory.SpacingCombiningMark,
				UnicodeCategory.NonSpacingMark, UnicodeCategory.Format
			});
			terminal.StartCharCategories.AddRange(terminal.CharCategories);
			return terminal;
		}
	}
}

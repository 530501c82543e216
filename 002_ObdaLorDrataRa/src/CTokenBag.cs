using System;

using Wasabi.Runtime;

// Maintains a collection of strings with frequencies of each string.
// Useful for finding the most common words in an encoded word index.

namespace ObdaLor.DrataRa {
	/// <summary>
	/// Counts cleaned tokens. Keys are capped at 40 characters, so tokens sharing their first 40
	/// characters are counted together.
	/// </summary>
	internal class CTokenBag
	{
		private WasabiDictionary<int> dictToken;
		private int nTokens;
		private Wasabi.Runtime.RegExp reSpace;

		internal CTokenBag()
		{
			dictToken = new WasabiDictionary<int>();
			nTokens = 0;
			reSpace = new Wasabi.Runtime.RegExp((string)null);
			reSpace.Pattern = "\\s+";
			reSpace.Multiline = true;
			reSpace.Global = true;
		}

		public void Add(string s)
		{
			s = CleanToken(s);

			// Tokens that clean down to nothing are dropped and do not add to the total.
			if (Wasabi.Runtime.Strings.Len(s) == 0) {
				// Eat zero-length strings

			} else {
				if (Wasabi.Runtime.Strings.Len(s) == 1) {
					if (Wasabi.Runtime.Strings.Asc(s) == 32) {
						s = "<EMPTY TOKEN>";
					}
				}
				s = Wasabi.Runtime.Strings.Left(s, 40);
				if (dictToken.Exists(s)) {
					dictToken[s] = Wasabi.Runtime.Conversion.CLng(dictToken[s]) + 1;
				} else {
					dictToken.Add (s, 1);
				}
				// Counts every accepted token, so this total is the sum of all frequencies, not
				// the number of distinct keys.
				nTokens++;
			}
		}

		public int GetFrequency(string s)
		{
			int b = 0;

			b = Wasabi.Runtime.Conversion.CLng(dictToken[Wasabi.Runtime.Conversion.CStr(s)]);
			return b;
		}

		public string[] GetTokenArray()
		{
			string[] b = null;

			b = dictToken.Keys();
			return b;
		}

		public int[] GetFrequencyArray()
		{
			int[] b = null;

			b = dictToken.Items();
			return b;
		}

		public int Count()
		{
			int b = 0;

			b = nTokens;
			return b;
		}

		// removes all whitespace and characters below 32
		public string CleanToken(string s)
		{
			string b = null;

			b = __Global.__Current.StripBelow32(reSpace.Replace(s, ""));
			return b;
		}



	}
}

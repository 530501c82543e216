namespace ObdaLor.Search.Interfaces
{
	/// <summary>
	/// A document being built for the full-text index: text added to a named field.
	/// </summary>
	public interface IDocument
	{
		/// <summary>
		/// Adds the words of sText to sField. sAnalyzer names another way of splitting the
		/// text; null splits it into words.
		/// </summary>
		void AddText(string sField, string sText, string sAnalyzer);
	}
}

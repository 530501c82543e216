namespace ObdaLor.DrataRa.UI
{
  /// <summary>
  /// The types of wiki pages that can be rendered.
  /// </summary>
  public enum WikiRenderType
  {
    /// <summary>
    /// Covers each kind of page that can be rendered.
    /// </summary>
    Diff,
    Edit,
    History,
    Info,
    View,
    NonArticle
  }
}

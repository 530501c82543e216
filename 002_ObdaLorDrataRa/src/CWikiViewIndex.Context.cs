namespace ObdaLor.DrataRa
{
	partial class CWikiViewIndex
	{
		// The request's __Global, which the wiki view pages read the request from and write to.
		private static __Global cx
		{
			get { return __Global.__Current; }
		}
	}
}

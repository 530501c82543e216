namespace Wasabi.Runtime {
	/// <summary>
	/// <para>Named mutexes, shared by every process on the machine that opens the same name.</para>
	/// </summary>
	[Global]
	public static class Threading {
		/// <summary>
		/// fGlobal puts the name in the machine-wide namespace ("Global\") rather than the
		/// session's. The mutex is not owned until WaitOne.
		/// </summary>
		public static Mutex CreateNamedMutex(string sName, bool fGlobal) {
			return new Mutex(new System.Threading.Mutex(false, (fGlobal ? "Global\\" : "") + sName));
		}
	}

	public sealed class Mutex {
		private System.Threading.Mutex inner;

		internal Mutex(System.Threading.Mutex inner) {
			this.inner = inner;
		}

		public bool WaitOne() {
			return inner.WaitOne();
		}

		public void ReleaseMutex() {
			inner.ReleaseMutex();
		}
	}
}

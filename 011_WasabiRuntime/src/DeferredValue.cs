/*
 * Holders for values read later: DeferredValue is a plain mutable box, while Lazy calls its source
 * function on the first Value read and returns the cached result afterwards.
 */
namespace Wasabi.Runtime {
	public sealed class DeferredValue<T> {
		private T value;

		public DeferredValue(T value) {
			this.value = value;
		}

		public T Value {
			get { return value; }
			set { this.value = value; }
		}
	}

	public sealed class Lazy<T> {
		private Functional.Function<T> source;
		private bool evaluated = false;
		private T value;

		public Lazy(Functional.Function<T> source) {
			this.source = source;
		}

		public T Value {
			get {
				if (evaluated) {
					return value;
				}
				evaluated = true;
				return value = source();
			}
		}
	}
}

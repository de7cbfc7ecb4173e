namespace BRIROVAN.DotNetJ {
	public abstract class JavaThing {
		internal JavaIdentity Identity;

		// Protected constructor which is called by the user's instance
		// constructor
		protected JavaThing() {
		}
	}
}

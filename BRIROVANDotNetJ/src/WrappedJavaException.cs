using System;

namespace BRIROVAN.DotNetJ
{
	/// <summary>
	/// Serves as a wrapper around an exception raised on the Java side.
	/// </summary>
	[Serializable]
	public class WrappedJavaException : ApplicationException
	{
		private JavaObjRef _refid;
		internal WrappedJavaException(JavaObjRef refid)
		{
			_refid = refid;
		}

		/// <summary>
		/// The name of the Java class wrapped in this exception.
		/// </summary>
		public string JavaExceptionClass
		{
			// Reads the type name from the wrapped Java object reference rather than storing it
			// separately.
			get { return _refid.TypeInfo.TypeName; }
		}

	}
}

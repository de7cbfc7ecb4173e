/*
 * Holds string names for the primitive and string parameter types, each made of the "*" prefix and
 * the type name, as in "*int".
 */
namespace BRIROVAN.DotNetJ {
	public class ParameterTypeNames {
		/// <summary>
		/// The prefix stays internal, while the names built from it are public constants.
		/// </summary>
		internal const string _PREFIX = "*";
		
		public const string BOOL = _PREFIX + "bool";
		public const string BYTE = _PREFIX + "byte";
		public const string SHORT = _PREFIX + "short";
		public const string CHAR = _PREFIX + "char";
		public const string INT = _PREFIX + "int";
		public const string FLOAT = _PREFIX + "float";
		public const string LONG = _PREFIX + "long";
		public const string DOUBLE = _PREFIX + "double";
		public const string STRING = _PREFIX + "string";
	}
}

/*
 * Declares a public enum whose single member has the value zero.
 */
namespace BRIROVAN.DotNetJ
{
	public enum __Internal{__0}
}

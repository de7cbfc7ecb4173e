/*
 * Splits a Java type string into its element type and array depth and, for qualified names, into
 * package and class parts with C# name normalization applied.
 */
namespace BRIROVAN.DotNetJ.Stuber
{
	internal struct ParameterInfo 
	{	
		internal int TableNDims;
		internal string Package;
		internal string NormalizedPackage;
		internal string ClassName;
		internal string NormalizedClassName;
		internal string Type;

		internal ParameterInfo(string info)
		{
			TableNDims = 0;
			Package = null;
			NormalizedPackage = null;
			ClassName = null;
			NormalizedClassName = null;
			Type = null;

			Type = info;
			int tblIdx = info.IndexOf('[');
			if (tblIdx > 0) {
				Type = info.Substring(0, tblIdx);
				// Each "[]" is two characters: in "int[][]" the '[' is at 3 and the length is 7,
				// so (7-3)/2 gives 2.
				TableNDims = (info.Length - tblIdx) / 2;
			}
			int i = info.LastIndexOf('.');
			
			// Primitive types have no dot, so Package and ClassName stay null.
			if (i > 0) {
				Package = Type.Substring(0, i);
				ClassName = Type.Substring(i+1);
				NormalizedClassName = Generator.NormalizeName(ClassName).Replace('$', '_');
				NormalizedPackage = Generator.NormalizeName(Package);
			}
		}
	}
}

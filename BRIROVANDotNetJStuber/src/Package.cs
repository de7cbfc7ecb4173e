/*
 * Holds a Java package name, the simple names of its classes to emit, and TransformedName, which
 * stays null until Generator.TransformPackages sets it.
 */
using System.Collections.Specialized;

namespace BRIROVAN.DotNetJ.Stuber
{
	internal class Package
	{
		private string _Name;
		private string _TransformedName;
		private StringCollection _Classes = new StringCollection();

		internal Package(string name)
		{
			_Name = name;
		}

		internal string Name
		{
			get { return _Name; }
		}

		internal string TransformedName
		{
			get { return _TransformedName; }
			set { _TransformedName = value; }
		}

		internal StringCollection Classes
		{
			get { return _Classes; }
		}
	}
}

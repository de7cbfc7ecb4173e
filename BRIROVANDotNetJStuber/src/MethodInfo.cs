/*
 * Parses one member entry of a class or interface description into a name, a return type,
 * parameter types and modifiers. Info, the name with the raw argument list, is the signature key
 * for ClassNode's method tables. Overrides is decided during parsing by looking that key up in the
 * owner's ancestors. AbstractCopy clones an interface method for a class that does not implement
 * it.
 */
using System.Collections;

namespace BRIROVAN.DotNetJ.Stuber
{
	internal class MethodInfo
	{
		internal string mName;
		internal string mNormalizedName;
		internal ParameterInfo mReturnType;
		internal bool mIsConstructor = false;
		internal bool mIsStatic = false;
		internal bool mIsAbstract = false;
		private string mInfo;
		private bool mOverrides = false;
		internal System.Collections.ArrayList mParameters = new System.Collections.ArrayList();

		internal ParameterInfo ReturnType
		{
			get { return mReturnType; }
		}

		internal ArrayList Parameters
		{
			get { return mParameters; }
		}

		internal string Name
		{
			get { return mName; }
		}

		internal string NormalizedName
		{
			get { return mNormalizedName; }
		}

		internal string Info
		{
			get { return mInfo; }
		}

		internal bool Overrides
		{
			get { return mOverrides; }
		}

		internal bool IsConstructor 
		{
			get { return mIsConstructor; }
		}

		internal bool IsStatic 
		{
			get { return mIsStatic; }
		}

		internal bool IsAbstract
		{
			get { return mIsAbstract; }
		}

		private MethodInfo() { }

		/// <summary>
		/// Reads one member entry of a class description:
		/// "[static ][abstract ]returnType name(t1,t2,...)", or "#ctor(t1,...)" for a constructor.
		/// </summary>
		internal MethodInfo(string line, ClassNode owner)
		{
			// The prefixes are checked in this order, so both flags are set only for "static
			// abstract".
			if (line.StartsWith("static ")) {
				mIsStatic = true;
				line = line.Substring(7);
			}
			if (line.StartsWith("abstract ")) {
				mIsAbstract = true;
				line = line.Substring(9);
			}
			int open = line.IndexOf('(');
			string head = line.Substring(0, open);
			// The arguments are the text between the first '(' and the last ')', so "static int
			// max(int,int)" gives head "int max" and args "int,int".
			string args = line.Substring(open + 1, line.LastIndexOf(')') - open - 1);
			if (head == "#ctor") {
				mIsConstructor = true;
				mName = head;
				mReturnType = new ParameterInfo("void");
			}
			else {
				// The return type is everything before the last space of head, here "int", and the
				// name is "max".
				int space = head.LastIndexOf(' ');
				mName = head.Substring(space + 1);
				mReturnType = new ParameterInfo(head.Substring(0, space));
			}
			mNormalizedName = Generator.NormalizeName(mName);
			if (args.Length > 0) {
				foreach (string type in args.Split(',')) {
					mParameters.Add(new ParameterInfo(type));
				}
			}
			// Info keeps the raw argument text, as in "max(int,int)", so two entries match only
			// when their type strings match exactly.
			mInfo = mName + "(" + args + ")";
			// Depends on the owner's Parent being set before this entry is parsed.
			mOverrides = !mIsConstructor && owner.Parent != null && owner.Parent.FindMethod(mInfo) != null;
		}

		internal MethodInfo AbstractCopy(bool overrides)
		{
			MethodInfo res = new MethodInfo();
			res.mName = Name;
			res.mNormalizedName = NormalizedName;
			res.mInfo = Info;
			res.mIsAbstract = true;
			res.mIsStatic = IsStatic;
			res.mReturnType = ReturnType;
			// The clone is a separate list, so adding or removing parameters in one does not
			// change the other.
			res.mParameters = (ArrayList) Parameters.Clone();
			if (overrides) {
				res.mOverrides = true;
			}
			return res;
		}
	}
}

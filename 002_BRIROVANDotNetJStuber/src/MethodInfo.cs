using System.Collections;

namespace BRIROVAN.DotNetJ.Stuber
{
	/// <summary>
	/// One Java method or constructor; Info is the signature key used for lookups and matching
	/// against interfaces.
	/// </summary>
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
		/// Clones the parameter list but shares ReturnType; the copy is always abstract, and
		/// overrides marks that an ancestor declares the same signature.
		/// </summary>
		internal MethodInfo AbstractCopy(bool overrides)
		{
			MethodInfo res = new MethodInfo();
			res.mName = Name;
			res.mNormalizedName = NormalizedName;
			res.mInfo = Info;
			res.mIsAbstract = true;
			res.mIsStatic = IsStatic;
			res.mReturnType = ReturnType;
			res.mParameters = (ArrayList) Parameters.Clone();
			if (overrides) {
				res.mOverrides = true;
			}
			return res;
		}
	}
}

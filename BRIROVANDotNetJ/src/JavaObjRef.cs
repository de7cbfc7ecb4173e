using System;
using System.Runtime.Remoting;


namespace BRIROVAN.DotNetJ
{
	/// <summary>
	/// Java object reference
	/// </summary>
	public class JavaObjRef : ObjRef
	{
		/// <param name="refid">
		/// String holding number as returned from Marshaller.marhsall(Identifier);
		/// </param>
		public JavaObjRef( string refid )
		{
			URI = refid;
		}

	    /// <summary>
		/// Is this a null object reference.
		/// </summary>
		public bool IsNull
		{
			get
			{
			// A reference counts as null when every character of its id is '0', so "00000000" and
			// "0" both match. An empty id also counts as null; a null URI throws.
			foreach( char c in this.URI.ToCharArray() )
					if( c!='0' )
						return false;

				return true;
			}
		}

	}

	/// <summary>
	/// Null object
	/// </summary>
	public class NullJavaObjRef : JavaObjRef
	{
		public NullJavaObjRef() : base("00000000")
		{
		}
	}


	/// <summary>
	/// Type info for java objects
	/// </summary>
	public class JavaTypeInfo : IRemotingTypeInfo
	{
		string _Name;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="fullname">Fully qualified name of object</param>
		public JavaTypeInfo( string fullname )
		{
			_Name = fullname;
		}

		/// <summary>
		/// default constructor
		/// </summary>
		public JavaTypeInfo( )
		{
		}

		/// <summary>
		/// implements IRemotingTypeInfo
		/// </summary>
		public string TypeName 
		{ 
			get{ return _Name; }
			set{ _Name = value; }
		}
		/// <summary>
		/// implements IRemotingTypeInfo
		/// </summary>
		public bool CanCastTo(Type fromType, object o)
		{
			if( o is ObjRef )
				return fromType.FullName == ((ObjRef)o).TypeInfo.TypeName;
			else
				return fromType.IsInstanceOfType(o);
		}
	}

}

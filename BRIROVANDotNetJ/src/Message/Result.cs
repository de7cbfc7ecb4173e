/*
 * Parses a call result from a stream into indexed parts. Part 0 is always a type byte, and the
 * parts after it depend on that byte. The typed accessors just cast fixed indexes, so only the
 * accessor that matches ResponseType should be used.
 */
using System;
using System.IO;
using BRIROVAN.DotNetJ;

namespace BRIROVAN.DotNetJ.Message
{
	public class Result:MessagePart
	{
		internal Result():base()
		{
		}

		public override void Read( Stream s )
		{
			Byte b = new Byte();
			AddPart(b);
			b.Read(s);
			// A null result has only the type byte and no other parts.
			if( b.ByteValue == (byte)ResultTypes.NULL )
			{
				// This is empty;
				return;
			}
			if( b.ByteValue == (byte)ResultTypes.ARRAY_REF )
			{
				AddPart(new ArrayRef());
				this[1].Read(s);
				return;
			}
			// An array by value is read as element type, then length, then values. The values
			// reader is given the first two parts so it knows what to read and how much.
			if( b.ByteValue == (byte)ResultTypes.ARRAY_VAL )
			{
				// Array
				AddPart(new ArrayResponseType());
				this[1].Read(s);
				AddPart(new ArrayResponseLength());
				this[2].Read(s);
				AddPart(new ArrayResponseValues((ArrayResponseType)this[1],(ArrayResponseLength)this[2]));
				this[3].Read(s);
				return;
			}
			// Any other type byte is a single scalar value, and the byte tells ResponseValue how
			// to decode it.
			AddPart(new ResponseValue((ResultTypes)b.ByteValue));
			this[1].Read(s);

		}

		public ResponseValue ResponseValue
		{
			get
			{
				return (ResponseValue)this[1];
			}
		}

		public bool IsNull
		{
			get
			{
				return ((Byte)this[0]).ByteValue == (byte)ResultTypes.NULL;
			}
		}

		public bool IsArrayRef
		{
			get
			{
				return ((Byte)this[0]).ByteValue == (byte)ResultTypes.ARRAY_REF;
			}
		}

		public bool IsArrayVal
		{
			get
			{
				return ((Byte)this[0]).ByteValue == (byte)ResultTypes.ARRAY_VAL;
			}
		}

		public ArrayRef ArrayRef
		{
			get
			{
				return (ArrayRef)this[1];
			}
		}

		public ResultTypes ResponseType
		{
			get
			{
				return (ResultTypes)((Byte)this[0]).ByteValue;
			}
		}

		public ArrayResponseType ArrayResponseType
		{
			get
			{
				return (ArrayResponseType)this[1];
			}
		}

		public ArrayResponseValues ArrayResponseValues
		{
			get
			{
				return (ArrayResponseValues)this[3];
			}
		}
	}

	/// <summary>
	/// Reads its type byte as a ResultTypes value.
	/// </summary>
	public class ResponseType:Type
	{
		internal ResponseType():base()
		{
		}

		public ResultTypes Type
		{
			get
			{
				return (ResultTypes)this.ByteValue;
			}
		}
	}
}

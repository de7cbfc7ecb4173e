/*
 * Describes an array element type as a tag byte, followed by a class name only for reference
 * arrays; the constructors build this layout for sending and Read builds it for receiving.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayType:MessagePart {
	
		internal ArrayType () {
		
		}
		
		public ArrayType (ArrayTypes t) {
		
			// Primitive and string arrays are the tag alone.
			AddPart(new Byte((byte)t));
		}
		
		public ArrayType (ClassName n) {
		
			AddPart(new Byte((byte)ArrayTypes.REFID));
			AddPart(n);
		}
		
		/// <summary>
		/// Each Is... check compares the tag byte at index 0 with one ArrayTypes value.
		/// </summary>
		public bool IsBoolArray {
			get { return ((Byte)this[0]).ByteValue == (byte)ArrayTypes.BOOL; }
		}
		
		public bool IsByteArray {
			get { return ((Byte)this[0]).ByteValue == (byte)ArrayTypes.BYTE; }
		}
		
		public bool IsShortArray {
			get { return ((Byte)this[0]).ByteValue == (byte)ArrayTypes.SHORT; }
		}
		
		public bool IsCharArray {
			get { return ((Byte)this[0]).ByteValue == (byte)ArrayTypes.CHAR; }
		}
		
		public bool IsIntArray {
			get { return ((Byte)this[0]).ByteValue == (byte)ArrayTypes.INT; }
		}
		
		public bool IsFloatArray {
			get { return ((Byte)this[0]).ByteValue == (byte)ArrayTypes.FLOAT; }
		}
		
		public bool IsLongArray {
			get { return ((Byte)this[0]).ByteValue == (byte)ArrayTypes.LONG; }
		}
		
		public bool IsDoubleArray {
			get { return ((Byte)this[0]).ByteValue == (byte)ArrayTypes.DOUBLE; }
		}
		
		public bool IsStringArray {
			get { return ((Byte)this[0]).ByteValue == (byte)ArrayTypes.STRING; }
		}
		
		public bool IsObjectRefidArray {
			get { return ((Byte)this[0]).ByteValue == (byte)ArrayTypes.REFID; }
		}
		
		/// <summary>
		/// Null unless the tag is REFID, because index 1 is then absent and the indexer returns
		/// null.
		/// </summary>
		public ClassName ClassName {
			get { return (ClassName)this[1]; }
		}
		
		public ArrayTypes Type {
			get { return (ArrayTypes)((Byte)this[0]).ByteValue; }
		}
		
		public override void Read (System.IO.Stream s) {
		
			Byte c = new Byte();
			AddPart(c);
			c.Read(s);
			
			// Only a REFID tag is followed by a class name on the wire; any other tag ends the
			// part after one byte.
			if (c.ByteValue == (byte)ArrayTypes.REFID)
			{
			
				AddPart(new ClassName());
				this[1].Read(s);
			}
		}
	}
}

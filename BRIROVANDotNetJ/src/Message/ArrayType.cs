namespace BRIROVAN.DotNetJ.Message {

	public class ArrayType:MessagePart {
	
		internal ArrayType () {
		
		}
		
		public ArrayType (ArrayTypes t) {
		
			AddPart(new Byte((byte)t));
		}
		
		public ArrayType (ClassName n) {
		
			AddPart(new Byte((byte)4));
			AddPart(n);
		}
		
		public bool IsBoolArray {
			get { return ((Byte)this[0]).ByteValue == 8; }
		}
		
		public bool IsByteArray {
			get { return ((Byte)this[0]).ByteValue == 9; }
		}
		
		public bool IsShortArray {
			get { return ((Byte)this[0]).ByteValue == 10; }
		}
		
		public bool IsCharArray {
			get { return ((Byte)this[0]).ByteValue == 11; }
		}
		
		public bool IsIntArray {
			get { return ((Byte)this[0]).ByteValue == 12; }
		}
		
		public bool IsFloatArray {
			get { return ((Byte)this[0]).ByteValue == 13; }
		}
		
		public bool IsLongArray {
			get { return ((Byte)this[0]).ByteValue == 14; }
		}
		
		public bool IsDoubleArray {
			get { return ((Byte)this[0]).ByteValue == 15; }
		}
		
		public bool IsStringArray {
			get { return ((Byte)this[0]).ByteValue == 16; }
		}
		
		public bool IsObjectRefidArray {
			get { return ((Byte)this[0]).ByteValue == 4; }
		}
		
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
			
			if (c.ByteValue == 4)
			{
			
				AddPart(new ClassName());
				this[1].Read(s);
			}
		}
	}
}

namespace BRIROVAN.DotNetJ.Message {

	public class Parameter:MessagePart {
	
		public Parameter (Bool v) {
		
			AddPart(new Byte((byte)0x08));
			AddPart(v);
		}
		
		public Parameter (Byte v) {
		
			AddPart(new Byte((byte)0x09));
			AddPart(v);
		}
		
		public Parameter (Short v) {
		
			AddPart(new Byte((byte)0x0a));
			AddPart(v);
		}
		
		public Parameter (Char v) {
		
			AddPart(new Byte((byte)0x0b));
			AddPart(v);
		}
		
		public Parameter (Int v) {
		
			AddPart(new Byte((byte)0x0c));
			AddPart(v);
		}
		
		public Parameter (Float v) {
		
			AddPart(new Byte((byte)0x0d));
			AddPart(v);
		}
		
		public Parameter (Long v) {
		
			AddPart(new Byte((byte)0x0e));
			AddPart(v);
		}
		
		public Parameter (Double v) {
		
			AddPart(new Byte((byte)0x0f));
			AddPart(v);
		}
		
		public Parameter (String4 v) {
		
			AddPart(new Byte((byte)0x10));
			AddPart(v);
		}
		
		public Parameter (ObjectRefidParameter p) {
		
			AddPart(new Byte((byte)0x04));
			AddPart(p);
		}
		
		public Parameter (ArrayRefParameter p) {
		
			AddPart(new Byte((byte)0x40));
			AddPart(p);
		}
		
		public Parameter (ArrayValParameter p) {
		
			AddPart(new Byte((byte)0x41));
			AddPart(p);
		}
	}
}

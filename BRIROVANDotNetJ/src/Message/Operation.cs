namespace BRIROVAN.DotNetJ.Message {

	public class Operation:MessagePart {
	
		public Operation (ObjectRefid r, MethodName m, ArrayReturnFlag fl) {
		
			AddPart(new Byte((byte)0));
			AddPart(r);
			AddPart(new Byte((byte)2));
			AddPart(m);
			AddPart(fl);
		}
		
		public Operation (ObjectRefid r, FieldName f, ArrayReturnFlag fl) {
		
			AddPart(new Byte((byte)0));
			AddPart(r);
			AddPart(new Byte((byte)3));
			AddPart(f);
			AddPart(fl);
		}
		
		public Operation (ClassName c) {
		
			AddPart(new Byte((byte)1));
			AddPart(c);
			AddPart(new Byte((byte)1));
		}
		
		public Operation (ArrayCreate c) {
		
			AddPart(new Byte((byte)64));
			AddPart(c);
		}
		
		public Operation (ArrayGet g) {
		
			AddPart(new Byte((byte)62));
			AddPart(g);
		}
		
		public Operation (ArraySet s) {
		
			AddPart(new Byte((byte)63));
			AddPart(s);
		}
	}
}

/*
 * Builds the target of a call as a type byte followed by the fields of that operation.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Operation:MessagePart {
	
		public Operation (ObjectRefid r, MethodName m, ArrayReturnFlag fl) {
		
			// Instance member layout: INSTANCE tag, refid, METHOD or FIELD tag, name, then the
			// array-return flag.
			AddPart(new Byte((byte)OperationTypes.INSTANCE));
			AddPart(r);
			AddPart(new Byte((byte)OperationTypes.METHOD));
			AddPart(m);
			AddPart(fl);
		}
		
		public Operation (ObjectRefid r, FieldName f, ArrayReturnFlag fl) {
		
			AddPart(new Byte((byte)OperationTypes.INSTANCE));
			AddPart(r);
			AddPart(new Byte((byte)OperationTypes.FIELD));
			AddPart(f);
			AddPart(fl);
		}
		
		public Operation (ClassName c) {
		
			AddPart(new Byte((byte)OperationTypes.CLASS));
			AddPart(c);
			// A class operation ends with a literal byte 1 where instance operations carry an
			// ArrayReturnFlag.
			AddPart(new Byte((byte)1));
		}
		
		public Operation (ArrayCreate c) {
		
			// Array operations are the tag followed by the nested request, which writes its own
			// rank and dimensions.
			AddPart(new Byte((byte)OperationTypes.ARRAY_CREATE));
			AddPart(c);
		}
		
		public Operation (ArrayGet g) {
		
			AddPart(new Byte((byte)OperationTypes.ARRAY_GET));
			AddPart(g);
		}
		
		public Operation (ArraySet s) {
		
			AddPart(new Byte((byte)OperationTypes.ARRAY_SET));
			AddPart(s);
		}
	}
}

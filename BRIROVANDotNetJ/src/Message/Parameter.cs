/*
 * Encodes one call argument as a ParameterTypes tag byte followed by the value's own encoding.
 * Each constructor overload picks the tag for its argument type, so the tag matches the wrapped
 * part. Reference and array arguments wrap composite parts instead of a single primitive.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Parameter:MessagePart {
	
		public Parameter (Bool v) {
		
			AddPart(new Byte((byte)ParameterTypes.BOOL));
			AddPart(v);
		}
		
		public Parameter (Byte v) {
		
			AddPart(new Byte((byte)ParameterTypes.BYTE));
			AddPart(v);
		}
		
		public Parameter (Short v) {
		
			AddPart(new Byte((byte)ParameterTypes.SHORT));
			AddPart(v);
		}
		
		public Parameter (Char v) {
		
			AddPart(new Byte((byte)ParameterTypes.CHAR));
			AddPart(v);
		}
		
		/// <summary>
		/// For example new Parameter(new Int(5)) writes the INT tag byte and then 00 00 00 05.
		/// </summary>
		public Parameter (Int v) {
		
			AddPart(new Byte((byte)ParameterTypes.INT));
			AddPart(v);
		}
		
		public Parameter (Float v) {
		
			AddPart(new Byte((byte)ParameterTypes.FLOAT));
			AddPart(v);
		}
		
		public Parameter (Long v) {
		
			AddPart(new Byte((byte)ParameterTypes.LONG));
			AddPart(v);
		}
		
		public Parameter (Double v) {
		
			AddPart(new Byte((byte)ParameterTypes.DOUBLE));
			AddPart(v);
		}
		
		public Parameter (String4 v) {
		
			AddPart(new Byte((byte)ParameterTypes.STRING));
			AddPart(v);
		}
		
		public Parameter (ObjectRefidParameter p) {
		
			AddPart(new Byte((byte)ParameterTypes.REFID));
			AddPart(p);
		}
		
		public Parameter (ArrayRefParameter p) {
		
			AddPart(new Byte((byte)ParameterTypes.ARRAY_REF));
			AddPart(p);
		}
		
		public Parameter (ArrayValParameter p) {
		
			AddPart(new Byte((byte)ParameterTypes.ARRAY_VAL));
			AddPart(p);
		}
	}
}

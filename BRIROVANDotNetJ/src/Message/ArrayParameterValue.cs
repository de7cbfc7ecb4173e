/*
 * Wraps one element of an array passed by value as the bare value with no type tag, unlike
 * Parameter; the element type is given once by the ArrayType that ArrayValParameter sends ahead of
 * the elements.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayParameterValue:MessagePart {
	
		/// <summary>
		/// A reference element carries only its refid string.
		/// </summary>
		public ArrayParameterValue (ObjectRefid r) {
		
			AddPart(r);
		}
		
		public ArrayParameterValue (Bool p) {
		
			AddPart(p);
		}
		
		public ArrayParameterValue (Byte p) {
		
			AddPart(p);
		}
		
		public ArrayParameterValue (Short p) {
		
			AddPart(p);
		}
		
		public ArrayParameterValue (Char p) {
		
			AddPart(p);
		}
		
		public ArrayParameterValue (Int p) {
		
			AddPart(p);
		}
		
		public ArrayParameterValue (Float p) {
		
			AddPart(p);
		}
		
		public ArrayParameterValue (Long p) {
		
			AddPart(p);
		}
		
		public ArrayParameterValue (Double p) {
		
			AddPart(p);
		}
		
		public ArrayParameterValue (String4 p) {
		
			AddPart(p);
		}
	}
}

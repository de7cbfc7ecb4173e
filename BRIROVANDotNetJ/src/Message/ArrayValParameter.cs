/*
 * Sends an array by value as element type, element count and the elements; Write refreshes the
 * count so values added later are included.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayValParameter:MessagePart {
	
		public ArrayValParameter (ArrayType t, ArrayParameterValues v) {
		
			AddPart(t);
			AddPart(v.ArrayParameterLength);
			AddPart(v);
		}
		
		public override void Write(System.IO.Stream s) {
		
			this[1] = ((ArrayParameterValues)this[2]).ArrayParameterLength;
			base.Write(s);
		}
	}
}

/*
 * Passes an existing array by reference as refid, element type and rank.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayRefParameter:MessagePart {
	
		public ArrayRefParameter (ObjectRefid r, ArrayType t, ArrayRank k) {
		
			AddPart(r);
			AddPart(t);
			AddPart(k);
		}
	}
}

/*
 * Holds an array-creation request as element type, rank and dimensions; Write recomputes the rank
 * from the dimensions just before sending.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayCreate:MessagePart {
	
		public ArrayCreate (ArrayType t, ArrayDims d) {
		
			AddPart(t);
			AddPart(d.ArrayRank);
			AddPart(d);
		}
		
		public override void Write (System.IO.Stream s) {
		
			this[1] = ((ArrayDims)this[2]).ArrayRank;
			base.Write(s);
		}
	}
}

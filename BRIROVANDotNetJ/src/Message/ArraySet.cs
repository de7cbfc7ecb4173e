/*
 * Holds an array element write request as refid, rank and indices; Write refreshes the rank from
 * the dimensions before sending.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArraySet:MessagePart {
	
		public ArraySet (ObjectRefid r, ArrayDims d) {
		
			AddPart(r);
			AddPart(d.ArrayRank);
			AddPart(d);
		}
		
		public override void Write (System.IO.Stream s) {
		
			this[1] = ((ArrayDims)this[2]).ArrayRank;
			base.Write(s);
		}
	}
}

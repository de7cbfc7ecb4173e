/*
 * Number of array dimensions, sent as one byte.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayRank:Byte {
	
		internal ArrayRank () {
		
		}
		
		public ArrayRank (byte r):base (r) {
		
		}
		
		public byte Rank {
			get { return ByteValue; }
		}
	}
}

/*
 * One array dimension length, sent as a four-byte big-endian Int.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayDim:Int {
	
		internal ArrayDim () {
		
		}
		
		public ArrayDim (int d):base(d) {
		
		}
		
		public int Dim {
			get { return IntValue; }
		}
	}
}

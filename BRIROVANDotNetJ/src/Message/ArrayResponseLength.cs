/*
 * Element count of an array in a reply, read as a four-byte Int.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayResponseLength:Int {
	
		internal ArrayResponseLength () {
		
		}
		
		public int Length {
			get { return IntValue; }
		}
	}
}

/*
 * Element count of an array passed by value, sent as a four-byte Int.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayParameterLength:Int {
	
		internal ArrayParameterLength (int i):base(i) {
		
		}
		
		public int Length {
			get { return IntValue; }
		}
	}
}

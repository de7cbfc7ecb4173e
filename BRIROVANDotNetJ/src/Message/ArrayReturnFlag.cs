/*
 * One-byte flag sent with instance operations, holding an ArrayReturnFlags value.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayReturnFlag:Byte {
	
		public ArrayReturnFlag (ArrayReturnFlags f):base((byte)f) {
		
		}
		
		public ArrayReturnFlags Flag {
			get { return (ArrayReturnFlags)ByteValue; }
		}
	}
}

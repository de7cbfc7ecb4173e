/*
 * Argument count of a call, sent as one byte.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ParameterNumber:Byte {
	
		public ParameterNumber (byte n):base (n) {
		
		}
		
		public byte Value {
			get { return ByteValue; }
		}
	}
}

/*
 * A one-byte type tag; ArrayResponseType builds on it.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Type:Byte{
	
		internal Type () {
		
		}
		
		public Type (byte b):base (b) {
		}
	}
}

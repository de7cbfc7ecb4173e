/*
 * A one-byte part holding the ResultTypes.NULL tag value.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Null:Byte {
	
		public Null () : base((byte)ResultTypes.NULL) {
		
		}
	}
}

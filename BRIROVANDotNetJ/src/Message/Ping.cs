/*
 * An empty ping request; it adds no parts, so Write emits nothing.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Ping:MessagePart {
	
		public Ping () {
		
		}
	}
}

/*
 * An empty ping reply; it keeps the default Read and consumes no bytes.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class PingResponse:MessagePart {
	
		public PingResponse () {
		
		}
	}
}

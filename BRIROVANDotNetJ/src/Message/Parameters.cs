/*
 * Ordered list of call arguments; its count part is computed on each access.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Parameters:MessagePart {
	
		public Parameters () {
		
		}
		
		public void AddParameter (Parameter p) {
		
			AddPart(p);
		}
		
		public ParameterNumber ParameterNumber {
			// The count is cast to byte, so 256 arguments would be sent as 0.
			get { return new ParameterNumber((byte)PartsCount); }
		}
	}
}

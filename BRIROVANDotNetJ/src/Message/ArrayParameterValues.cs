/*
 * Collects array elements in order; the length part is computed from the count on each access, so
 * values added later are counted.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayParameterValues:MessagePart {
	
		public ArrayParameterValues () {
		
		}
		
		public ArrayParameterLength ArrayParameterLength {
			get { return new ArrayParameterLength(PartsCount); }
		}
		
		public void AddValue(ArrayParameterValue v) {
		
			AddPart(v);
		}
	}
}

/*
 * Element type byte of an array in a reply, read as a ResultTypes value.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayResponseType:Type {
	
		internal ArrayResponseType () {
		
		}
		
		public ResultTypes Type {
			get { return (ResultTypes)ByteValue; }
		}
	}
}

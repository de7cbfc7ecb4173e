/*
 * Passes an object by reference as its refid and class name.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ObjectRefidParameter:MessagePart {
	
		public ObjectRefidParameter (ObjectRefid r, ClassName c) {
		
			AddPart(r);
			AddPart(c);
		}
	}
}

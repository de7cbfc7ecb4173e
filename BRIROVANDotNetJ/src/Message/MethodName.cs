/*
 * Method name string sent with the two-byte length prefix of String2.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class MethodName:String2 {
	
		public MethodName (string n):base (n) {
		
		}
		
		public string Name {
			get { return StringValue; }
		}
	}
}

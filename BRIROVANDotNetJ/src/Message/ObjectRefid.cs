/*
 * Remote object reference id, sent with the two-byte length prefix of String2.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ObjectRefid:String2 {
	
		internal ObjectRefid () {
		
		}
		
		public ObjectRefid (string s):base (s) {
		
		}
		
		public string String {
			get { return StringValue; }
		}
	}
}

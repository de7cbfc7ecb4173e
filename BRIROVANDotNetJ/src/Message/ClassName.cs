/*
 * Class name string sent with the two-byte length prefix of String2.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ClassName:String2 {
	
		internal ClassName () {
		
		}
		
		public ClassName (string n) : base (n) {
		
		}
		
		public string Name {
			get { return StringValue; }
		}
	}
}

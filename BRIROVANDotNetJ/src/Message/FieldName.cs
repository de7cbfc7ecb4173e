/*
 * Field name string sent with the two-byte length prefix of String2.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class FieldName:String2 {
	
		public FieldName (string n):base (n) {
		
		}
		
		public string Name {
			get { return StringValue; }
		}
	}
}

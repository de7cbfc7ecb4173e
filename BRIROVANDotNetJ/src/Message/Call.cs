/*
 * Holds a call as operation, parameter count and parameters; Write recomputes the count from the
 * parameters just before sending.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Call:MessagePart {
	
		public Call (Operation o, Parameters p) {
		
			AddPart(o);
			AddPart(p.ParameterNumber);
			AddPart(p);
		}
		
		public override void Write (System.IO.Stream s) {
		
			this[1] = ((Parameters)this[2]).ParameterNumber;
			base.Write(s);
		}
	}
}

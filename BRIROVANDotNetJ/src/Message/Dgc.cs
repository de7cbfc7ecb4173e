/*
 * Builds a Dgc request: a DgcTypes tag byte and the refid, plus a lease only in the LEASE form.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Dgc:MessagePart {
	
		public Dgc (ObjectRefid r, Lease l) {
		
			AddPart(new Byte((byte)DgcTypes.LEASE));
			AddPart(r);
			AddPart(l);
		}
		
		public Dgc (ObjectRefid r) {
		
			AddPart(new Byte((byte)DgcTypes.UNREFERENCED));
			AddPart(r);
		}
	}
}

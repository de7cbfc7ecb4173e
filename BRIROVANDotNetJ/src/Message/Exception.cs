/*
 * Reads a remote exception reference as refid, lease and class name, in that wire order.
 */
using System;

namespace BRIROVAN.DotNetJ.Message {

	public class Exception:MessagePart {
	
		internal Exception () {
		
		}
		
		public override void Read (System.IO.Stream s) {
		
			// All three parts are added first, so the indices used below and by the getters are
			// fixed.
			AddPart(new ObjectRefid());
			AddPart(new Lease());
			AddPart(new ClassName());
			this[0].Read(s);
			this[1].Read(s);
			this[2].Read(s);
		}
		
		public ObjectRefid ObjectRefid {
			get { return (ObjectRefid)this[0]; }
		}
		
		public Lease Lease {
			get { return (Lease)this[1]; }
		}
		
		public ClassName ClassName {
			get { return (ClassName)this[2]; }
		}
	}
}

/*
 * Reads a Dgc reply: a tag byte, followed by a lease only when the tag is LEASE.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class DgcResponse:MessagePart {
	
		internal DgcResponse () {
		
		}
		
		public override void Read (System.IO.Stream s) {
		
			Byte b = new Byte();
			AddPart(b);
			b.Read(s);
			
			if (b.ByteValue == (byte)DgcTypes.LEASE) {
			
				Lease l = new Lease();
				AddPart(l);
				l.Read(s);
			}
		}
		
		/// <summary>
		/// Null unless IsLease, because index 1 is then absent and the indexer returns null.
		/// </summary>
		public Lease Lease {
			get { return (Lease)this[1]; }
		}
		
		public bool IsLease {
			get { return ((Byte)this[0]).ByteValue == (byte)DgcTypes.LEASE; }
		}
	
	}
}

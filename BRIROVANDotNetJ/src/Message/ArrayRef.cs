/*
 * Decodes an array reference from a reply: refid, lease, element type, rank, then as many
 * dimension lengths as the rank gives.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayRef:MessagePart {
		
		internal ArrayRef () {
		
		}
		
		public override void Read (System.IO.Stream s) {
		
			AddPart(new ObjectRefid());
			this[0].Read(s);
			AddPart(new Lease());
			this[1].Read(s);
			AddPart(new ArrayType());
			this[2].Read(s);
			AddPart(new ArrayRank());
			this[3].Read(s);
			// The rank read just before is handed to ArrayDims so it knows how many Int values to
			// read.
			AddPart(new ArrayDims((ArrayRank)this[3]));
			this[4].Read(s);
		}
		
		public ObjectRefid ObjectRefid {
			get { return (ObjectRefid)this[0]; }
		}
		
		public Lease Lease {
			get { return (Lease)this[1]; }
		}
		
		public ArrayType ArrayType {
			get { return (ArrayType)this[2]; }
		}
		
		public ArrayDims ArrayDims {
			get { return (ArrayDims)this[4]; }
		}
	}
}

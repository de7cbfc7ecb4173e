/*
 * Reads the elements of a returned array, making one ArrayResponseValue per element with the
 * element type and count taken from the header.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class ArrayResponseValues:MessagePart {
	
		private ArrayResponseLength _length;
		private ResultTypes _type;
		
		internal ArrayResponseValues(ArrayResponseType t, ArrayResponseLength l) {
		
			_length = l;
			_type = t.Type;
		}
		
		public override void Read(System.IO.Stream s) {
			
			// A length of zero or less reads nothing and leaves Values empty.
			for (int i = 0; i < _length.Length; i++) {
				
				ArrayResponseValue v = new ArrayResponseValue(_type);
				v.Read(s);
				AddPart(v);
			}
		}
		
		public ArrayResponseValue[] Values {
			get {
			
				// CopyTo into the typed array works because every part was added as an
				// ArrayResponseValue.
				ArrayResponseValue[] v = new ArrayResponseValue[PartsCount];
				Parts.CopyTo(v,0);
				return v;
			}
		}
	}
}

/*
 * A UTF-8 string with a two-byte big-endian byte-count prefix, used for names and refids.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class String2:MessagePart {
	
		private string _v;
		
		public String2 (string v) {
		
			// The public constructor rejects null and empty strings; only the internal one, used
			// before Read, leaves the value unset.
			if (v == null || v.Length == 0)
				throw new System.ArgumentNullException("Should be non-null and non-zero-length", "v");
			
			_v = v;
		}
		
		internal String2 () {
		
		}
		
		public string StringValue {
			get { return _v; }
		}
		
		public override void Write (System.IO.Stream s) {
		
			byte[] b = System.Text.Encoding.UTF8.GetBytes(_v);
			// The prefix counts encoded bytes, not characters, so a five-character string with one
			// two-byte letter gets the prefix 00 06.
			s.Write(new byte[]{
				
				(byte)((b.Length >> 8)),
				(byte)((b.Length >> 0))
				
			}, 0 ,2);
			
			s.Write(b, 0, b.Length);
		}
		
		public override void Read (System.IO.Stream s) {
		
			int l = (s.ReadByte() & 0xff) << 8 | (s.ReadByte() & 0xff);
			byte[] b = new byte[l];
			
			for (int i = 0; i < l; i++) {
				int c = s.ReadByte();
				// A stream that ends before l bytes arrive throws MalformedMessageException.
				if (c < 0)
					throw new MalformedMessageException();
				b[i] = (byte)c;
			}
			
			_v = System.Text.Encoding.UTF8.GetString(b);
		}
	}
}

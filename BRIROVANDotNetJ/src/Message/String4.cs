/*
 * A UTF-8 string with a four-byte big-endian byte-count prefix that also encodes null and empty:
 * FF FF FF FF means null and 00 00 00 00 means empty.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class String4:MessagePart {
	
		private string _v;
		
		public String4 (string v) {
		
			_v = v;
		}
		
		internal String4 () {
		
		}
		
		public string StringValue {
			get { return _v; }
		}
		
		public override void Write (System.IO.Stream s) {
		
			if (_v == null) { s.Write(new byte[]{0xFF,0xFF,0xFF,0xFF}, 0 , 4); return; }
			else if (_v.Length == 0) { s.Write(new byte[]{0x00,0x00,0x00,0x00}, 0 , 4); return; }
			
			byte[] b = System.Text.Encoding.UTF8.GetBytes(_v);
			s.Write(new byte[]{
				
				(byte)((b.Length >> 24)),
				(byte)((b.Length >> 16)),
				(byte)((b.Length >>  8)),
				(byte)((b.Length >>  0))
				
			}, 0 ,4);
			
			s.Write(b, 0, b.Length);
		}
		
		public override void Read (System.IO.Stream s) {
		
			int l = ((s.ReadByte() & 0xff) << 24 |
			(s.ReadByte() & 0xff) << 16 |
			(s.ReadByte() & 0xff) <<  8 |
			(s.ReadByte() & 0xff));
			// Any negative length, not only -1, reads as null.
			if (l < 0) {
				
				_v = null;
				return;
			}
			if (l == 0) {
			
				_v = "";
				return;
			}
			// The buffer starts at no more than 8192 bytes and doubles only when full, capped at
			// l; l = 20000 grows 8192 to 16384 to 20000, so a large stated length is not allocated
			// before its bytes arrive.
			byte[] b = new byte[System.Math.Min(l, 8192)];
			int n = 0;
			
			while (n < l) {
			
				if (n == b.Length) {
				
					byte[] g = new byte[(int)System.Math.Min((long)l, 2L * b.Length)];
					System.Array.Copy(b, g, n);
					b = g;
				}
				
				int r = s.Read(b, n, b.Length - n);
				// A stream that ends early throws MalformedMessageException.
				if (r <= 0)
					throw new MalformedMessageException();
				n += r;
			}
			
			_v = System.Text.Encoding.UTF8.GetString(b);
		}
	}
}

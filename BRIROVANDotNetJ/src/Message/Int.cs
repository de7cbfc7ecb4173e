/*
 * A 32-bit integer sent big-endian in four bytes.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Int:MessagePart {
	
		private int _v;
		
		public Int (int v) {
		
			_v = v;
		}
		
		internal Int () {
		
		}
		
		public int IntValue {
			get { return _v; }
		}
		
		public override void Write (System.IO.Stream s) {
		
			// For example 258 is written 00 00 01 02 and -1 is written FF FF FF FF.
			s.Write(new byte[]{
				
				(byte)(0xff & (_v >> 24)),
				(byte)(0xff & (_v >> 16)),
				(byte)(0xff & (_v >>  8)),
				(byte)(0xff & (_v >>  0))
				
			}, 0 ,4);
		}
		
		public override void Read (System.IO.Stream s) {
		
			// Each byte is masked before shifting; at end of stream the -1 masks to 0xFF.
			_v = ((s.ReadByte() & 0xff) << 24 |
			(s.ReadByte() & 0xff) << 16 |
			(s.ReadByte() & 0xff) <<  8 |
			(s.ReadByte() & 0xff));
		}
	}
}

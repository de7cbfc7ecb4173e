/*
 * A 16-bit integer sent big-endian in two bytes.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Short:MessagePart {
	
		private short _v;
		
		public Short (short v) {
		
			_v = v;
		}
		
		internal Short () {
		
		}
		
		public short ShortValue {
			get { return _v; }
		}
		
		public override void Write (System.IO.Stream s) {
		
			// The byte casts keep the low eight bits, so -2 (0xFFFE) is written FF FE.
			s.Write(new byte[]{
				
				(byte)((_v >> 8)),
				(byte)((_v >> 0))
				
			}, 0 ,2);
		}
		
		public override void Read (System.IO.Stream s) {
		
			// Casting the assembled 0xFFFE back to short restores -2.
			_v = (short)((s.ReadByte() & 0xff) << 8 |
			(s.ReadByte() & 0xff));
		}
	}
}

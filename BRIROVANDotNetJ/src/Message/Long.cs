/*
 * A 64-bit integer sent big-endian in eight bytes.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Long:MessagePart {
	
		private long _v;
		
		public Long (long v) {
		
			_v = v;
		}
		
		internal Long () {
		
		}
		
		public long LongValue {
			get { return _v; }
		}
		
		public override void Write (System.IO.Stream s) {
		
			s.Write(new byte[]{
				
				(byte)(0xffL & (_v >> 56)),
				(byte)(0xffL & (_v >> 48)),
				(byte)(0xffL & (_v >> 40)),
				(byte)(0xffL & (_v >> 32)),
				(byte)(0xffL & (_v >> 24)),
				(byte)(0xffL & (_v >> 16)),
				(byte)(0xffL & (_v >>  8)),
				(byte)(0xffL & (_v >>  0))
				
			}, 0 ,8);
		}
		
		public override void Read (System.IO.Stream s) {
		
			// The high word is built as an int and shifted left 32, which drops any sign
			// extension; the low word goes through uint, so 0x80000000 stays 2147483648 instead of
			// turning negative and filling the high bits.
			_v = (long)((s.ReadByte() & 0xff) << 24 |
			(s.ReadByte() & 0xff) << 16 |
			(s.ReadByte() & 0xff) <<  8 |
			(s.ReadByte() & 0xff)) << 32 |
			
			(long)(uint)((s.ReadByte() & 0xff) << 24 |
			(s.ReadByte() & 0xff) << 16 |
			(s.ReadByte() & 0xff) <<  8 |
			(s.ReadByte() & 0xff));
		}
	}
}

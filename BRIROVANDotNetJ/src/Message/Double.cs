/*
 * A double sent as its eight IEEE bytes, most significant first.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Double:MessagePart {
	
		private double _v;
		
		public Double (double v) {
		
			_v = v;
		}
		
		internal Double () {
		
		}
		
		public double DoubleValue {
			get { return _v; }
		}
		
		public override void Write (System.IO.Stream s) {
			
			// The bits are taken as a long so shifting can emit them big-endian; 1.0 has bits
			// 0x3FF0000000000000 and is written 3F F0 00 00 00 00 00 00.
			long x = System.BitConverter.ToInt64(System.BitConverter.GetBytes(_v), 0);
			
			s.Write(new byte[]{
				
				(byte)(0xffL & (x >> 56)),
				(byte)(0xffL & (x >> 48)),
				(byte)(0xffL & (x >> 40)),
				(byte)(0xffL & (x >> 32)),
				(byte)(0xffL & (x >> 24)),
				(byte)(0xffL & (x >> 16)),
				(byte)(0xffL & (x >>  8)),
				(byte)(0xffL & (x >>  0))
				
			}, 0 ,8);
		}
		
		public override void Read (System.IO.Stream s) {
		
			byte[] b = new byte[8];
			
			// Filling b from the end puts the first, most significant wire byte at index 7, which
			// matches BitConverter's layout on little-endian hosts.
			for (int i = 7; i >= 0; i--)
				b[i] = (byte)s.ReadByte();
			
			_v = System.BitConverter.ToDouble(b, 0);
		}
	}
}

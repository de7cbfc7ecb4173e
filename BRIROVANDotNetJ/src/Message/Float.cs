/*
 * A float sent as its four IEEE bytes, most significant first.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Float:MessagePart {
	
		private float _v;
		
		public Float (float v) {
		
			_v = v;
		}
		
		internal Float () {
		
		}
		
		public float FloatValue {
			get { return _v; }
		}
		
		public override void Write (System.IO.Stream s) {
		
			// The bits are taken as an int for shifting; 1.0f has bits 0x3F800000 and is written
			// 3F 80 00 00.
			int x = System.BitConverter.ToInt32(System.BitConverter.GetBytes(_v), 0);
			
			s.Write(new byte[]{
				
				(byte)(0xff & (x >> 24)),
				(byte)(0xff & (x >> 16)),
				(byte)(0xff & (x >>  8)),
				(byte)(0xff & (x >>  0))
				
			}, 0 ,4);
		}
		
		public override void Read (System.IO.Stream s) {
		
			int x = ((s.ReadByte() & 0xff) << 24 |
			(s.ReadByte() & 0xff) << 16 |
			(s.ReadByte() & 0xff) <<  8 |
			(s.ReadByte() & 0xff));
			
			// Round-trips the assembled int through BitConverter in machine order, so the bits
			// become the float unchanged.
			_v = System.BitConverter.ToSingle(System.BitConverter.GetBytes(x), 0);
		}
	}
}

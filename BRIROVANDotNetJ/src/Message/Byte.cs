/*
 * A single raw byte part, the base of tags and one-byte fields such as rank and parameter count.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Byte:MessagePart {
	
		private byte _v;
		
		public Byte (byte v) {
		
			_v = v;
		}
		
		internal Byte () {
		
		}
		
		public byte ByteValue {
			get { return _v; }
		}
		
		public override void Write (System.IO.Stream s) {
		
			s.WriteByte(_v);
		}
		
		public override void Read (System.IO.Stream s) {
		
			// At end of stream ReadByte returns -1, which the cast turns into 255.
			_v = (byte)s.ReadByte();
		}
	}
}

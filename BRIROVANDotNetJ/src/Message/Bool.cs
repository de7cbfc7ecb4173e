/*
 * A boolean sent as one byte, 1 or 0.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class Bool:MessagePart {
	
		private bool _v;
		
		public Bool (bool v) {
		
			_v = v;
		}
		
		internal Bool () {
		
		}
		
		public bool BoolValue {
			get { return _v; }
		}
		
		public override void Write (System.IO.Stream s) {
		
			s.WriteByte((byte)(_v ? 1 : 0));
		}
		
		public override void Read (System.IO.Stream s) {
		
			// Any non-zero byte reads as true; end of stream (-1) reads as false.
			_v = s.ReadByte() > 0;
		}
	}
}

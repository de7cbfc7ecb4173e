using System;

namespace BRIROVAN.DotNetJ.Message {

	public class Message:AbstractMessage {
	
		public Message (Call c) {
		
			AddPart(new Byte((byte)1));
			AddPart(c);
		}
		
		public Message (Dgc d) {
		
			AddPart(new Byte((byte)3));
			AddPart(d);
		}
		
		public Message (Ping p) {
		
			AddPart(new Byte((byte)2));
			AddPart(p);
		}
	}
}

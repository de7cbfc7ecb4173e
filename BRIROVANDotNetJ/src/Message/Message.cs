/*
 * Builds a message from two parts added in order: a Byte part holding the MessageTypes tag, then
 * the Call, Dgc or Ping payload.
 */
using System;

namespace BRIROVAN.DotNetJ.Message {

	public class Message:AbstractMessage {
	
		public Message (Call c) {
		
			AddPart(new Byte((byte)MessageTypes.CALL));
			AddPart(c);
		}
		
		public Message (Dgc d) {
		
			AddPart(new Byte((byte)MessageTypes.DGC));
			AddPart(d);
		}
		
		public Message (Ping p) {
		
			AddPart(new Byte((byte)MessageTypes.PING));
			AddPart(p);
		}
	}
}

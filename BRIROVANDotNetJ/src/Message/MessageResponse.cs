/*
 * Top-level decoder for a reply: reads a message type byte, creates the matching call, Dgc or ping
 * response and lets it read the rest. The Is... checks and typed getters all work from that first
 * byte and the second part.
 */
using System;

namespace BRIROVAN.DotNetJ.Message {

	public class MessageResponse:AbstractMessage {
	
		public override void Read(System.IO.Stream s) {
		
			Byte t = new Byte();
			AddPart(t);
			t.Read(s);
			
			// An unknown type byte throws MalformedMessageException; a ping reply reads no further
			// bytes, because PingResponse keeps the default empty Read.
			if (t.ByteValue == (byte)MessageTypes.CALL)
				AddPart(new CallResponse());
			else if (t.ByteValue == (byte)MessageTypes.DGC)
				AddPart(new DgcResponse());
			else if (t.ByteValue == (byte)MessageTypes.PING)
				AddPart(new PingResponse());
			else
				throw new MalformedMessageException();
			
			this[1].Read(s);
		}
		
		public bool IsCallResponse {
			get {
				return ((Byte)this[0]).ByteValue == (byte)MessageTypes.CALL;
			}
		}
		
		public bool IsDgcResponse {
			get {
				return ((Byte)this[0]).ByteValue == (byte)MessageTypes.DGC;
			}
		}
		
		public bool IsPingResponse {
			get {
				return ((Byte)this[0]).ByteValue == (byte)MessageTypes.PING;
			}
		}
		
		public CallResponse CallResponse {
			get { return (CallResponse)this[1]; }
		}
		
		public DgcResponse DgcResponse {
			get { return (DgcResponse)this[1]; }
		}
		
		public PingResponse PingResponse {
			get { return (PingResponse)this[1]; }
		}
	}
}

using System;

namespace BRIROVAN.DotNetJ.Message {

	public class MessageResponse:AbstractMessage {
	
		public override void Read(System.IO.Stream s) {
		
			Byte t = new Byte();
			AddPart(t);
			t.Read(s);
			
			if (t.ByteValue == 1)
				AddPart(new CallResponse());
			else if (t.ByteValue == 3)
				AddPart(new DgcResponse());
			else if (t.ByteValue == 2)
				AddPart(new PingResponse());
			else
				throw new MalformedMessageException();
			
			this[1].Read(s);
		}
		
		public bool IsCallResponse {
			get {
				return ((Byte)this[0]).ByteValue == 1;
			}
		}
		
		public bool IsDgcResponse {
			get {
				return ((Byte)this[0]).ByteValue == 3;
			}
		}
		
		public bool IsPingResponse {
			get {
				return ((Byte)this[0]).ByteValue == 2;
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

/*
 * Decodes the reply to a call: a result byte, then an exception or a result part chosen by that
 * byte.
 */
namespace BRIROVAN.DotNetJ.Message {

	public class CallResponse:MessagePart {
	
		internal CallResponse () {
		
		}
		
		public override void Read (System.IO.Stream s) {
		
			Byte b = new Byte();
			AddPart(b);
			b.Read(s);
			
			// Any other byte throws MalformedMessageException, after the tag part was already
			// added.
			if (b.ByteValue == (byte)Results.EXCEPTION)
				AddPart(new Exception());
			else if (b.ByteValue == (byte)Results.RESULT)
				AddPart(new Result());
			else throw new MalformedMessageException();
			
			this[1].Read(s);
		}
		
		public bool IsResult {
			get {
				return ((Byte)this[0]).ByteValue == (byte)Results.RESULT;
			}
		}
		
		public bool IsException {
			get {
				return ((Byte)this[0]).ByteValue == (byte)Results.EXCEPTION;
			}
		}
		
		/// <summary>
		/// Result and Exception cast the same slot, so only the one matching IsResult or
		/// IsException works; the other throws InvalidCastException.
		/// </summary>
		public Result Result {
			get {
				return (Result)this[1];
			}
		}
		
		public BRIROVAN.DotNetJ.Message.Exception Exception {
			get {
				return (BRIROVAN.DotNetJ.Message.Exception)this[1];
			}
		}
	}
}

/*
 * Adds a per-instance Hashtable property bag to message parts so they can serve as remoting
 * IMessage objects.
 */
namespace BRIROVAN.DotNetJ.Message {
	
	public abstract class AbstractMessage:MessagePart,System.Runtime.Remoting.Messaging.IMessage {
		
		private System.Collections.IDictionary _Props = new System.Collections.Hashtable();
		
		public System.Collections.IDictionary Properties {
			get { return _Props; }
		}
	}
}

/*
 * Turns a URL into a client-side JavaObject by getting a message sink for it from the client
 * channel and pairing that sink with the base URI and object refid parsed from the same URL.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels;

namespace BRIROVAN.DotNetJ {
	public class JavaActivator {
		
		public static JavaObject GetObject(string url) {
			IChannelSender channel = JavaChannelServices.FindClientChannel();

			string objectUri;
			
			IMessageSink messageInput = channel.CreateMessageSink(url, null, out objectUri);
			
			// Parse overwrites the objectUri that CreateMessageSink set, so the identity uses the
			// refid that Parse splits off the URL.
			string baseUri = channel.Parse(url, out objectUri);
			
			JavaIdentity id = new JavaIdentity(new JavaObjRef(objectUri), messageInput, baseUri);

			JavaObject javaobj = new JavaObject(id, false);
			
			return javaobj;
		}
	}
}

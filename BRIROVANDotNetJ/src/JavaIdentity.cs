/*
 * Holds three values that are fixed at construction and needed to reach one Java object: its
 * reference, the message sink its messages go through, and the channel URL it came from.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace BRIROVAN.DotNetJ
{
    internal class JavaIdentity
    {
        private JavaObjRef _ObjRef;
        private IMessageSink _Sink;
        private string _ChannelURL;

        internal JavaObjRef ObjRef { get { return _ObjRef; } }
        internal IMessageSink Sink { get { return _Sink; } }
        internal string ChannelURL { get { return _ChannelURL; } }

        internal JavaIdentity(JavaObjRef refid, IMessageSink sink,
                    string channelUrl)
        {
            _ObjRef = refid;
            _Sink = sink;
            _ChannelURL = channelUrl;
        }
    }
}

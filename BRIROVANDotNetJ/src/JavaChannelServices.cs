/*
 * Returns the registered channel named "java" when it implements IChannelSender; otherwise it
 * returns a newly created JavaClientChannel.
 */
using System.Runtime.Remoting.Channels;

namespace BRIROVAN.DotNetJ
{
    class JavaChannelServices
    {
        internal static IChannelSender FindClientChannel()
        {
            IChannel channel =
                ChannelServices.GetChannel("java");

            if (channel is IChannelSender)
            {
                return (IChannelSender) channel;
            }
            else
            {
                return new JavaClientChannel();
            }
        }
    }
}

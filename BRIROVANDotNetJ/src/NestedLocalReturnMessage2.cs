/*
 * Builds a remoting return message that carries only a return value, with an empty out-argument
 * array and a zero count.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace BRIROVAN.DotNetJ { 

	[System.Runtime.InteropServices.ComVisible(true)]
	public class NestedLocalReturnMessage2 : System.Runtime.Remoting.Messaging.ReturnMessage
	{
		public NestedLocalReturnMessage2(Object ret, LogicalCallContext callCtx, IMethodCallMessage msg) 
			: base(ret, new Object[0], 0, callCtx, msg) {}
	}

}

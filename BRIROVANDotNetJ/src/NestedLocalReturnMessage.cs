using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System;
using BRIROVAN.DotNetJ;
using BRIROVAN.DotNetJ.Message;

namespace BRIROVAN.DotNetJ
{
		internal class MsgLocal
		{
			/// <summary>
			/// The table is static, shared by every thread and never cleared, and Hashtable.Add
			/// throws if a uri is registered twice.
			/// </summary>
			private static Hashtable _targets = new Hashtable();
			
			internal static void RegTargetMsgObj(IMethodCallMessage
				msg,string uri)
			{
				_targets.Add(uri,msg);
			}
			
			internal static IMethodCallMessage
				FindTargetMsgObj(IMethodCallMessage container)
			{
				// Lookup is by the container message's Uri; an unregistered uri returns null.
				return (IMethodCallMessage)_targets[container.Uri];
			}
		}

	/// <summary>
	/// This is just a stupid class; you have to have it.
	/// You can not construct a ReturnMessage object from  a MethodCallMessage for some reason
	/// but you do have to construct a NestedReturnMessage if you are in the message bust stack
	/// this just describes how to do it. ...crap
	/// </summary>
	public class NestedLocalReturnMessage :  System.Runtime.Remoting.Messaging.IMethodReturnMessage, System.Runtime.Remoting.Activation.IConstructionReturnMessage
	{
		object   _ret;
		LogicalCallContext _callCtx;
		IMethodCallMessage _msg;
		public NestedLocalReturnMessage(object ret,
			LogicalCallContext callCtx,IMethodCallMessage msg)
		{
			_ret = ret;
			_callCtx = callCtx;
			_msg = msg;
		}
		public LogicalCallContext LogicalCallContext
		{
			get { return _callCtx; }
		}
		public int OutArgCount
		{
			get { return 0; }
		}
		public object[] OutArgs
		{
			// A new empty array is returned each time, matching OutArgCount of zero.
			get { return new object[0]; }
		}

		public object GetOutArg(int argNum)
		{
			return null;
		}

		public string GetOutArgName(int index)
		{
			return null;
		}

		public int ArgCount
		{
			get
			{
				return _msg.ArgCount;
			}
		}

		public object[] Args
		{
			get
			{
				return _msg.Args;
			}
		}

		public System.Collections.IDictionary Properties
		{
			get
			{
				return null;
			}
		}

		public System.Exception Exception
		{
			get
			{
				return null;
			}
		}
		public bool HasVarArgs
		{
			get { return _msg.HasVarArgs;}
		}
		public System.Reflection.MethodBase MethodBase
		{
			get { return _msg.MethodBase;}
		}
		public string MethodName
		{
			get { return _msg.MethodName;}
		}
		public object MethodSignature
		{
			get { return _msg.MethodSignature;}
		}
		public string TypeName
		{
			get { return _msg.TypeName ;}
		}
		public string Uri
		{
			get { return _msg.Uri;}
		}
		public object GetArg(int argNum)
		{
			return _msg.GetArg(argNum);
		}
		public string GetArgName(int index)
		{
			return _msg.GetArgName(index);
		}
		public object ReturnValue
		{
			get
			{
				return _ret;
			}
		}
	}

}

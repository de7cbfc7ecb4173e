/*
 * Translates outgoing remoting calls into the Java wire Message and turns the MessageResponse read
 * back into a ReturnMessage. SyncProcessMessage carries every call: it either passes a prebuilt
 * Message through or builds one with TranslateMessage, writes it into the request stream from the
 * next channel sink, lets that sink send it and reads the reply. For translated calls,
 * TranslateMessageResponse rebuilds primitives, strings, arrays and proxies for returned refids,
 * using the base URI parsed from the sink's URL. The chain-level request methods throw, and the
 * asynchronous entry returns null.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.IO;
using BRIROVAN.DotNetJ;
using BRIROVAN.DotNetJ.Message;
using Type = System.Type;

namespace BRIROVAN.DotNetJ {
	
	public class JavaClientFormatterSink : BaseChannelObjectWithProperties,
		IClientFormatterSink {

		/// <summary>
		/// Transport-side sink that supplies the request stream and sends it; SyncProcessMessage
		/// calls it for every request.
		/// </summary>
		IClientChannelSink _next;
		
		/// <summary>
		/// Used only for Parse, which splits a URL into its base URI and the object refid.
		/// </summary>
		IChannelSender _channel;

		/// <summary>
		/// URL this sink was made for; TranslateMessageResponse parses it to get the base URI that
		/// is prefixed to returned refids.
		/// </summary>
		string _url;

		public JavaClientFormatterSink(IClientChannelSink next,
			IChannelSender channel, string url) {
			_url = url;
			_next = next;
			_channel = channel;
		}

		/// <summary>
		/// Null: no message sink follows this formatter, and the request moves on through
		/// NextChannelSink instead.
		/// </summary>
		public IMessageSink NextSink {
			get { return null; }
		}

		/// <summary>
		/// Asynchronous calls are not carried: nothing is sent, replySink is not used and null
		/// comes back.
		/// </summary>
		public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink) {
			return null;
		}

		public IMessage SyncProcessMessage(IMessage msg) {
			try {
				// A caller may hand in a prebuilt wire Message; it is written unchanged, and the
				// raw MessageResponse is returned without translation.
				Message.Message message = msg as Message.Message;
				if (message==null) {
					if (msg is IMethodCallMessage)
					{
						IMethodCallMessage cm=(IMethodCallMessage)msg;
						Type type = cm.MethodBase.DeclaringType;
						// Methods declared on an IMessage type are answered locally with a null
						// return value and no network traffic.
						if (typeof(IMessage).IsAssignableFrom(type))
					  {
						return new ReturnMessage(
							null, 
							new object[0],
							0,
							cm.LogicalCallContext, 
							cm);
					  }
						message=TranslateMessage(cm);
					}
					else
						throw new DotNetJException("IMessage should be an IMethodCallMessage");
				}

				// The next sink fills these headers and returns the stream that the wire message
				// is written into before ProcessMessage sends it.
				ITransportHeaders requestHeaders = new TransportHeaders();		
				Stream requestStream = _next.GetRequestStream(msg, requestHeaders);

				message.Write(requestStream);
			
				ITransportHeaders responseHeaders;
				Stream responseStream;

				// The original msg goes down, not the translated Message; the bytes to send
				// already sit in requestStream.
				_next.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);
				MessageResponse messageResponse = new MessageResponse();
				messageResponse.Read(responseStream);
				if (msg is Message.Message) {
					return messageResponse;
				}
				else {
					// A translated call expects a call response; any other kind of reply counts as
					// malformed.
					if (messageResponse.IsCallResponse) {
						return TranslateMessageResponse(messageResponse.CallResponse, (IMethodCallMessage)msg);
					}
					else {
						throw new MalformedMessageException();
					}
				}
			}
			catch (MalformedMessageException e) {
				// Protocol and IO failures both surface as RemotingException with the cause kept
				// inside; other exceptions pass through unchanged.
				throw new RemotingException("Malformed response message",e);
			}
			catch (IOException e) {
				throw new RemotingException("IO error, or remote low-level exception",e);
			}
		}

		/// <summary>
		/// Builds the ReturnMessage for a translated call: a result becomes the return value, a
		/// Java exception becomes an exception that the proxy call throws, and anything else is
		/// malformed.
		/// </summary>
		IMessage TranslateMessageResponse(CallResponse cr, IMethodCallMessage msg) {
			if (cr.IsResult) {
				Object retVal = null;
				string uri;
				// Only the base URI is kept: a proxy for a returned refid R is addressed as base +
				// "/" + R.
				string baseUri = _channel.Parse(_url, out uri);
				Result result = cr.Result;
				if (result.IsNull)
					retVal = null;
				else {
					// Only arrays sent by value can be rebuilt into .NET arrays here.
					if (result.IsArrayRef)
						throw new DotNetJException("Arrays by reference not supported by standard remoting");
					if (result.IsArrayVal) {
						ArrayResponseValue[] values = result.ArrayResponseValues.Values;
						if (result.ArrayResponseType.Type == ResultTypes.REFID) {
							// The element type comes from the declared return type, so a method
							// returning IFoo[] gets an IFoo[] of proxies of that type.
							Type objectType = ((System.Reflection.MethodInfo)msg.MethodBase).ReturnType.GetElementType();
							retVal = System.Array.CreateInstance(objectType, values.Length);
							int counter = 0;
							foreach (ArrayResponseValue v in values) {
								JavaObjRef jor = new JavaObjRef(v.ObjectRefid.String);
								// A null refid leaves a null element; any other refid gets a proxy
								// and a client lease for the lease seconds sent with it. Both
								// branches advance counter, so positions match the reply.
								if (!jor.IsNull) {
									Object o = RemotingServices.Connect(objectType, baseUri+"/"+jor.URI);
									((Array)retVal).SetValue(o, counter++);
									DGCServices.SetClientLease(o, jor, v.Lease.Seconds);
								}
								else
									((Array)retVal).SetValue(null, counter++);
							}
						}
						else if (result.ArrayResponseType.Type == ResultTypes.BOOL) {
							// Primitive arrays are sized from the value count and filled in order;
							// each value is cast to the wire type that matches the announced
							// element type.
							retVal = new bool[values.Length];
							int counter = 0;
							foreach (ArrayResponseValue v in values) {
								((Array)retVal).SetValue(((Message.Bool)v.Value).BoolValue, counter++);
							}
						}
						else if (result.ArrayResponseType.Type == ResultTypes.BYTE) {
							retVal = new byte[values.Length];
							int counter = 0;
							foreach (ArrayResponseValue v in values) {
								((Array)retVal).SetValue(((Message.Byte)v.Value).ByteValue, counter++);
							}
						}
						else if (result.ArrayResponseType.Type == ResultTypes.SHORT) {
							retVal = new short[values.Length];
							int counter = 0;
							foreach (ArrayResponseValue v in values) {
								((Array)retVal).SetValue(((Message.Short)v.Value).ShortValue, counter++);
							}
						}
						else if (result.ArrayResponseType.Type == ResultTypes.CHAR) {
							retVal = new char[values.Length];
							int counter = 0;
							foreach (ArrayResponseValue v in values) {
								((Array)retVal).SetValue(((Message.Char)v.Value).CharValue, counter++);
							}
						}
						else if (result.ArrayResponseType.Type == ResultTypes.INT) {
							retVal = new int[values.Length];
							int counter = 0;
							foreach (ArrayResponseValue v in values) {
								((Array)retVal).SetValue(((Message.Int)v.Value).IntValue, counter++);
							}
						}
						else if (result.ArrayResponseType.Type == ResultTypes.FLOAT) {
							retVal = new float[values.Length];
							int counter = 0;
							foreach (ArrayResponseValue v in values) {
								((Array)retVal).SetValue(((Message.Float)v.Value).FloatValue, counter++);
							}
						}
						else if (result.ArrayResponseType.Type == ResultTypes.LONG) {
							retVal = new long[values.Length];
							int counter = 0;
							foreach (ArrayResponseValue v in values) {
								((Array)retVal).SetValue(((Message.Long)v.Value).LongValue, counter++);
							}
						}
						else if (result.ArrayResponseType.Type == ResultTypes.DOUBLE) {
							retVal = new double[values.Length];
							int counter = 0;
							foreach (ArrayResponseValue v in values) {
								((Array)retVal).SetValue(((Message.Double)v.Value).DoubleValue, counter++);
							}
						}
						else if (result.ArrayResponseType.Type == ResultTypes.STRING) {
							retVal = new String[values.Length];
							int counter = 0;
							foreach (ArrayResponseValue v in values) {
								((Array)retVal).SetValue(((String4)v.Value).StringValue, counter++);
							}
						}
						else {
							// An unknown element type is reported as malformed.
							throw new MalformedMessageException();
						}
					}
					else {
						if (result.ResponseType==ResultTypes.REFID) {
							// Detects a call to the remoting activation service whose single
							// argument is the construction call; its reply must go back as a
							// construction result rather than a plain proxy.
							bool isActivationCall=(
								msg.MethodName=="Activate" && 
								msg.Uri.EndsWith("RemoteActivationService.rem") &&
								msg.InArgCount==1 && 
								msg.InArgs[0] is System.Runtime.Remoting.Activation.IConstructionCallMessage); 

							System.Runtime.Remoting.Activation.IConstructionCallMessage con=
								isActivationCall ?
								(System.Runtime.Remoting.Activation.IConstructionCallMessage)msg.InArgs[0]
								: null;

							if (isActivationCall) // Returned from activation
							{
								// The activator builds the proxy from this ObjRef and keeps it while
								// the proxy lives, so the client lease follows it; with no ChannelInfo
								// the registered java channel makes its sink.
								ObjRef o = new JavaObjRef(baseUri+"/"+result.ResponseValue.ObjectRefid.String) { ChannelInfo = null };
								// The lease is keyed on a bare-refid JavaObjRef, while the ObjRef
								// handed back carries the full URL.
								DGCServices.SetClientLease(o, new JavaObjRef(result.ResponseValue.ObjectRefid.String), result.ResponseValue.Lease.Seconds);
								retVal = new NestedLocalReturnMessage(o,
									con.LogicalCallContext,
									con);
							}
							else
							{
								// An ordinary call gets a proxy typed as the method's declared
								// return type, connected to base/refid, with a client lease taken
								// from the reply.
								Type objectType = ((System.Reflection.MethodInfo)msg.MethodBase).ReturnType;
								retVal = RemotingServices.Connect(objectType, baseUri+"/"+result.ResponseValue.ObjectRefid.String);
								DGCServices.SetClientLease(retVal, new JavaObjRef(result.ResponseValue.ObjectRefid.String), result.ResponseValue.Lease.Seconds);
							}
						}
						else if (result.ResponseType==ResultTypes.BOOL) {
							// Scalar results are boxed into retVal as the matching .NET type.
							retVal = result.ResponseValue.Bool.BoolValue;
						}
						else if (result.ResponseType==ResultTypes.BYTE) {
							retVal = result.ResponseValue.Byte.ByteValue;
						}
						else if (result.ResponseType==ResultTypes.SHORT) {
							retVal = result.ResponseValue.Short.ShortValue;
						}
						else if (result.ResponseType==ResultTypes.CHAR) {
							retVal = result.ResponseValue.Char.CharValue;
						}
						else if (result.ResponseType==ResultTypes.INT) {
							retVal = result.ResponseValue.Int.IntValue;
						}
						else if (result.ResponseType==ResultTypes.FLOAT) {
							retVal = result.ResponseValue.Float.FloatValue;
						}
						else if (result.ResponseType==ResultTypes.LONG) {
							retVal = result.ResponseValue.Long.LongValue;
						}
						else if (result.ResponseType==ResultTypes.DOUBLE) {
							retVal = result.ResponseValue.Double.DoubleValue;
						}
						else if (result.ResponseType==ResultTypes.STRING) {
							retVal = result.ResponseValue.String.StringValue;
						}
						else 
							throw new MalformedMessageException();
					}
				}

				// Out arguments are not carried back; the ReturnMessage always has an empty
				// out-argument array.
				return new ReturnMessage(retVal,
					new object[0], 0,
					msg.LogicalCallContext,
					msg);
			}
			else if (cr.IsException) {
				// The Java exception arrives as a refid to the remote exception object, tagged
				// with its Java class name; the ReturnMessage makes the proxy call throw it.
				return new ReturnMessage(
					new WrappedJavaException(
						new JavaObjRef(cr.Exception.ObjectRefid.String)
						{ TypeInfo = new JavaTypeInfo(cr.Exception.ClassName.Name) }),
					msg);
			}
			else throw new MalformedMessageException();
		}

		/// <summary>
		/// Builds the wire Message for a .NET call: a construction becomes a call on a class name,
		/// any other call a method call on the object's refid, and each supported argument is
		/// appended as a typed Parameter.
		/// </summary>
		Message.Message TranslateMessage(IMethodCallMessage msg) {
			Message.Message message = null;
			string oid = msg.Uri;
			// Only the refid part of the call URI is kept in oid; the returned base URI is
			// discarded.
			_channel.Parse(oid, out oid);
			Parameters parameters = new Parameters();

			System.Runtime.Remoting.Activation.IConstructionCallMessage con=null;
			// A construction can arrive directly or wrapped as the single argument of Activate on
			// the activation service; both cases end up in con.
			if (msg is System.Runtime.Remoting.Activation.IConstructionCallMessage) {
				con = (System.Runtime.Remoting.Activation.IConstructionCallMessage)msg;
			} else if (msg.MethodName == "Activate" && 
					   msg.Uri.EndsWith("RemoteActivationService.rem") && 
					   msg.InArgCount == 1 && 
					   msg.InArgs[0] is System.Runtime.Remoting.Activation.IConstructionCallMessage) {
				con = (System.Runtime.Remoting.Activation.IConstructionCallMessage)msg.InArgs[0];
			} 
			JavaNameAttribute javaName=null;
			string[] typesSignature=null;
			if (con!=null) {
			  // The Java class name comes from the activated type's attribute and falls back to
			  // its .NET full name.
			  javaName=(JavaNameAttribute)Attribute.GetCustomAttribute(con.ActivationType, typeof(JavaTypeAttribute));
			  string qualifier=con.ActivationType.FullName;
			  if (javaName!=null)
				  qualifier=javaName.Name;
			  message = new Message.Message(new Call(new Operation(new ClassName(qualifier)),parameters));
			}
			else {
			  // For methods, JavaMethodAttribute can rename the method and supply Java parameter
			  // type names; these replace .NET type names for null, object and object-array
			  // arguments.
			  javaName=(JavaNameAttribute)Attribute.GetCustomAttribute(msg.MethodBase, typeof(JavaMethodAttribute));
			  string methodName=msg.MethodName;
			  if (javaName!=null)
			  {
				  methodName=javaName.Name;
				  typesSignature=((JavaMethodAttribute)javaName).ParameterTypes;
			  }

			  // Arrays are requested by value, because TranslateMessageResponse rejects array
			  // references.
			  message = new Message.Message(new Call(new Operation(
					new ObjectRefid(oid), 
					new MethodName(methodName),
					new ArrayReturnFlag(ArrayReturnFlags.VALUE)),
				parameters));
			}
			int counter = 0;
			// Arguments come from the construction call when there is one, since for Activate
			// msg.Args holds only the construction message itself.
			foreach (Object o in (con != null ? con.Args : msg.Args)) {
				System.Reflection.MethodBase mi = con != null ? con.MethodBase : msg.MethodBase;
				// counter indexes both the declared parameters and typesSignature, so it has to
				// advance exactly once per argument.
				Type paramType = mi.GetParameters()[counter].ParameterType;
				// A null non-array argument is sent as the null refid with its declared or Java
				// type name; a null array argument matches no branch and adds no parameter.
				if ((o==null)&& !paramType.IsArray) {
					string typeName=paramType.FullName;
					if (typesSignature!=null)
					{
					  typeName=typesSignature[counter];
					}
					parameters.AddParameter(new Parameter(
						new ObjectRefidParameter(
						new ObjectRefid(new NullJavaObjRef().URI),
						new ClassName(typeName))));
				}
				else if (o is Array) {
					ArrayParameterValues apvs = new ArrayParameterValues();
					ArrayValParameter avp;
					Array a = (Array)o;
					Type elemType = a.GetType().GetElementType();
					// Arrays of remotable objects or interfaces go as refid arrays typed by the
					// declared element type, with each refid taken from GetMBRObjRef and nulls
					// sent as the null refid.
					if (typeof(MarshalByRefObject).IsAssignableFrom(elemType) || elemType.IsInterface) {
						string classname=paramType.GetElementType().FullName;
						if (typesSignature!=null)
						{
							classname=typesSignature[counter];
						}
						avp = new ArrayValParameter(new ArrayType(new ClassName(classname)), apvs);
						foreach (MarshalByRefObject mbr in a) {
							if (mbr != null)
								apvs.AddValue(new ArrayParameterValue(new ObjectRefid(
									GetMBRObjRef(mbr).URI)));
							else
								apvs.AddValue(new ArrayParameterValue(new ObjectRefid(new NullJavaObjRef().URI)));
						}
					}
					else if (a.GetType()==typeof(Boolean[])) {
						avp = new ArrayValParameter(new ArrayType(ArrayTypes.BOOL), apvs);
						foreach (Boolean b in a)
							apvs.AddValue(new ArrayParameterValue(new Bool(b)));
					}
					else if (a.GetType()==typeof(byte[])) {
						avp = new ArrayValParameter(new ArrayType(ArrayTypes.BYTE), apvs);
						foreach (byte b in a)
							apvs.AddValue(new ArrayParameterValue(new Message.Byte(b)));
					}
					else if (a.GetType()==typeof(Int16[])) {
						avp = new ArrayValParameter(new ArrayType(ArrayTypes.SHORT), apvs);
						foreach (Int16 i in a)
							apvs.AddValue(new ArrayParameterValue(new Short(i)));
					}
					else if (a.GetType()==typeof(char[])) {
						avp = new ArrayValParameter(new ArrayType(ArrayTypes.CHAR), apvs);
						foreach (char c in a)
							apvs.AddValue(new ArrayParameterValue(new Message.Char(c)));
					}
					else if (a.GetType()==typeof(Int32[])) {
						avp = new ArrayValParameter(new ArrayType(ArrayTypes.INT), apvs);
						foreach (Int32 i in a)
							apvs.AddValue(new ArrayParameterValue(new Int(i)));
					}
					else if (a.GetType()==typeof(float[])) {
						avp = new ArrayValParameter(new ArrayType(ArrayTypes.FLOAT), apvs);
						foreach (float f in a)
							apvs.AddValue(new ArrayParameterValue(new Float(f)));
					}
					else if (a.GetType()==typeof(Int64[])) {
						avp = new ArrayValParameter(new ArrayType(ArrayTypes.LONG), apvs);
						foreach (Int64 i in a)
							apvs.AddValue(new ArrayParameterValue(new Long(i)));
					}
					else if (a.GetType()==typeof(double[])) {
						avp = new ArrayValParameter(new ArrayType(ArrayTypes.DOUBLE), apvs);
						foreach (double d in a)
							apvs.AddValue(new ArrayParameterValue(new Message.Double(d)));
					}
					else if (a.GetType()==typeof(String[])) {
						avp = new ArrayValParameter(new ArrayType(ArrayTypes.STRING), apvs);
						foreach (string s in a)
							apvs.AddValue(new ArrayParameterValue(new String4(s)));
					}
					else {
						// Any other element type throws ArgumentException before anything is sent.
						throw new System.ArgumentException();					
					}
					parameters.AddParameter(new Parameter(avp));
				}
				else if (o is MarshalByRefObject) {
					MarshalByRefObject mbr = (MarshalByRefObject)o;
					ObjRef objRef = GetMBRObjRef(mbr);
					string name=paramType.FullName;
					if (typesSignature!=null)
					{
						name=typesSignature[counter];
					}

					Parameter p;

					// Only when msg itself is a ConstructionCall does an object argument go as
					// ObjectRefidAsValParameter; otherwise it goes as a plain reference parameter.
					if (msg is System.Runtime.Remoting.Messaging.ConstructionCall)
					  p=new Parameter(new ObjectRefidAsValParameter(new ObjectRefid(objRef.URI), new ClassName(name)));
					else
					  p=new Parameter(new ObjectRefidParameter(new ObjectRefid(objRef.URI), new ClassName(name)));

					parameters.AddParameter(p);
				}
				else if (o is Boolean)
					parameters.AddParameter(new Parameter(new Bool((bool)o)));
				else if (o is byte)
					parameters.AddParameter(new Parameter(new Message.Byte((byte)o)));
				else if (o is Int16)
					parameters.AddParameter(new Parameter(new Short((Int16)o)));
				else if (o is char)
					parameters.AddParameter(new Parameter(new Message.Char((char)o)));
				else if (o is Int32)
					parameters.AddParameter(new Parameter(new Int((Int32)o)));
				else if (o is float)
					parameters.AddParameter(new Parameter(new Float((float)o)));
				else if (o is Int64)
					parameters.AddParameter(new Parameter(new Long((Int64)o)));
				else if (o is double)
					parameters.AddParameter(new Parameter(new Message.Double((double)o)));
				else if (o is String)
					parameters.AddParameter(new Parameter(new String4((string)o)));
				// An argument of any type not matched above adds no parameter but still advances
				// counter.
				counter++;
			}
			return message;
		}

		/// <summary>
		/// Reduces a remotable object, proxy or local, to a JavaObjRef that holds only its refid.
		/// </summary>
		ObjRef GetMBRObjRef(MarshalByRefObject mbr) {
			ObjRef objRef;
			// A local object has no proxy ObjRef, so its own published URI is parsed instead.
			if ((objRef=RemotingServices.GetObjRefForProxy(mbr)) == null) {
				string oid = RemotingServices.GetObjectUri(mbr);
				_channel.Parse(oid, out oid);
				objRef = new JavaObjRef(oid);
			}
			else {
				// A proxy's ObjRef holds the whole java:// URL; only the refid goes out.
				string oid;
				_channel.Parse(objRef.URI, out oid);
				objRef = new JavaObjRef(oid);
			}
			return objRef;
		}

		// IClientChannelSink
		public IClientChannelSink NextChannelSink {
			// The transport sink that follows this one and does the actual send.
			get { return _next; }
		}
		
		public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, 
			IMessage msg, ITransportHeaders headers, Stream stream) {
			// Requests enter this sink only through SyncProcessMessage; the chain-level request
			// methods refuse to run.
			throw new DotNetJException("May not be invoked");
		}

		/// <summary>
		/// Empty, because nothing in this sink starts an asynchronous request.
		/// </summary>
		public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, 
			object state, ITransportHeaders headers, Stream stream) {
		}

		public Stream GetRequestStream(IMessage msg, ITransportHeaders headers) {
			throw new DotNetJException("May not be invoked");
		}

		public void ProcessMessage(IMessage msg, 
			ITransportHeaders requestHeaders, Stream requestStream, 
			out ITransportHeaders responseHeaders, out Stream ResponseStream) {
				throw new DotNetJException("May not be invoked");
		}
	}
}

/*
 * Acts as a client-side handle for an object that lives in a remote Java process reached through
 * the Java remoting channel. The public constructor sends a creation message carrying a class name
 * and converted constructor arguments, then binds the handle to the returned reference id, to a
 * message sink addressed at that id, and to a client lease. Invoke and the field indexer build
 * call messages addressed to the same reference id. ParseParams turns parallel arrays of type
 * strings and .NET values into wire Parameters. GetResult sends a message synchronously and maps
 * the response back to null, a primitive, a string, a .NET array, a JavaArray or a JavaObject
 * handle, wrapping malformed responses and I/O errors in RemotingException.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using System.Collections;
using BRIROVAN.DotNetJ.Message;

using MessageCall = BRIROVAN.DotNetJ.Message.Call;
using Type = System.Type;
using MessageResponse = BRIROVAN.DotNetJ.Message.MessageResponse;

namespace BRIROVAN.DotNetJ
{
	/// <summary>
	/// Summary description for JavaObject.
	/// </summary>
	public class JavaObject : JavaThing
	{
		/// <summary>
		/// Only the internal constructor sets this flag, so objects created through the public
		/// constructors always report false.
		/// </summary>
		private bool _IsException = false;

		/// <summary>
		/// Called by DotNetJ mechanism
		/// </summary>
		internal JavaObject( JavaIdentity i, bool isException )
		{
			// Identity is inherited from JavaThing. Here it arrives ready-made from GetResult,
			// which has already built the per-object sink.
			Identity = i;
            this._IsException = isException;
		}

		/// <summary>
		/// Constructs a java object
		/// </summary>
		/// <param name="channelUrl">url for java channel</param>
		/// <param name="className">Name of class to create an instance of</param>
		public JavaObject( string channelUrl, string className ) : this(channelUrl,className,null,null)
		{
		}
		
		/// <summary>
		/// Constructs a java object
		/// </summary>
		/// <param name="channelUrl">url for java channel</param>
		/// <param name="className">Name of class to create an instance of</param>
		/// <param name="argTypes">types of constructor arguments as Strings</param>
		/// <param name="argVals">constructor argument values as objects</param>
		public JavaObject( string channelUrl, string className, string[] argTypes, object[] argVals )
		{
			// A creation request: the Operation carries only a class name and no reference id or
			// method name, plus the constructor arguments converted by ParseParams.
			BRIROVAN.DotNetJ.Message.Message msg = 
				new BRIROVAN.DotNetJ.Message.Message(
					new MessageCall(
						new Operation( 
							new BRIROVAN.DotNetJ.Message.ClassName( className )),
						ParseParams( argTypes, argVals )));
			// The creation call is sent on the channel's base URL. The handle's own sink is
			// created later, once the reference id of the new object is known.
			System.Runtime.Remoting.Channels.IChannelSender channel = JavaChannelServices.FindClientChannel();
			string uri;
			// The trailing slash with no reference id addresses the channel itself rather than any
			// existing object.
			IMessageSink sink = channel.CreateMessageSink(
				channelUrl + "/",
				null, out uri );
            
			// Only MalformedMessageException and IOException are translated below. Other
			// exceptions, including WrappedJavaException and cast failures, propagate unchanged.
			try		// do remote message call
			{
				// This is a blocking round trip. The cast assumes the sink hands back the
				// package's own MessageResponse type.
				MessageResponse mResponse =
					(MessageResponse)sink.SyncProcessMessage(msg);
				// Success means exactly one shape of reply: a scalar, non-null result of type
				// REFID. A null, array or primitive result falls through to
				// MalformedMessageException.
				if( mResponse.IsCallResponse && mResponse.CallResponse.IsResult
					&& !mResponse.CallResponse.Result.IsArrayRef
					&& !mResponse.CallResponse.Result.IsArrayVal
					&& !mResponse.CallResponse.Result.IsNull && 
					mResponse.CallResponse.Result.ResponseType == ResultTypes.REFID)
				{
					// The handle's sink is addressed at channelUrl + "/" + refid, so every later
					// Invoke or field read goes straight to this object. The remote class name is
					// stored as TypeInfo so that CanCastTo and argument passing can use it.
					Identity = new JavaIdentity(
						new JavaObjRef(mResponse.CallResponse.Result.ResponseValue.ObjectRefid.String)
						{ TypeInfo = new JavaTypeInfo(mResponse.CallResponse.Result.ResponseValue.ClassName.Name) },
						channel.CreateMessageSink( channelUrl + "/" + mResponse.CallResponse.Result.ResponseValue.ObjectRefid.String,
						null, out uri ),
						channelUrl);
					// Registers a client lease for this handle, using the lease length in seconds
					// sent by the remote side.
					DGCServices.SetClientLease(this,Identity.ObjRef,mResponse.CallResponse.Result.ResponseValue.Lease.Seconds);
				}
				else if( mResponse.IsCallResponse && mResponse.CallResponse.IsException)
				{
					// The exception object is not fetched here; only its reference id and class
					// name are wrapped, and this exception is not a MalformedMessageException or
					// IOException, so it passes the catch blocks unchanged.
					throw new WrappedJavaException(new JavaObjRef(mResponse.CallResponse.Exception.ObjectRefid.String)
						{ TypeInfo = new JavaTypeInfo(mResponse.CallResponse.Exception.ClassName.Name) });
				}
				else
					throw new MalformedMessageException();
			}
			catch( MalformedMessageException e )
			{
				// The parse failure is kept as the inner exception, so callers see a single
				// RemotingException type for bad replies.
				throw new RemotingException("Malformed response message",e);
			} 
			catch( IOException e )
			{
				// Low-level stream failures during the round trip surface to callers as
				// RemotingException as well.
				throw new RemotingException("IO error, or remote low-level exception",e );
			}

		}


		/// <summary>
		/// indicated if this JavaObject is a Java Exception object
		/// </summary>
		public bool IsException
		{
			get
			{
				// A true value means the handle wraps a thrown Java exception that GetResult
				// returned as a value.
				return _IsException;
			}
		}

		/// <summary>
		/// Parses to the Message.Parameters definition
		/// </summary>
		private static Parameters ParseParams( string[] argTypes, object[] argVals )
		{
			// this array will be sent over as the method's arguments.
			ArrayList paramArray = new ArrayList();

			// With argVals null the loop is skipped and an empty Parameters is returned, which is
			// how the no-argument overloads work. When argVals is not null, argTypes must have at
			// least as many non-null entries, because each one is read.
			if( argVals != null )
				for( int i = 0; i < argVals.Length; i++ )
				{
					// The position of the first '[' decides array handling later on. -1 means no
					// brackets, and a value greater than 0 means an element name followed by
					// brackets. A type string that starts with '[' gives 0, which matches neither
					// null branch and ends in ArgumentException.
					int firstPos = argTypes[i].IndexOf('[');

					// handle values
					if( argVals[i] is bool )
					{
						// Boxed .NET primitives are matched by their runtime type, and the type
						// string is ignored for them.
						paramArray.Add(
							new Parameter(
							new BRIROVAN.DotNetJ.Message.Bool((bool)argVals[i]) ));

					}
					else if( argVals[i] is byte )
					{
						paramArray.Add(
							new Parameter(
							new BRIROVAN.DotNetJ.Message.Byte((byte)argVals[i]) ));
					}
					else if( argVals[i] is short )
					{
						paramArray.Add(
							new Parameter(
							new BRIROVAN.DotNetJ.Message.Short((short)argVals[i]) ));
					}
					else if( argVals[i] is char )
					{
						paramArray.Add(
							new Parameter(
							new BRIROVAN.DotNetJ.Message.Char((char)argVals[i]) ));
					}
					else if( argVals[i] is int )
					{
						paramArray.Add(
							new Parameter(
							new BRIROVAN.DotNetJ.Message.Int((int)argVals[i]) ));
					}
					else if( argVals[i] is float )
					{
						paramArray.Add(
							new Parameter(
							new BRIROVAN.DotNetJ.Message.Float((float)argVals[i]) ));
					}
					else if( argVals[i] is long )
					{
						paramArray.Add(
							new Parameter(
							new BRIROVAN.DotNetJ.Message.Long((long)argVals[i]) ));
					}
					else if( argVals[i] is double )
					{
						paramArray.Add(
							new Parameter(
							new BRIROVAN.DotNetJ.Message.Double((double)argVals[i]) ));
					}
					else if( argVals[i] is string || 
						argTypes[i]==ParameterTypeNames.STRING)
					{
						// This branch is also taken for a null value whose declared type is the
						// string type name, so a null string is sent as a String4 value rather
						// than as a null reference.
						paramArray.Add(
							new Parameter(
							new BRIROVAN.DotNetJ.Message.String4((string)argVals[i]) ));
					}


					// handle arrays
					else if( argVals[i] is Array )
					{
						// A .NET array is always sent by value, element by element. This check
						// comes before the null-array branch, so a real array never goes out as a
						// reference.
						ArrayParameterValues apv = new ArrayParameterValues();
						Type type = argVals[i].GetType();
						// Only single-dimension arrays are accepted. A multidimensional array such
						// as int[,] throws ArgumentException.
						if( type.GetArrayRank() != 1 )
							throw new ArgumentException("Array values allowed if rank is 1");
						// The branch is chosen by the element type of the array, not by the
						// argument's type string.
						type = type.GetElementType();

						// The element kind is fixed here and stored with the values, so the remote
						// side knows how to read them.
						ArrayType at = null;

						// Each primitive branch unboxes every element to its exact type, so the
						// element type and the cast always agree.
						if( type == typeof(bool) )
						{
							at = new ArrayType(ArrayTypes.BOOL);
							foreach( object o in (Array)argVals[i] )
								apv.AddValue(new
									ArrayParameterValue(new BRIROVAN.DotNetJ.Message.Bool((bool)o)));
						} 
						else if( type == typeof(byte) )
						{
							at = new ArrayType(ArrayTypes.BYTE);
							foreach( object o in (Array)argVals[i] )
								apv.AddValue(new
									ArrayParameterValue(new BRIROVAN.DotNetJ.Message.Byte((byte)o)));
						}
						else if( type == typeof(short) )
						{
							at = new ArrayType(ArrayTypes.SHORT);
							foreach( object o in (Array)argVals[i] )
								apv.AddValue(new
									ArrayParameterValue(new BRIROVAN.DotNetJ.Message.Short((short)o)));
						}
						else if( type == typeof(char) )
						{
							at = new ArrayType(ArrayTypes.CHAR);
							foreach( object o in (Array)argVals[i] )
								apv.AddValue(new
									ArrayParameterValue(new BRIROVAN.DotNetJ.Message.Char((char)o)));
						}
						else if( type == typeof(int) )
						{
							at = new ArrayType(ArrayTypes.INT);
							foreach( object o in (Array)argVals[i] )
								apv.AddValue(new
									ArrayParameterValue(new BRIROVAN.DotNetJ.Message.Int((int)o)));
						}
						else if( type == typeof(float) )
						{
							at = new ArrayType(ArrayTypes.FLOAT);
							foreach( object o in (Array)argVals[i] )
								apv.AddValue(new
									ArrayParameterValue(new BRIROVAN.DotNetJ.Message.Float((float)o)));
						}
						else if( type == typeof(long) )
						{
							at = new ArrayType(ArrayTypes.LONG);
							foreach( object o in (Array)argVals[i] )
								apv.AddValue(new
									ArrayParameterValue(new BRIROVAN.DotNetJ.Message.Long((long)o)));
						}
						else if( type == typeof(double) )
						{
							at = new ArrayType(ArrayTypes.DOUBLE);
							foreach( object o in (Array)argVals[i] )
								apv.AddValue(new
									ArrayParameterValue(new BRIROVAN.DotNetJ.Message.Double((double)o)));
						}
						else if( type == typeof(string) )
						{
							at = new ArrayType(ArrayTypes.STRING);
							foreach( object o in (Array)argVals[i] )
								apv.AddValue(new
									ArrayParameterValue(new BRIROVAN.DotNetJ.Message.String4((string)o)));
						}
						else
						{
							// Any other element type is treated as an array of remote objects. The
							// class name is the text before '[', so the type string must contain a
							// bracket: "Foo[]" gives "Foo", while a string with no bracket makes
							// Substring throw.
							string className = argTypes[i].Substring(0,firstPos);
							at = new ArrayType(
								new BRIROVAN.DotNetJ.Message.ClassName(className));
							foreach( object o in (Array)argVals[i] )
							{
								// Elements that are JavaThing handles are sent by reference id.
								// Any other element, including null, is sent as the all-zero null
								// reference, so positions are kept.
								JavaThing jo = o as JavaThing;
								if( jo!=null )
									apv.AddValue(
										new ArrayParameterValue(
										new ObjectRefid(jo.Identity.ObjRef.URI)));
								else
									apv.AddValue(
										new ArrayParameterValue(
										new ObjectRefid(new NullJavaObjRef().URI) ));
							}
						}

						// The element kind and the collected values travel together as a single
						// by-value array parameter.
						Parameter param = new Parameter(
							new ArrayValParameter(at,
							apv));

						paramArray.Add(param);
					}

					// other java objects
					else if( argVals[i] is JavaObject )
					{
						// A handle passes by its reference id and its remote type name.
						paramArray.Add(
							new Parameter(
							new ObjectRefidParameter(
							new ObjectRefid(((JavaObject)argVals[i]).Identity.ObjRef.URI),
							new ClassName(((JavaObject)argVals[i]).Identity.ObjRef.TypeInfo.TypeName))));
					}

					// null object
					else if( argVals[i] == null && firstPos < 0)
					{
						// A null with a non-array type string becomes a null reference typed by
						// that string, so the remote side can still choose an overload by class.
						paramArray.Add(
							new Parameter(
							new ObjectRefidParameter(
							new ObjectRefid(new NullJavaObjRef().URI),
							new ClassName(argTypes[i]))));
					}

					// null array
					else if( firstPos > 0 )
					{
						/* array rank */
						byte rank = (byte)((argTypes[i].Length-firstPos)/2);

						// object
						JavaObjRef arrayRef = new NullJavaObjRef();
						// REFID is the default element kind. It stays that way for a JavaArray
						// handle's own element type, or for any type string without the primitive
						// prefix.
						ArrayTypes arrayType = ArrayTypes.REFID;

						// A JavaArray argument is passed by its existing remote reference instead
						// of by value. Any other value that reaches this branch is sent as a null
						// array reference.
						if( argVals[i] is JavaArray )
						{
							// A new JavaObjRef is built from the URI alone, so only the reference
							// id is carried over here.
							arrayRef = new JavaObjRef(((JavaThing)argVals[i]).Identity.ObjRef.URI);
							arrayType = ((JavaArray)argVals[i]).ElementType;
						}
						else
						{
							// The rank counts bracket pairs after firstPos: "Foo[][]" has length 7
							// and firstPos 3, giving (7-3)/2 = 2. The element name is the text
							// before the first bracket.
							string argType = argTypes[i].Substring(0,firstPos);
							// Names carrying the primitive prefix must match one of the listed
							// primitive or string names, otherwise ArgumentException is thrown.
							// Names without the prefix are treated as remote class names.
							if( argType.StartsWith(ParameterTypeNames._PREFIX))
							{
								if( argType == ParameterTypeNames.BOOL )
									arrayType = ArrayTypes.BOOL;
								else if( argType == ParameterTypeNames.BYTE )
									arrayType = ArrayTypes.BYTE;
								else if( argType == ParameterTypeNames.SHORT )
									arrayType = ArrayTypes.SHORT;
								else if( argType == ParameterTypeNames.CHAR )
									arrayType = ArrayTypes.CHAR;
								else if( argType == ParameterTypeNames.INT )
									arrayType = ArrayTypes.INT;
								else if( argType == ParameterTypeNames.FLOAT )
									arrayType = ArrayTypes.FLOAT;
								else if( argType == ParameterTypeNames.LONG )
									arrayType = ArrayTypes.LONG;
								else if( argType == ParameterTypeNames.DOUBLE )
									arrayType = ArrayTypes.DOUBLE;
								else if( argType == ParameterTypeNames.STRING )
									arrayType = ArrayTypes.STRING;
								else
									throw new ArgumentException();
							}
							else
								arrayType = ArrayTypes.REFID;
						}

						// For object-reference arrays the class name comes from the JavaArray's
						// TypeInfo when one is passed, and otherwise from the type string.
						// Primitive arrays send only the element kind.
						paramArray.Add( 
							new Parameter(
							new ArrayRefParameter(
							new ObjectRefid(arrayRef.URI),
							arrayType == ArrayTypes.REFID ? new ArrayType(new ClassName(argVals[i] is JavaArray ?
								((JavaThing)argVals[i]).Identity.ObjRef.TypeInfo.TypeName : argTypes[i].Substring(0,firstPos)))
								: new ArrayType(arrayType),
							new ArrayRank(rank))));
					}

					else
						throw new ArgumentException();
				}	 // args loop
			 
			// Parameters are added in argument order, so their positions line up with argTypes and
			// argVals.
			Parameters returnMe = new Parameters();
			foreach( Parameter p in paramArray )
				returnMe.AddParameter(p);

			return returnMe;
		}


		/// <summary>
		/// Returns the result of the <code>msg</code>
		/// </summary>
		/// <param name="msg">
		/// Remote method call message
		/// </param>
		/// <returns>Return value of the remote method as defined by the marshaller</returns>
		internal static object GetResult( BRIROVAN.DotNetJ.Message.Message msg, JavaIdentity source, string url )
		{
			// The value stays null when the response reports a null result.
			object returnMe = null;

			string channelUrl = null;
			IMessageSink sink = null;
			IChannelSender sender = JavaChannelServices.FindClientChannel();
			string uri;
			// An existing handle's identity takes priority and reuses its sink. A bare URL is used
			// only when there is no source.
			if( source!=null )
			{
				channelUrl = source.ChannelURL;
				sink = source.Sink;
			}
			else if( url!=null && url.StartsWith("java://") )
			{
				sink = sender.CreateMessageSink(url,null, out uri);
				// Parse extracts the channel part of the URL, and child object sinks are later
				// built as this value + "/" + refid.
				channelUrl = ((IChannel)sender).Parse(url, out uri);
			}
			else
				throw new DotNetJException("Bad URL");

			// A "Bad URL" DotNetJException is thrown before this block, so it is not wrapped in
			// RemotingException.
			try		// do remote invocation
			{
				// The reply is decoded in order: null first, then an array reference, then array
				// values, then scalar values. An exception reply is handled after all result
				// shapes.
				MessageResponse mResponse =
					(MessageResponse)sink.SyncProcessMessage(msg);
                if (mResponse.IsCallResponse)
                {
                    CallResponse cr = mResponse.CallResponse;

                    if (cr.IsResult)
                    {
                        Result result = cr.Result;
                        // Checking IsNull first keeps a null result out of the reference and array
                        // branches, which would otherwise read missing payloads.
                        if (result.IsNull)
                            returnMe = null;
                        else if (result.IsArrayRef)
                        {
                            ArrayRef arrayRef = result.ArrayRef;
                            // The reported dimensions are passed to JavaArray, so the handle knows
                            // the array's size without another round trip.
                            int[] dims = arrayRef.ArrayDims.ToIntDims();
                            JavaObjRef objRef = new JavaObjRef(arrayRef.ObjectRefid.String);
                            // An array returned by reference gets its own sink, addressed at its
                            // reference id, just like an object handle.
                            JavaIdentity identity = new JavaIdentity(objRef,
                                sender.CreateMessageSink(channelUrl + "/" + objRef.URI, null, out uri),
                                channelUrl);
                            // TypeInfo is set only for arrays of object references. A primitive
                            // array's ObjRef gets no type name here.
                            if (arrayRef.ArrayType.IsObjectRefidArray)
                                objRef.TypeInfo = new JavaTypeInfo(arrayRef.ArrayType.ClassName.Name);

                            // The JavaArray handle keeps the element type from the reply, and
                            // ParseParams later uses it as ElementType when the array is passed
                            // back as an argument.
                            JavaArray jArray = new JavaArray(identity, arrayRef.ArrayType.Type,
                                dims);
                            // The lease is registered for the array handle, using the seconds sent
                            // with the array reference.
                            DGCServices.SetClientLease(jArray, jArray.Identity.ObjRef, result.ArrayRef.Lease.Seconds);
                            returnMe = jArray;
                        }
                        else if (result.IsArrayVal)
                        {
                            ArrayResponseValue[] arv = result.ArrayResponseValues.Values;
                            // A by-value array of references becomes a JavaObject[] with one new
                            // handle and lease for each non-null element.
                            if (result.ArrayResponseType.Type == ResultTypes.REFID)
                            {
                                // The length matches the reply, so an empty reply gives an empty
                                // array rather than null.
                                JavaObject[] jo = new JavaObject[arv.Length];
                                int i = 0;
                                foreach (ArrayResponseValue objRes in arv)
                                {
                                    JavaObjRef objRef =
                                        new JavaObjRef(objRes.ObjectRefid.String);
                                    // A null entry (every character '0') gets no handle, sink or
                                    // lease, and its slot stays null.
                                    if (!objRef.IsNull)
                                    {
                                        objRef.TypeInfo = new JavaTypeInfo(objRes.ClassName.Name);
                                        JavaIdentity ji = new JavaIdentity(objRef,
                                            sender.CreateMessageSink(channelUrl + "/" + objRef.URI, null, out uri),
                                            channelUrl);
                                        jo[i] = new JavaObject(ji, false);
                                        DGCServices.SetClientLease(jo[i], ji.ObjRef, objRes.Lease.Seconds);
                                    }
                                    // The index advances outside the null check, so positions are
                                    // kept. For example, references A, null, B give a result of
                                    // {A-handle, null, B-handle}.
                                    i++;
                                }

                                returnMe = jo;
                            }
                            else // arrays of primitives
                            {
                                // Each primitive branch casts every value to the wire type for its
                                // declared kind. A mismatch raises InvalidCastException, which the
                                // catch blocks below do not wrap.
                                if (result.ArrayResponseType.Type == ResultTypes.BOOL)
                                {
                                    bool[] values = new bool[arv.Length];
                                    int i = 0;
                                    foreach (ArrayResponseValue val in arv)
                                        values[i++] = ((BRIROVAN.DotNetJ.Message.Bool)val.Value).BoolValue;
                                    returnMe = values;
                                }
                                else if (result.ArrayResponseType.Type == ResultTypes.BYTE)
                                {
                                    byte[] values = new byte[arv.Length];
                                    int i = 0;
                                    foreach (ArrayResponseValue val in arv)
                                        values[i++] = ((BRIROVAN.DotNetJ.Message.Byte)val.Value).ByteValue;
                                    returnMe = values;
                                }
                                else if (result.ArrayResponseType.Type == ResultTypes.SHORT)
                                {
                                    short[] values = new short[arv.Length];
                                    int i = 0;
                                    foreach (ArrayResponseValue val in arv)
                                        values[i++] = ((BRIROVAN.DotNetJ.Message.Short)val.Value).ShortValue;
                                    returnMe = values;
                                }
                                else if (result.ArrayResponseType.Type == ResultTypes.CHAR)
                                {
                                    char[] values = new char[arv.Length];
                                    int i = 0;
                                    foreach (ArrayResponseValue val in arv)
                                        values[i++] = ((BRIROVAN.DotNetJ.Message.Char)val.Value).CharValue;
                                    returnMe = values;
                                }
                                else if (result.ArrayResponseType.Type == ResultTypes.INT)
                                {
                                    int[] values = new int[arv.Length];
                                    int i = 0;
                                    foreach (ArrayResponseValue val in arv)
                                        values[i++] = ((BRIROVAN.DotNetJ.Message.Int)val.Value).IntValue;
                                    returnMe = values;
                                }
                                else if (result.ArrayResponseType.Type == ResultTypes.FLOAT)
                                {
                                    float[] values = new float[arv.Length];
                                    int i = 0;
                                    foreach (ArrayResponseValue val in arv)
                                        values[i++] = ((BRIROVAN.DotNetJ.Message.Float)val.Value).FloatValue;
                                    returnMe = values;
                                }
                                else if (result.ArrayResponseType.Type == ResultTypes.LONG)
                                {
                                    long[] values = new long[arv.Length];
                                    int i = 0;
                                    foreach (ArrayResponseValue val in arv)
                                        values[i++] = ((BRIROVAN.DotNetJ.Message.Long)val.Value).LongValue;
                                    returnMe = values;
                                }
                                else if (result.ArrayResponseType.Type == ResultTypes.DOUBLE)
                                {
                                    double[] values = new double[arv.Length];
                                    int i = 0;
                                    foreach (ArrayResponseValue val in arv)
                                        values[i++] = ((BRIROVAN.DotNetJ.Message.Double)val.Value).DoubleValue;
                                    returnMe = values;
                                }
                                else if (result.ArrayResponseType.Type == ResultTypes.STRING)
                                {
                                    string[] values = new string[arv.Length];
                                    int i = 0;
                                    foreach (ArrayResponseValue val in arv)
                                        values[i++] = ((BRIROVAN.DotNetJ.Message.String4)val.Value).StringValue;
                                    returnMe = values;
                                }
                                else
                                    throw new MalformedMessageException();
                            }
                        }
                        else // regular objects and primitives
                        {
                            // A scalar object result becomes a new JavaObject handle with its own
                            // sink, its type name and its client lease.
                            if (result.ResponseType == ResultTypes.REFID)
                            {
                                JavaObjRef objRef =
                                    new JavaObjRef(result.ResponseValue.ObjectRefid.String);
                                // Unlike by-value array entries, a scalar REFID result is not
                                // checked with IsNull, because null results were already handled
                                // by result.IsNull.
                                objRef.TypeInfo = new JavaTypeInfo(result.ResponseValue.ClassName.Name);
                                JavaIdentity ji = new JavaIdentity(objRef,
                                    sender.CreateMessageSink(channelUrl + "/" + objRef.URI, null, out uri),
                                    channelUrl);
                                JavaObject javaObject = new JavaObject(ji, false);
                                DGCServices.SetClientLease(javaObject, javaObject.Identity.ObjRef, result.ResponseValue.Lease.Seconds);
                                returnMe = javaObject;
                            }
                            else if (result.ResponseType == ResultTypes.BOOL)
                            {
                                // Primitive results are returned boxed, so callers unbox them to
                                // the matching .NET type.
                                returnMe = result.ResponseValue.Bool.BoolValue;
                            }
                            else if (result.ResponseType == ResultTypes.BYTE)
                            {
                                returnMe = result.ResponseValue.Byte.ByteValue;
                            }
                            else if (result.ResponseType == ResultTypes.SHORT)
                            {
                                returnMe = result.ResponseValue.Short.ShortValue;
                            }
                            else if (result.ResponseType == ResultTypes.CHAR)
                            {
                                returnMe = result.ResponseValue.Char.CharValue;
                            }
                            else if (result.ResponseType == ResultTypes.INT)
                            {
                                returnMe = result.ResponseValue.Int.IntValue;
                            }
                            else if (result.ResponseType == ResultTypes.FLOAT)
                            {
                                returnMe = result.ResponseValue.Float.FloatValue;
                            }
                            else if (result.ResponseType == ResultTypes.LONG)
                            {
                                returnMe = result.ResponseValue.Long.LongValue;
                            }
                            else if (result.ResponseType == ResultTypes.DOUBLE)
                            {
                                returnMe = result.ResponseValue.Double.DoubleValue;
                            }
                            else if (result.ResponseType == ResultTypes.STRING)
                            {
                                returnMe = result.ResponseValue.String.StringValue;
                            }
                            else
                                throw new MalformedMessageException();
                        }
                    }
                    else if (cr.IsException)
                    {
                        // A Java exception is returned as a value rather than thrown. The handle
                        // is built like an object handle but with the exception flag set, and no
                        // lease is registered here.
                        JavaObjRef objRef =
                            new JavaObjRef(cr.Exception.ObjectRefid.String);
                        objRef.TypeInfo = new JavaTypeInfo(cr.Exception.ClassName.Name);
                        JavaIdentity ji = new JavaIdentity(objRef,
                            sender.CreateMessageSink(channelUrl + "/" + objRef.URI, null, out uri),
                            channelUrl);
                        // The true flag makes IsException report the handle as a Java exception
                        // object.
                        returnMe = new JavaObject(ji, true);
                    }
                    else
                        throw new MalformedMessageException();
                }
                else
                    throw new MalformedMessageException();
			}
			catch( MalformedMessageException e )
			{
				// Only parse failures and I/O errors are converted. Every other exception from
				// inside the block propagates unchanged.
				throw new RemotingException("Malformed response message",e);
			} 
			catch( IOException e )
			{
				throw new RemotingException("IO error, or remote low-level exception",e );
			}

			// On success this is null, a boxed primitive, a string, a .NET array, a JavaArray, or
			// a JavaObject that may be an exception.
			return returnMe;
		}

		/// <summary>
		/// Calls the java method <code>methodName</code> with no
		/// arguments
		/// </summary>
		/// <param name="methodName">Name of method to call</param>
		/// <returns>Result of method call</returns>
		public object Invoke( string methodName )
		{
			// The null arrays make ParseParams return an empty Parameters object.
			return Invoke(methodName,null,null);
		}

		/// <summary>
		/// Calls the java method <code>methodName</code> with one argument.
		/// This is an overloaded call that does not require constructing an
		/// array of strings and object for a single argument.
		/// </summary>
		/// <param name="methodName">Name of method to call</param>
		/// <param name="argType">Type of argument to the method</param>
		/// <param name="argVal">Value of argument to the method</param>
		/// <returns>Result of method call</returns>
		public object Invoke( string methodName, string argType, object argVal )
		{
			// Wraps the single argument into one-element arrays. argType must not be null, because
			// ParseParams reads it.
			return Invoke(methodName,new String[]{argType}, new object[]{argVal});
		}

		/// <summary>
		/// Calls the java method <code>methodName</code>
		/// </summary>
		/// <param name="methodName">Name of method to call</param>
		/// <param name="argTypes">Type of arguments as strings</param>
		/// <param name="argVals">Values of arguments as objects</param>
		/// <returns>Result of method call</returns>
		public object Invoke( string methodName, string[] argTypes, object[] argVals )
		{
			// The Operation names the target by this handle's reference id together with the
			// method name. The same ArrayReturnFlag value is sent by the field indexer.
			BRIROVAN.DotNetJ.Message.Message msg = new BRIROVAN.DotNetJ.Message.Message(
				new MessageCall(
					new Operation(
						new BRIROVAN.DotNetJ.Message.ObjectRefid(Identity.ObjRef.URI),
						new BRIROVAN.DotNetJ.Message.MethodName(methodName),
						new BRIROVAN.DotNetJ.Message.ArrayReturnFlag(ArrayReturnFlags.OBJREF)),
					ParseParams( argTypes, argVals )));

			// The call is sent through this handle's own sink. Passing a null URL is fine, because
			// a non-null identity takes priority in GetResult.
			return GetResult(msg,Identity, null);
		}

		/// <summary>
		/// Gets the value of a java object field or calls
		///  the method declared by <code>fieldName</code>
		/// </summary>
		/// <param name="fieldName">Name of java object's field</param>
		/// <returns>Value of java object's field</returns>
		public object this[ string fieldName ]
		{
			get
			{
				// The same message shape as Invoke, but with a FieldName instead of a MethodName
				// and always with an empty argument list.
				BRIROVAN.DotNetJ.Message.Message msg = new BRIROVAN.DotNetJ.Message.Message(
					new MessageCall(
						new Operation(
							new BRIROVAN.DotNetJ.Message.ObjectRefid(Identity.ObjRef.URI),
							new BRIROVAN.DotNetJ.Message.FieldName(fieldName),
							new BRIROVAN.DotNetJ.Message.ArrayReturnFlag(ArrayReturnFlags.OBJREF)),
						new Parameters()));

				// Field values go through the same response decoding as method results, so an
				// object-valued field comes back as a new JavaObject handle.
				return GetResult(msg,Identity,null);
			}
		}
	} // class
} // namespace

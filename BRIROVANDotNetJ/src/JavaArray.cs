/*
 * Stands in for an array that lives on a Java peer reached through a remoting message sink. The
 * public constructor sends an ArrayCreate message and turns the returned reference into a
 * JavaIdentity and a client lease. The internal constructor wraps an identity that is already
 * known. Reads and writes become ArrayGet and ArraySet messages, which JavaObject.GetResult
 * resolves. Single-index reads are served from a local list that UpdateLocal refills only while
 * MustUpdate is true, and each SetValue that completes sets MustUpdate again.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using BRIROVAN.DotNetJ.Message;

namespace BRIROVAN.DotNetJ
{
    public class JavaArray : JavaThing
    {
        /// <summary>
        /// Size of each dimension, so its element count is the rank; Length, GetLength, Rank and
        /// UpdateLocal all read it.
        /// </summary>
        private int[] _Lengths;
        private Message.ArrayTypes _ElementType;
        internal Message.ArrayTypes ElementType { get { return _ElementType; } }
        /// <summary>
        /// Local copy of the elements of a one-dimensional array; it stays null until the first
        /// UpdateLocal call.
        /// </summary>
        private ArrayList mValues = null; 
        
        /// <summary>
        /// True means the local copy is stale. It starts true so the first single-index read
        /// fetches the contents, and callers can set it to force a refetch.
        /// </summary>
        public bool MustUpdate = true;

        #region Constructors

        /// <summary>
        /// Wraps an identity that is already known and sends no message.
        /// </summary>
        internal JavaArray(JavaIdentity i, Message.ArrayTypes elementType,
                           int[] lengths)
        {
            Identity = i;
            _ElementType = elementType;
            _Lengths = lengths;
        }

        /// <summary>
        /// Reads the size of each dimension of a .NET array, so a new int[3,4] yields {3, 4}.
        /// </summary>
        private static int[] GetArrayLengths(System.Array a)
        {
            int[] lengths = new int[a.GetType().GetArrayRank()];
            for (int i = 0; i < lengths.Length; ++i)
            {
                lengths[i] = a.GetLength(i);
            }

            return lengths;
        }

        /// <summary>
        /// The elementType argument is either one of the ParameterTypeNames values or a Java class
        /// name. Throws WrappedJavaException when Java raised an exception, and
        /// MalformedMessageException for any other reply that is not an array reference.
        /// </summary>
        public JavaArray(string channelUrl, string elementType,
                         int[] lengths)
        {
            _Lengths = lengths;
            // A name without the prefix keeps REFID and an ArrayType built from the class name,
            // which makes an object array.
            Message.ArrayTypes arrayType = Message.ArrayTypes.REFID;
            Message.ArrayType type =
                new Message.ArrayType(new Message.ClassName(elementType));

            // For example, ParameterTypeNames.INT yields INT. A prefixed name that matches none of
            // the listed names stays REFID, but its ArrayType is still built from the enum value.
            if (elementType.StartsWith(ParameterTypeNames._PREFIX))
            {
                if (elementType == ParameterTypeNames.BOOL)
                {
                    arrayType = Message.ArrayTypes.BOOL;
                }
                else if (elementType == ParameterTypeNames.BYTE)
                {
                    arrayType = Message.ArrayTypes.BYTE;
                }
                else if (elementType == ParameterTypeNames.SHORT)
                {
                    arrayType = Message.ArrayTypes.SHORT;
                }
                else if (elementType == ParameterTypeNames.CHAR)
                {
                    arrayType = Message.ArrayTypes.CHAR;
                }
                else if (elementType == ParameterTypeNames.INT)
                {
                    arrayType = Message.ArrayTypes.INT;
                }
                else if (elementType == ParameterTypeNames.FLOAT)
                {
                    arrayType = Message.ArrayTypes.FLOAT;
                }
                else if (elementType == ParameterTypeNames.LONG)
                {
                    arrayType = Message.ArrayTypes.LONG;
                }
                else if (elementType == ParameterTypeNames.DOUBLE)
                {
                    arrayType = Message.ArrayTypes.DOUBLE;
                }
                else if (elementType == ParameterTypeNames.STRING)
                {
                    arrayType = Message.ArrayTypes.STRING;
                }

                type = new Message.ArrayType(arrayType);
            }

            _ElementType = arrayType;
            
            // Adds one ArrayDim per length, in order, so lengths {3, 4} send dimensions 3 and 4.
            Message.ArrayDims dims = 
                new Message.ArrayDims();
            foreach (int i in lengths)
            {
                dims.AddDim(new Message.ArrayDim(i));
            }
            Message.Message message = 
                new Message.Message(
                    new Message.Call(
                        new Message.Operation(
                            new Message.ArrayCreate(type, dims)),
                        new Message.Parameters()));

            IChannelSender channel =
                JavaChannelServices.FindClientChannel();

            string objectUri;
            // This sink addresses the channel root and is used only for the create call; the new
            // array gets its own sink below.
            IMessageSink sink =
                channel.CreateMessageSink(channelUrl + "/", 
                                          null, out objectUri);
            
            // The reply must be a MessageResponse; any other type makes this cast throw
            // InvalidCastException.
            MessageResponse response =
                (MessageResponse) sink.SyncProcessMessage(message);
            
            if (response.IsCallResponse && 
                response.CallResponse.IsResult &&
                response.CallResponse.Result.IsArrayRef)
            {
                Message.ArrayRef arrayRef =
                    response.CallResponse.Result.ArrayRef;
                
                JavaObjRef objRef =
                    new JavaObjRef(arrayRef.ObjectRefid.String);
                // SetValue names the element class of an object array in its parameters.
                if (_ElementType == Message.ArrayTypes.REFID)
                    objRef.TypeInfo = new JavaTypeInfo(elementType);
                
                // The sink is addressed by channelUrl plus "/" plus the new reference's URI, so
                // every later message reaches this array.
                Identity = new JavaIdentity(
                    objRef,
                    channel.CreateMessageSink(channelUrl + "/" + objRef.URI, 
                                              null, out objectUri),
                    channelUrl);

                // Keeps the Java array alive for the lease length, in seconds, that the reply
                // gave.
                DGCServices.SetClientLease(this, objRef,
                                           arrayRef.Lease.Seconds);
            }
            else if (response.IsCallResponse &&
                     response.CallResponse.IsException)
            {
                // Rebuilds the Java exception as a reference that carries its class name.
                throw new WrappedJavaException(new JavaObjRef(
                         response.CallResponse.Exception.ObjectRefid.String)
                         { TypeInfo = new JavaTypeInfo(response.CallResponse.Exception.ClassName.Name) });
            }
            else
                throw new Message.MalformedMessageException();
        }
        #endregion

        #region Indexers
        /// <summary>
        /// A single index is served from the local copy rather than from Java.
        /// </summary>
        public object this[int index]
        {
            get
            {
                int[] indices = {index};
          
                return GetValue(indices);
            }
            set
            {
                int[] indices = {index};

                SetValue(value, indices);
            }
        }

        /// <summary>
        /// Two or three indices go to Java on every read.
        /// </summary>
        public object this[int index1, int index2]
        {
            get
            {
                int[] indices = {index1, index2};
                
                return GetValue(indices);
            }
            set
            {
                int[] indices = {index1, index2};

                SetValue(value, indices);
            }
        }

        public object this[int index1, int index2, int index3]
        {
            get
            {
                int[] indices = {index1, index2, index3};
                
                return GetValue(indices);
            }
            set
            {
                int[] indices = {index1, index2, index3};

                SetValue(value, indices);
            }
        }
        #endregion

        /// <summary>
        /// With one index, the value comes from mValues after UpdateLocal, and an index past its
        /// count throws ArgumentOutOfRangeException. With any other number of indices, an ArrayGet
        /// is sent with one ArrayDim per index, in the order given.
        /// </summary>
        public object GetValue(int[] indices)
        {     
            if (indices.Length == 1) 
            {
                UpdateLocal();
                return mValues[indices[0]];
            }

      
            Message.ArrayDims dims = new Message.ArrayDims();
            foreach (int i in indices)
            {
                dims.AddDim(new Message.ArrayDim(i));
            }
            Message.Message message = 
                new Message.Message(
                    new Message.Call(
                        new Message.Operation(
                            new Message.ArrayGet(
                                new Message.ObjectRefid(Identity.ObjRef.URI),
                                dims)),
                        new Message.Parameters()));
            
            return JavaObject.GetResult(message, Identity, null);
        }

        /// <summary>
        /// The value is encoded by its .NET type, and the checks run in the order shown. A null or
        /// a JavaThing is encoded only for a REFID array, as an object reference tagged with the
        /// element class name that the public constructor stored in TypeInfo.
        /// </summary>
        public void SetValue(object val, int[] indices)
        {
            Message.ArrayDims dims = new Message.ArrayDims();
            foreach (int i in indices)
            {
                dims.AddDim(new Message.ArrayDim(i));
            }

            Message.Parameters p = new Message.Parameters();
            // A null becomes the URI of a NullJavaObjRef, so Java receives a null reference of the
            // element class.
            if (val == null && _ElementType == Message.ArrayTypes.REFID)
            {
                p.AddParameter(
                    new Message.Parameter(
                        new Message.ObjectRefidParameter(
                            new Message.ObjectRefid(
                                new NullJavaObjRef().URI),
                            new Message.ClassName(
                                Identity.ObjRef.TypeInfo.TypeName))));
            }
            else if (val is bool)
            {
                p.AddParameter(new Message.Parameter(new Message.Bool((bool)val)));
            }
            else if (val is byte)
            {
                p.AddParameter(new Message.Parameter(new Message.Byte((byte)val)));
            }
            else if (val is short)
            {
                p.AddParameter(new Message.Parameter(new Message.Short((short)val)));
            }
            else if (val is char)
            {
                p.AddParameter(new Message.Parameter(new Message.Char((char)val)));
            }
            else if (val is int)
            {
                p.AddParameter(new Message.Parameter(new Message.Int((int)val)));
            }
            else if (val is float)
            {
                p.AddParameter(new Message.Parameter(new Message.Float((float)val)));
            }
            else if (val is long)
            {
                p.AddParameter(new Message.Parameter(new Message.Long((long)val)));
            }
            else if (val is double)
            {
                p.AddParameter(new Message.Parameter(new Message.Double((double)val)));
            }
            else if (val is string)
            {
                p.AddParameter(new Message.Parameter(new Message.String4((string)val)));
            }
            else if (val is JavaThing && _ElementType == Message.ArrayTypes.REFID)
            {
                p.AddParameter(new Message.Parameter(
                                   new Message.ObjectRefidParameter(
                                      new Message.ObjectRefid(((JavaThing)val).Identity.ObjRef.URI),
                                      new Message.ClassName(
                                          Identity.ObjRef.TypeInfo.TypeName))));
            }

            Message.Message message =
                new Message.Message(
                    new Message.Call(
                        new Message.Operation(
                            new Message.ArraySet(
                                new Message.ObjectRefid(Identity.ObjRef.URI),
                                dims)),
                        p));

            JavaObject.GetResult(message, Identity, null);
            // Reached only if GetResult returned, so a failed set leaves the local copy as it was.
            MustUpdate = true;
        }
        
        /// <summary>
        /// Returns at once while MustUpdate is false. For rank 1, it sends an ArrayGet whose dims
        /// carry ArrayRank(0) and expects the whole array back. For any other rank, mValues is left
        /// empty.
        /// </summary>
        public void UpdateLocal()
        {
            if (!MustUpdate) return;

            // The list is replaced before the fetch. If GetResult throws, MustUpdate stays true,
            // so the next call tries again.
            mValues = new ArrayList();

            if (_Lengths.Length == 1)
            { 
                Message.ArrayRank rank = 
                    new Message.ArrayRank(0);

                Message.ArrayDims dims = 
                    new Message.ArrayDims(rank);

                Message.Message message = 
                    new Message.Message(
                        new Message.Call(
                            new Message.Operation(
                                new Message.ArrayGet(
                                   new Message.ObjectRefid(Identity.ObjRef.URI),
                                   dims)),
                            new Message.Parameters()));

                object o = JavaObject.GetResult(message, Identity, null);
                if (o != null) 
                {
                    // With a length of 1, the result is stored as it stands. A length of 0 or a
                    // null result leaves the list empty.
                    if (_Lengths[0] == 1) 
                    {
                        mValues.Add(o);
                    }
                    else if (_Lengths[0] > 1) 
                    {
                        // For lengths {5}, elements 0 to 4 of the returned array are copied in
                        // order.
                        Array a = (Array) o;
                        for (int i = 0; i < _Lengths[0]; ++i) 
                        {
                            mValues.Add(a.GetValue(i));
                        }
                    }
                }
            }

            // Set for every rank, so later calls skip the fetch until SetValue runs or a caller
            // sets MustUpdate.
            MustUpdate = false;
        }

        #region GetLength

        /// <summary>
        /// The number of elements in all dimensions, so a 3 by 4 array reports 12.
        /// </summary>
        public int Length
        {
            get 
            {
                // Starts at 1, so a rank of 0 reports 1, and any dimension of size 0 makes the
                // product 0.
                int length = 1;
                for (int i = 0; i < _Lengths.Length; ++i)
                {
                    length *= _Lengths[i];
                }
                return length;
            }
        }

        /// <summary>
        /// A dimension outside 0 to Rank minus 1 throws IndexOutOfRangeException.
        /// </summary>
        public int GetLength(int dimension)
        {
            return _Lengths[dimension];
        }

        #endregion

        /// <summary>
        /// Returns the stored array itself, so a caller that changes it also changes Length,
        /// GetLength and Rank.
        /// </summary>
        public int[] Lengths { get { return _Lengths; } }
        public byte Rank { get { return (byte)_Lengths.Length; } }
    }
}

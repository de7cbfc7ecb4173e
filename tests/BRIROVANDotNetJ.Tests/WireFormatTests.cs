/*
 * Pins the exact bytes written by MessagePart.Write for call, array-creation and Dgc messages, and
 * checks that MessageResponse.Read turns reply bytes into the matching result, array and exception
 * objects. No server is involved; each expected array is the whole serialization, so any change to
 * the encoding shows up as a mismatch.
 */
using System.IO;
using BRIROVAN.DotNetJ.Message;
using Xunit;

namespace BRIROVAN.DotNetJ.Tests
{
    public class WireFormatTests
    {
        /// <summary>
        /// Serializes one part into memory and returns its bytes.
        /// </summary>
        private static byte[] Bytes(MessagePart part)
        {
            var s = new MemoryStream();
            part.Write(s);
            return s.ToArray();
        }

        /// <summary>
        /// Parses a reply and fails unless it is a call response holding a result.
        /// </summary>
        private static Result ReadResult(params byte[] reply)
        {
            var r = new MessageResponse();
            r.Read(new MemoryStream(reply));
            Assert.True(r.IsCallResponse && r.CallResponse.IsResult);
            return r.CallResponse.Result;
        }

        [Fact]
        public void MethodCallIsWrittenInTheProtocolsBytes()
        {
            // One parameter of each kind, in order: int, non-ASCII string, null string, bool,
            // object reference with class name, and a by-value array of shorts.
            var p = new Parameters();
            p.AddParameter(new Parameter(new Int(258)));
            p.AddParameter(new Parameter(new String4("hé")));
            p.AddParameter(new Parameter(new String4(null)));
            p.AddParameter(new Parameter(new Bool(true)));
            p.AddParameter(new Parameter(new ObjectRefidParameter(new ObjectRefid("00000000"), new ClassName("a.B"))));
            var values = new ArrayParameterValues();
            values.AddValue(new ArrayParameterValue(new Short(-2)));
            p.AddParameter(new Parameter(new ArrayValParameter(new ArrayType(ArrayTypes.SHORT), values)));
            // The operation names the target refid and method, and asks for an array result by
            // value.
            var msg = new Message.Message(new Call(
                new Operation(new ObjectRefid("00000007"), new MethodName("go"), new ArrayReturnFlag(ArrayReturnFlags.VALUE)), p));

            Assert.Equal(new byte[] {
                1, 0, 0, 8, (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'7',
                2, 0, 2, (byte)'g', (byte)'o', 1,
                6,
                0x0C, 0, 0, 1, 2,
                0x10, 0, 0, 0, 3, (byte)'h', 0xC3, 0xA9,
                0x10, 0xFF, 0xFF, 0xFF, 0xFF,
                0x08, 1,
                0x04, 0, 8, (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', 0, 3, (byte)'a', (byte)'.', (byte)'B',
                0x41, 0x0A, 0, 0, 0, 1, 0xFF, 0xFE,
            }, Bytes(msg));
        }

        [Fact]
        public void CreateArrayAndDgcRequestsAreWrittenInTheProtocolsBytes()
        {
            var dims = new ArrayDims();
            dims.AddDim(new ArrayDim(2));
            dims.AddDim(new ArrayDim(3));
            // Array creation replaces the target and method with an ArrayCreate giving element
            // class and dimensions 2 and 3, in order.
            var create = new Message.Message(new Call(new Operation(new ArrayCreate(new ArrayType(new ClassName("x.Y")), dims)), new Parameters()));
            Assert.Equal(new byte[] { 1, 0x40, 4, 0, 3, (byte)'x', (byte)'.', (byte)'Y', 2, 0, 0, 0, 2, 0, 0, 0, 3, 0 }, Bytes(create));

            // A Dgc with a 300-second Lease; the one below without a Lease writes a shorter
            // message.
            var lease = new Message.Message(new Dgc(new ObjectRefid("1"), new Lease(300)));
            Assert.Equal(new byte[] { 3, 1, 0, 1, (byte)'1', 1, 44 }, Bytes(lease));
            Assert.Equal(new byte[] { 3, 2, 0, 1, (byte)'1' }, Bytes(new Message.Message(new Dgc(new ObjectRefid("1")))));
        }

        [Fact]
        public void RepliesOfEachResultKindAreReadBack()
        {
            // A null result.
            Assert.True(ReadResult(1, 1, 6).IsNull);

            Result value = ReadResult(1, 1, 0x0E, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFE);
            Assert.Equal(-2L, value.ResponseValue.Long.LongValue);
            Assert.Equal(1.5, ReadResult(1, 1, 0x0F, 0x3F, 0xF8, 0, 0, 0, 0, 0, 0).ResponseValue.Double.DoubleValue);
            Assert.Null(ReadResult(1, 1, 0x10, 0xFF, 0xFF, 0xFF, 0xFF).ResponseValue.String.StringValue);

            // An object reference result carries its refid, lease seconds and class name.
            Result obj = ReadResult(1, 1, 4, 0, 2, (byte)'1', (byte)'2', 0, 30, 0, 3, (byte)'a', (byte)'.', (byte)'B');
            Assert.Equal(ResultTypes.REFID, obj.ResponseType);
            Assert.Equal("12", obj.ResponseValue.ObjectRefid.String);
            Assert.Equal(30, obj.ResponseValue.Lease.Seconds);
            Assert.Equal("a.B", obj.ResponseValue.ClassName.Name);

            // An array reference carries refid, element type and dimensions.
            Result arrayRef = ReadResult(1, 1, 0x40, 0, 1, (byte)'5', 0, 9, 0x0C, 2, 0, 0, 0, 2, 0, 0, 0, 3);
            Assert.True(arrayRef.IsArrayRef);
            Assert.Equal("5", arrayRef.ArrayRef.ObjectRefid.String);
            Assert.Equal(ArrayTypes.INT, arrayRef.ArrayRef.ArrayType.Type);
            Assert.Equal(new[] { 2, 3 }, arrayRef.ArrayRef.ArrayDims.ToIntDims());

            // A by-value array carries its element values, here chars.
            Result arrayVal = ReadResult(1, 1, 0x41, 0x0B, 0, 0, 0, 2, 0, (byte)'h', 0, (byte)'i');
            Assert.True(arrayVal.IsArrayVal);
            Assert.Equal(ResultTypes.CHAR, arrayVal.ArrayResponseType.Type);
            Assert.Equal('i', ((Char)arrayVal.ArrayResponseValues.Values[1].Value).CharValue);

            // An exception response sets IsException instead of IsResult and carries the
            // exception's refid and class name.
            var r = new MessageResponse();
            r.Read(new MemoryStream(new byte[] { 1, 0, 0, 1, (byte)'9', 0, 5, 0, 1, (byte)'E' }));
            Assert.True(r.CallResponse.IsException);
            Assert.Equal("9", r.CallResponse.Exception.ObjectRefid.String);
            Assert.Equal("E", r.CallResponse.Exception.ClassName.Name);
        }
    }
}

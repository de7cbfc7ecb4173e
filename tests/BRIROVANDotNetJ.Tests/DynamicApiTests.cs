/*
 * Tests the dynamic API against the Java server that the "java" collection fixture starts once for
 * the run. Objects are made with JavaObject, methods are invoked by name with Java parameter type
 * names matched to the arguments by position, and fields are read through the string indexer.
 * JavaArray is exercised for creation, multi-index access and its read cache. The tests also show
 * how failures surface: an exception returned by a Java method comes back as an object, a failed
 * construction is thrown, and a connection reset becomes a RemotingException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Threading.Tasks;
using Xunit;

namespace BRIROVAN.DotNetJ.Tests
{
    /// <summary>
    /// Joining the "java" collection gives the class the shared JavaServer, and xUnit runs the
    /// tests of one collection one after another.
    /// </summary>
    [Collection("java")]
    public class DynamicApiTests
    {
        private readonly string _url;

        public DynamicApiTests(JavaServer server)
        {
            _url = server.Url;
        }

        private JavaObject Calculator(int start)
        {
            return new JavaObject(_url, "sample.Calculator", new[] { ParameterTypeNames.INT }, new object[] { start });
        }

        [Fact]
        public void CreatesAnObjectAndCallsItsMethods()
        {
            var list = new JavaObject(_url, "java.util.ArrayList");
            // The argument is itself a remote JavaObject, passed under the declared type
            // java.lang.Object.
            list.Invoke("add", "java.lang.Object", new JavaObject(_url, "java.lang.StringBuilder", new[] { ParameterTypeNames.STRING }, new object[] { "x" }));
            Assert.Equal(1, list.Invoke("size"));
            // A void Java method yields null.
            Assert.Null(list.Invoke("clear"));

            JavaObject calc = Calculator(5);
            // The expected values follow from the running total: 5 + 3 = 8, then 8 + 1 + 2 = 11 as
            // a long.
            Assert.Equal(8, calc.Invoke("add", ParameterTypeNames.INT, 3));
            Assert.Equal("n=8", calc.Invoke("describe", ParameterTypeNames.STRING, "n"));
            Assert.Equal(11L, calc.Invoke("sum", "*int[]", new[] { 1, 2 }));

            // An array result arrives as a JavaArray; range(3) from total 8 gives 8, 9, 10, and
            // passing it back gives 8 + 8 + 9 + 10 = 35.
            var range = (JavaArray)calc.Invoke("range", ParameterTypeNames.INT, 3);
            Assert.Equal(new object[] { 8, 9, 10 }, new[] { range[0], range[1], range[2] });
            Assert.Equal(35L, calc.Invoke("sum", "*int[]", range));

            var sum = (JavaObject)calc.Invoke("plus", "sample.Calculator", Calculator(2));
            // The indexer with a field name reads the Java field; 8 + 2 = 10.
            Assert.Equal(10, sum["total"]);
        }

        [Fact]
        public void CallsStaticMethodsAndReadsFields()
        {
            // A "/java?class" URL gives an object for the class itself, through which static
            // methods and fields are reached.
            JavaObject type = JavaActivator.GetObject(_url + "/java?sample.Calculator");
            Assert.Equal(7, type.Invoke("max", new[] { ParameterTypeNames.INT, ParameterTypeNames.INT }, new object[] { 7, 3 }));
            // Reading the static counter before one construction checks that it rises by exactly
            // one; no other test in the collection runs meanwhile.
            int created = (int)type["created"];
            Assert.Equal(4, Calculator(4)["total"]);
            Assert.Equal(created + 1, type["created"]);
        }

        [Fact]
        public void NullArgumentsChooseTheOverloadByTheirDeclaredType()
        {
            JavaObject calc = Calculator(0);
            // With a null argument, the declared type name alone picks the Java overload.
            Assert.Equal("string null", calc.Invoke("kind", ParameterTypeNames.STRING, null));
            Assert.Equal("object null", calc.Invoke("kind", "java.lang.Object", null));
        }

        [Fact]
        public void JavaExceptionsComeBackAsObjects()
        {
            var e = (JavaObject)Calculator(0).Invoke("fail", ParameterTypeNames.STRING, "boom");
            Assert.True(e.IsException);
            Assert.Equal("boom", e.Invoke("getMessage"));

            // A failed construction is thrown instead, carrying the Java exception's class name.
            var created = Assert.Throws<WrappedJavaException>(() => new JavaObject(_url, "no.such.Class"));
            Assert.Equal("java.lang.ClassNotFoundException", created.JavaExceptionClass);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AConnectionResetIsARemotingException(bool afterTheRequest)
        {
            // A peer that resets the connection at once (the connect or the send reports it), or once
            // it has read the request (the receive does).
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port, read back from LocalEndpoint below.
            listener.Start();
            Task.Run(() =>
            {
                using (Socket s = listener.AcceptSocket())
                {
                    // Reads until the client ends its sending side (Receive returns 0), so the
                    // reset comes only after the whole request.
                    while (afterTheRequest && s.Receive(new byte[1000]) > 0) { }
                    // Lingering on with a zero timeout makes the close send a reset rather than a
                    // graceful shutdown.
                    s.LingerState = new LingerOption(true, 0);
                }
                listener.Stop();
            });
            Task call = Task.Run(() => new JavaObject("java://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, "java.lang.Object"));
            // Wait wraps the task's exception in an AggregateException; a hang would make Wait
            // return false after 10 s without throwing, failing the assertion.
            var e = Assert.Throws<AggregateException>(() => call.Wait(10000));
            Assert.IsType<RemotingException>(e.InnerException);
        }

        [Fact]
        public void JavaArraysAreCreatedReadAndWritten()
        {
            var grid = new JavaArray(_url, ParameterTypeNames.INT, new[] { 2, 3 });
            grid[1, 2] = 7;
            Assert.Equal(7, grid[1, 2]);
            Assert.Equal(0, grid[0, 0]);
            // Length counts all 2 × 3 = 6 elements; Rank comes back as a byte.
            Assert.Equal(new object[] { 6, 2, 3, (byte)2 }, new object[] { grid.Length, grid.GetLength(0), grid.GetLength(1), grid.Rank });

            var cube = new JavaArray(_url, ParameterTypeNames.STRING, new[] { 2, 2, 2 });
            cube[1, 0, 1] = "s";
            Assert.Equal("s", cube[1, 0, 1]);

            var objects = new JavaArray(_url, "sample.Calculator", new[] { 2 });
            objects[1] = Calculator(9);
            // Elements never written read as null.
            Assert.Null(objects[0]);
            Assert.Equal(9, ((JavaObject)objects[1])["total"]);
        }

        [Fact]
        public void OneIndexReadsComeFromTheCacheUntilAWrite()
        {
            var values = new JavaArray(_url, ParameterTypeNames.INT, new[] { 3 });
            Assert.Equal(0, values[2]);
            // A one-index read leaves MustUpdate false; the write sets it, so the next read
            // fetches 5.
            Assert.False(values.MustUpdate);
            values[2] = 5;
            Assert.True(values.MustUpdate);
            Assert.Equal(5, values[2]);
        }
    }
}

/*
 * Tests the stub path, where a MarshalByRefObject carries JavaType and JavaMethod attributes
 * naming the Java class, methods and parameter types. The tests expect calls to reach Java through
 * the remoting proxy rather than these method bodies. Because JavaServer registers Calculator as
 * an activated client type at the server URL, `new Calculator(...)` creates the Java object with
 * the given arguments.
 */
using System;
using System.Runtime.Remoting;
using Xunit;

namespace BRIROVAN.DotNetJ.Tests
{
    // A stub written the way Stuber writes them: calls go to Java through the proxy.
    [JavaType("sample.Calculator")]
    public class Calculator : MarshalByRefObject
    {
        /// <summary>
        /// "#ctor" marks the Java constructor.
        /// </summary>
        [JavaMethod("#ctor", ParameterTypes = new[] { "int" })]
        public Calculator(int p1) { }

        [JavaMethod("add", ParameterTypes = new[] { "int" })]
        public virtual int add(int p1) { throw new DotNetJException(); }

        [JavaMethod("sum", ParameterTypes = new[] { "int" })]
        public virtual long sum(int[] p1) { throw new DotNetJException(); }

        [JavaMethod("range", ParameterTypes = new[] { "int" })]
        public virtual int[] range(int p1) { throw new DotNetJException(); }

        [JavaMethod("plus", ParameterTypes = new[] { "sample.Calculator" })]
        public virtual Calculator plus(Calculator p1) { throw new DotNetJException(); }

        [JavaMethod("max", ParameterTypes = new[] { "int", "int" })]
        public virtual int max(int p1, int p2) { throw new DotNetJException(); }

        [JavaMethod("fail", ParameterTypes = new[] { "java.lang.String" })]
        public virtual void fail(string p1) { throw new DotNetJException(); }
    }

    [Collection("java")]
    public class RemotingTests
    {
        private readonly string _url;

        public RemotingTests(JavaServer server)
        {
            _url = server.Url;
        }

        [Fact]
        public void ConnectedProxyCallsJava()
        {
            // A proxy connected to a "/java?class" URL stands for the class, so max is a static
            // call.
            var type = (Calculator)RemotingServices.Connect(typeof(Calculator), _url + "/java?sample.Calculator");
            Assert.Equal(9, type.max(9, 4));
        }

        [Fact]
        public void NewActivatesTheJavaObjectWithItsArguments()
        {
            // The constructor argument reaches Java: 5 + 3 = 8, then 8 + 1 + 2 = 11, and range(2)
            // yields 8, 9.
            var calc = new Calculator(5);
            Assert.Equal(8, calc.add(3));
            Assert.Equal(11L, calc.sum(new[] { 1, 2 }));
            Assert.Equal(new[] { 8, 9 }, calc.range(2));
            // A returned Java object comes back as a Calculator proxy; add(0) reports its total, 8
            // + 2 = 10.
            Calculator sum = calc.plus(new Calculator(2));
            Assert.Equal(10, sum.add(0));
        }

        [Fact]
        public void JavaExceptionIsThrownAsWrappedJavaException()
        {
            // Unlike the dynamic API, a stub method throws the Java exception as
            // WrappedJavaException.
            var e = Assert.Throws<WrappedJavaException>(() => new Calculator(0).fail("boom"));
            Assert.Equal("java.lang.IllegalStateException", e.JavaExceptionClass);
        }
    }
}

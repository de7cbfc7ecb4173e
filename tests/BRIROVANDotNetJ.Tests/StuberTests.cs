/*
 * Runs Stuber in-process to generate and compile a stub assembly from Java classes on the test
 * server, then loads it and calls Java through its types. Other tests check the usage text shown
 * when channel or classes are missing, and the error shown for an unknown class, which leaves no
 * file behind.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using Xunit;

namespace BRIROVAN.DotNetJ.Tests
{
    [Collection("java")]
    public class StuberTests
    {
        private readonly string _url;

        public StuberTests(JavaServer server)
        {
            _url = server.Url;
        }

        /// <summary>
        /// Swaps Console.Out for a StringWriter and restores it in finally even if Main throws,
        /// returning all that was printed.
        /// </summary>
        private static string RunStuber(params string[] args)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Stuber.Stuber.Main(args);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Reflection is needed since the stub types are loaded at run time; unwrapping
        /// TargetInvocationException lets assertions see the Java-side exception type.
        /// </summary>
        private static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void GeneratesAStubAssemblyThatCallsJava()
        {
            // A fresh name per run keeps it from clashing with an assembly already loaded.
            string dll = Path.Combine(Path.GetTempPath(), "Sample" + Guid.NewGuid().ToString("N") + ".dll");
            string dotnetj = typeof(JavaObject).Assembly.Location;

            // Empty output means success; the generated source lies beside the dll with ".cs"
            // appended.
            Assert.Equal("", RunStuber("/out:" + dll, "/ref:" + dotnetj, _url, "sample.Calculator", "sample.ScientificCalculator"));

            Assert.Contains("public override string toString()", File.ReadAllText(dll + ".cs"));
            Assembly stubs = Assembly.LoadFrom(dll);
            System.Type type = stubs.GetType("sample.Calculator");
            RemotingConfiguration.RegisterActivatedClientType(type, _url);
            // Constructed with 40, so add(2) gives 42.
            object calc = Activator.CreateInstance(type, 40);
            Assert.True(RemotingServices.IsTransparentProxy(calc));
            Assert.Equal(42, Call(calc, "add", 2));
            Assert.Equal("n=42", Call(calc, "describe", "n"));
            var e = Assert.Throws<WrappedJavaException>(() => Call(calc, "fail", "boom"));
            Assert.Equal("java.lang.IllegalStateException", e.JavaExceptionClass);

            // A subclass that implements an interface only through its parent is not abstract.
            System.Type sub = stubs.GetType("sample.ScientificCalculator");
            RemotingConfiguration.RegisterActivatedClientType(sub, _url);
            object sci = Activator.CreateInstance(sub, 3);
            Assert.Equal(new object[] { 3, 9 }, new[] { Call(sci, "getAsInt"), Call(sci, "square") });
        }

        [Fact]
        public void PrintsItsUsageWithoutAChannelOrClasses()
        {
            // Usage is printed with no arguments and with a channel but no classes.
            Assert.StartsWith("Usage : Stuber", RunStuber());
            Assert.StartsWith("Usage : Stuber", RunStuber(_url));
        }

        [Fact]
        public void ReportsAnUnknownClassAndWritesNoFile()
        {
            string dll = Path.Combine(Path.GetTempPath(), "Unknown" + Guid.NewGuid().ToString("N") + ".dll");
            Assert.Equal("Unexpected error : no.such.Klass" + Environment.NewLine,
                RunStuber("/out:" + dll, _url, "no.such.Klass"));
            // Neither the assembly nor its source may be written.
            Assert.False(File.Exists(dll) || File.Exists(dll + ".cs"));
        }
    }
}

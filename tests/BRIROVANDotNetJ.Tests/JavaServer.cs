using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BRIROVAN.DotNetJ.Tests
{
    /// <summary>
    /// Starts the Java-side stand-in (stubs/java-server, compiled by the build into bin/.../java)
    /// on a free loopback port, and stops it at the end.
    /// </summary>
    public class JavaServer : IDisposable
    {
        public static readonly string ClassPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "java");
        private readonly Process _process;
        public readonly string Url;

        public JavaServer() : this(300) { }

        internal JavaServer(int leaseSeconds)
        {
            var info = new ProcessStartInfo("java",
                "-cp \"" + ClassPath + "\" com.brirovan.dotnetj.server.Server 0 " + leaseSeconds)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            _process = Process.Start(info);
            string line = _process.StandardOutput.ReadLine();
            Url = "java://" + line.Substring(line.LastIndexOf(' ') + 1);
        }

        public void Dispose()
        {
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit();
        }
    }

    [CollectionDefinition("java")]
    public class JavaCollection : ICollectionFixture<JavaServer> { }
}

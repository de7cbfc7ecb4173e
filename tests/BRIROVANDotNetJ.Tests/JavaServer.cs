using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Xunit;

namespace BRIROVAN.DotNetJ.Tests
{
    /// <summary>
    /// Starts the Java-side stand-in (stubs/java-server, compiled by the build into bin/.../java)
    /// on a free loopback port, with a short lease so that every test also runs through lease
    /// renewal, registers the java channel and the test stub for `new`, and stops it at the end.
    /// One for the whole run: a stopped server would stall the library's lease timer.
    /// </summary>
    public class JavaServer : IDisposable
    {
        public const int LeaseSeconds = 4;
        public static readonly string ClassPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "java");
        private readonly Process _process;
        public readonly string Url;

        public JavaServer()
        {
            var info = new ProcessStartInfo("java",
                "-cp \"" + ClassPath + "\" com.brirovan.dotnetj.server.Server 0 " + LeaseSeconds)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            _process = Process.Start(info);
            string line = _process.StandardOutput.ReadLine();
            Url = "java://" + line.Substring(line.LastIndexOf(' ') + 1);
            ChannelServices.RegisterChannel(new JavaClientChannel(), false);
            RemotingConfiguration.RegisterActivatedClientType(typeof(Calculator), Url);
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

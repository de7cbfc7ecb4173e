/*
 * Checks lease handling against the 4-second lease that JavaServer configures. Held objects,
 * dynamic or made through a stub, must keep working past several leases. Objects that .NET no
 * longer references must be freed on the Java side well before one lease would run out.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Threading;
using Xunit;

namespace BRIROVAN.DotNetJ.Tests
{
    [Collection("java")]
    public class LeaseTests
    {
        private readonly string _url;

        public LeaseTests(JavaServer server)
        {
            _url = server.Url;
        }

        /// <summary>
        /// A call on a freed object comes back as a JavaObject flagged as an exception, so only a
        /// normal toString result counts as alive.
        /// </summary>
        private static bool IsAlive(string url)
        {
            object r = JavaActivator.GetObject(url).Invoke("toString");
            return !(r is JavaObject && ((JavaObject)r).IsException);
        }

        [Fact]
        public void HeldObjectsAreRenewedPastSeveralLeases()
        {
            var list = new JavaObject(_url, "java.util.ArrayList");
            var calc = new Calculator(5);
            // 4 × 2500 ms = 10 s, two and a half leases.
            Thread.Sleep(JavaServer.LeaseSeconds * 2500);
            Assert.Equal(0, list.Invoke("size"));
            Assert.Equal(8, calc.add(3));
        }

        // The URLs of a dynamic object and of one made with `new` through a stub, both dropped.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string[] CreateAndDrop()
        {
            // Creating the objects in a separate method that is never inlined leaves no reference
            // in the caller, so GC.Collect can reclaim them.
            return new[] {
                _url + "/" + new JavaObject(_url, "java.util.ArrayList").Identity.ObjRef.URI,
                RemotingServices.GetObjRefForProxy(new Calculator(1)).URI };
        }

        [Fact]
        public void DroppedObjectsAreFreedBeforeTheirLeaseEnds()
        {
            var watch = Stopwatch.StartNew();
            string[] urls = CreateAndDrop();
            // Polls with forced collections, but gives up at 4 − 0.5 = 3.5 s.
            while ((IsAlive(urls[0]) || IsAlive(urls[1])) && watch.Elapsed.TotalSeconds < JavaServer.LeaseSeconds - 0.5)
            {
                GC.Collect();
                Thread.Sleep(200);
            }
            Assert.False(IsAlive(urls[0]), "dynamic object still alive");
            Assert.False(IsAlive(urls[1]), "object made with new still alive");
            // Fails when freeing took until lease expiry rather than following the collection.
            Assert.True(watch.Elapsed.TotalSeconds < JavaServer.LeaseSeconds - 0.5, "freed only when its lease ran out");
        }
    }
}

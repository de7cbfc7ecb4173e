using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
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

        private bool IsAlive(string refid)
        {
            object r = JavaActivator.GetObject(_url + "/" + refid).Invoke("toString");
            return !(r is JavaObject && ((JavaObject)r).IsException);
        }

        [Fact]
        public void AHeldObjectIsRenewedPastSeveralLeases()
        {
            var list = new JavaObject(_url, "java.util.ArrayList");
            Thread.Sleep(JavaServer.LeaseSeconds * 2500);
            Assert.Equal(0, list.Invoke("size"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CreateAndDrop()
        {
            return new JavaObject(_url, "java.util.ArrayList").Identity.ObjRef.URI;
        }

        [Fact]
        public void ADroppedObjectIsFreedBeforeItsLeaseEnds()
        {
            var watch = Stopwatch.StartNew();
            string refid = CreateAndDrop();
            while (IsAlive(refid) && watch.Elapsed.TotalSeconds < JavaServer.LeaseSeconds - 0.5)
            {
                GC.Collect();
                Thread.Sleep(200);
            }
            Assert.False(IsAlive(refid));
            Assert.True(watch.Elapsed.TotalSeconds < JavaServer.LeaseSeconds - 0.5, "freed only when its lease ran out");
        }
    }
}

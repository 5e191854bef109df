/*
 * Checks that setting ApplicationDate.Now moves the application clock without stopping it. The
 * test sets the clock to noon on 29 February 2020, sleeps for 20 ms and then reads the clock
 * again.
 */
using System;
using Telbebex.Core.Common;
using Xunit;

namespace Telbebex.Tests.Core
{
    public class ApplicationDateTests
    {
        [Fact]
        public void SetDateIsKeptAndKeepsTicking()
        {
            var set = new DateTime(2020, 2, 29, 12, 0, 0);
            try
            {
                ApplicationDate.Now = set;
                System.Threading.Thread.Sleep(20);
                // The 10 ms floor leaves room for sleep jitter, but a clock frozen at the set
                // value would still fail it. The 5 s ceiling fails a clock that ignored the set
                // date.
                Assert.InRange(ApplicationDate.Now, set.AddMilliseconds(10), set.AddSeconds(5));
            }
            finally
            {
                // The clock is static and outlives this test, so it is put back to system time
                // even when the assert fails.
                ApplicationDate.Now = DateTime.Now;
            }
        }
    }
}

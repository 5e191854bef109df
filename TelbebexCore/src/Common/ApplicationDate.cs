/*
 * Keeps one process-wide time offset, so assigning Now makes later reads return the assigned time
 * plus the real time elapsed since.
 */
namespace Telbebex.Core.Common
{
    using System;

    public static class ApplicationDate
    {
        private static TimeSpan offset = TimeSpan.FromSeconds(0);

        public static DateTime Now
        {
            get
            {
                return DateTime.Now.Subtract(offset);
            }

            set
            {
                offset = DateTime.Now.Subtract(value);
            }
        }
    }
}

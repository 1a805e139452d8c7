/*
 * Reads performance counters on demand. Each property creates its own read-only counter and
 * disposes it after sampling, so nothing is kept between reads.
 */
using System.Diagnostics;
using System.Threading;

namespace Melvenor.ScanApp.Ex
{
    /// <summary>
    /// 系统信息：CPU 占用率与内存（性能计数器）
    /// </summary>
    public class SystemInfo
    {
        //CPU 占用率(%)
        public float CpuLoad
        {
            get
            {
                using (PerformanceCounter pc = new PerformanceCounter("Processor", "% Processor Time", "_Total", true))
                {
                    //比率计数器的第一次取样总是 0：隔一会儿再取一次
                    pc.NextValue();
                    // The 500 ms pause is the sampling window for the second reading; it blocks
                    // the calling thread for that time.
                    Thread.Sleep(500);
                    return pc.NextValue();
                }
            }
        }

        //物理内存(字节)
        public long PhysicalMemory
        {
            // Physical memory comes from the "Mono Memory" category, while available memory comes
            // from "Memory".
            get { return (long)Read("Mono Memory", "Total Physical Memory", ""); }
        }

        //可用内存(字节)
        public long MemoryAvailable
        {
            get { return (long)Read("Memory", "Available Bytes", ""); }
        }

        /// <summary>
        /// Takes a single sample, which gives a usable value only for plain counters, not rate
        /// counters like the one CpuLoad reads twice.
        /// </summary>
        private static float Read(string category, string counter, string instance)
        {
            using (PerformanceCounter pc = new PerformanceCounter(category, counter, instance, true))
            {
                return pc.NextValue();
            }
        }
    }
}

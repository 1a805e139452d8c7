using System.Diagnostics;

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
            get { return Read("Processor", "% Processor Time", "_Total"); }
        }

        //物理内存(字节)
        public long PhysicalMemory
        {
            get { return (long)Read("Mono Memory", "Total Physical Memory", ""); }
        }

        //可用内存(字节)
        public long MemoryAvailable
        {
            get { return (long)Read("Memory", "Available Bytes", ""); }
        }

        private static float Read(string category, string counter, string instance)
        {
            using (PerformanceCounter pc = new PerformanceCounter(category, counter, instance, true))
            {
                return pc.NextValue();
            }
        }
    }
}

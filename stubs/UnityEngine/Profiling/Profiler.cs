// Stand-in for UnityEngine (the Unity engine, not available here): Profiler's memory counters, read from the .NET runtime.
using System;
using System.Diagnostics;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetMonoUsedSizeLong()
        {
            return GC.GetTotalMemory(false);
        }

        public static long GetMonoHeapSizeLong()
        {
            return GC.GetGCMemoryInfo().HeapSizeBytes;
        }

        public static long GetTotalAllocatedMemoryLong()
        {
            // This stub gives the whole process's private memory, unlike Unity, which counts only
            // memory held by its own allocators.
            return Process.GetCurrentProcess().PrivateMemorySize64;
        }

        public static long GetTotalReservedMemoryLong()
        {
            return Process.GetCurrentProcess().VirtualMemorySize64;
        }

        public static long GetTotalUnusedReservedMemoryLong()
        {
            return Math.Max(0, GetTotalReservedMemoryLong() - GetTotalAllocatedMemoryLong());
        }
    }
}

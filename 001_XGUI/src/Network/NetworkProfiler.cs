/*
 * Begin and end calls are paired by key. BeginProfilerInvoke stores a start time under sendId, and
 * the response and end calls look it up by that id to add elapsed milliseconds to the shared
 * InvokeInfo. BeginProfilerCall and EndProfilerCall do the same for pushes keyed by msgId. Nothing
 * here checks Enabled, and the totals in allInvokeInfo and allCallInfo only grow.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Network
{
    /// <summary>
    /// Per-message statistics while Enabled: the RPCs sent (by "identity.operation": count, request and reply bytes,
    /// time until the reply arrived and until it was handled, in ms) and the pushes received (by message id: count, bytes,
    /// handling time), plus the bytes sent and received.
    /// </summary>
    public static class NetworkProfiler
    {
        public class InvokeInfo
        {
            public string p_MsgName;
            public int p_CallNum;
            /// <summary>
            /// Sum over calls of milliseconds from send to reply arrival. p_TotalTime is measured
            /// from the same start, so it includes this network time.
            /// </summary>
            public float p_NetTotalTime;
            public float p_TotalTime;
            public int p_ReqSize;
            public int p_ReceiverSize;
        }

        public class CallInfo
        {
            public string p_MsgName;
            public int p_CallNum;
            public float p_TotalTime;
            public int p_TotalReceiverSize;
        }

        private class Pending
        {
            public InvokeInfo info;
            public long startTicks;
        }

        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        /// <summary>
        /// Keyed by sendId. An entry lives from BeginProfilerInvoke until EndProfilerInvoke, and a
        /// reply that is never handled leaves its entry here.
        /// </summary>
        private static readonly Dictionary<int, Pending> s_PendingInvokes = new Dictionary<int, Pending>();
        /// <summary>
        /// Holds one start per msgId. A second push of the same id before EndProfilerCall
        /// overwrites the first start, so only the later push is timed.
        /// </summary>
        private static readonly Dictionary<int, long> s_PendingCalls = new Dictionary<int, long>();

        public static bool Enabled;
        public static long totalSenderBytes;
        public static long totalReceiverBytes;
        public static Dictionary<string, InvokeInfo> allInvokeInfo = new Dictionary<string, InvokeInfo>();
        public static Dictionary<int, CallInfo> allCallInfo = new Dictionary<int, CallInfo>();

        private static float ElapsedMs(long startTicks)
        {
            // The tick difference is converted through Stopwatch.Frequency: at 10,000,000 ticks
            // per second, 25,000 ticks give 2.5 ms.
            return (float)((s_Clock.ElapsedTicks - startTicks) * 1000.0 / Stopwatch.Frequency);
        }

        public static void BeginProfilerInvoke(int sendId, string identity, string operation, int size)
        {
            string name = identity + "." + operation;
            InvokeInfo info;
            if (!allInvokeInfo.TryGetValue(name, out info))
            {
                info = new InvokeInfo();
                info.p_MsgName = name;
                allInvokeInfo.Add(name, info);
            }
            info.p_CallNum++;
            info.p_ReqSize += size;
            // Reusing a sendId whose entry is still pending replaces it, and the earlier call then
            // gets no time.
            s_PendingInvokes[sendId] = new Pending { info = info, startTicks = s_Clock.ElapsedTicks };
        }

        // The reply to sendId arrived.
        public static void BeginProfilerInvokeResponse(int msgId, int size)
        {
            Pending pending;
            // An id with no pending entry, such as one already ended, is ignored.
            if (s_PendingInvokes.TryGetValue(msgId, out pending))
            {
                pending.info.p_NetTotalTime += ElapsedMs(pending.startTicks);
                pending.info.p_ReceiverSize += size;
            }
        }

        // The reply to sendId was handled.
        public static void EndProfilerInvoke(int msgId)
        {
            Pending pending;
            if (s_PendingInvokes.TryGetValue(msgId, out pending))
            {
                pending.info.p_TotalTime += ElapsedMs(pending.startTicks);
                s_PendingInvokes.Remove(msgId);
            }
        }

        public static void BeginProfilerCall(int msgId, int size)
        {
            CallInfo info;
            if (!allCallInfo.TryGetValue(msgId, out info))
            {
                info = new CallInfo();
                info.p_MsgName = msgId.ToString();
                allCallInfo.Add(msgId, info);
            }
            info.p_CallNum++;
            info.p_TotalReceiverSize += size;
            s_PendingCalls[msgId] = s_Clock.ElapsedTicks;
        }

        public static void EndProfilerCall(int msgId)
        {
            long startTicks;
            CallInfo info;
            // Both lookups must succeed. The start entry is removed, so a later EndProfilerCall
            // without a new Begin adds nothing.
            if (s_PendingCalls.TryGetValue(msgId, out startTicks) && allCallInfo.TryGetValue(msgId, out info))
            {
                info.p_TotalTime += ElapsedMs(startTicks);
                s_PendingCalls.Remove(msgId);
            }
        }
    }
}

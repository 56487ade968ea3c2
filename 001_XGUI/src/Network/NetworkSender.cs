/*
 * Send enqueues each frame under a lock on m_Queue and starts SendLoop on the thread pool only
 * when no loop is running. A single loop therefore drains the queue in FIFO order, and frames
 * never interleave on the socket. The first send failure empties the queue, disables the sender
 * and raises __DISCONNECTEINTERNAL. Dispose stops the loop at its next dequeue.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Network
{
    /// <summary>
    /// Sends the frames of one connected NetworkInterface in order, off the main thread.
    /// </summary>
    public class NetworkSender
    {
        private readonly NetworkInterface m_NetworkInterface;
        private readonly Socket m_Socket;
        private readonly Queue<byte[]> m_Queue = new Queue<byte[]>();
        /// <summary>
        /// True while a SendLoop runs; it is read and written only under the m_Queue lock.
        /// </summary>
        private bool m_Sending;
        private volatile bool m_Disposed;

        public NetworkSender(NetworkInterface networkInterface)
        {
            m_NetworkInterface = networkInterface;
            m_Socket = networkInterface.socket;
        }

        /// <summary>
        /// Queues the stream's unread bytes; they are copied now, since the caller clears the stream right after.
        /// </summary>
        public bool Send(ByteStream stream)
        {
            if (m_Disposed)
            {
                // Also reached after a send failure, which sets m_Disposed.
                return false;
            }
            byte[] data = stream.GetBuffer();
            if (data.Length == 0)
            {
                // Nothing is queued for an empty buffer, yet the call still counts as success.
                return true;
            }
            lock (m_Queue)
            {
                m_Queue.Enqueue(data);
                // The enqueue and this check share the lock with the loop's exit test, so a frame
                // added just as the loop finishes is either dequeued by that loop or starts a new
                // one.
                if (m_Sending)
                {
                    return true;
                }
                m_Sending = true;
            }
            Task.Run(SendLoop);
            return true;
        }

        private async Task SendLoop()
        {
            while (true)
            {
                byte[] data;
                lock (m_Queue)
                {
                    if (m_Disposed || m_Queue.Count == 0)
                    {
                        m_Sending = false;
                        return;
                    }
                    data = m_Queue.Dequeue();
                }

                try
                {
                    int offset = 0;
                    while (offset < data.Length)
                    {
                        // SendAsync may accept only part of the segment: for a 1000-byte frame
                        // with 600 bytes accepted, the next call continues from offset 600 with
                        // the remaining 400.
                        offset += await m_Socket.SendAsync(new ArraySegment<byte>(data, offset, data.Length - offset), SocketFlags.None);
                    }
                    if (NetworkProfiler.Enabled)
                    {
                        Interlocked.Add(ref NetworkProfiler.totalSenderBytes, data.Length);
                    }
                }
                catch (Exception e)
                {
                    lock (m_Queue)
                    {
                        m_Queue.Clear();
                        m_Sending = false;
                    }
                    // No event is raised after Dispose or once the interface is disposed, so only
                    // an unexpected failure reports a disconnect.
                    if (!m_Disposed && !m_NetworkInterface.isDispose)
                    {
                        m_Disposed = true;
                        string errMsg = string.Format("NetworkSender::Send(): send error, disconnect from '{0}:{1}'! error = '{2}'",
                            m_NetworkInterface.remoteAddress, m_NetworkInterface.remotePort, e.Message);
                        XLogger.ERROR(errMsg);
                        m_NetworkInterface.netEvent.Dispatch(NetworkEventType.__DISCONNECTEINTERNAL, new NetworkEventData { error = errMsg });
                    }
                    return;
                }
            }
        }

        public void Dispose()
        {
            m_Disposed = true;
            lock (m_Queue)
            {
                m_Queue.Clear();
            }
        }
    }
}

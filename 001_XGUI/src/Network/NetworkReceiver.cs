using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Network
{
    /// <summary>
    /// Receives the data of one connected NetworkInterface in the background and hands it to its MessageReader on
    /// the main thread, in Update, since the message handlers reach Lua.
    /// </summary>
    public class NetworkReceiver
    {
        private class Chunk
        {
            public byte[] data;
            public DateTime time;
        }

        private readonly NetworkInterface m_NetworkInterface;
        private readonly Socket m_Socket;
        private readonly MessageReader m_MessageReader;
        private readonly ConcurrentQueue<Chunk> m_Chunks = new ConcurrentQueue<Chunk>();
        private volatile bool m_Disposed;
        private volatile string m_Error;
        private bool m_ErrorDispatched;

        // While paused (the application is in the background) received data waits in the queue.
        public bool isPause { get; set; }

        public MessageReader messageReader
        {
            get { return m_MessageReader; }
        }

        public NetworkReceiver(NetworkInterface networkInterface)
        {
            m_NetworkInterface = networkInterface;
            m_Socket = networkInterface.socket;
            m_MessageReader = new MessageReader(networkInterface);
            Task.Run(ReceiveLoop);
        }

        // Asynchronous receives, so that closing the socket ends them at once.
        private async Task ReceiveLoop()
        {
            byte[] buffer = new byte[NetworkDefine.RecvBufferSize];
            string error;
            try
            {
                while (true)
                {
                    int length = await m_Socket.ReceiveAsync(new ArraySegment<byte>(buffer), SocketFlags.None);
                    if (length <= 0)
                    {
                        error = "the connection was closed by the server";
                        break;
                    }
                    Chunk chunk = new Chunk();
                    chunk.data = new byte[length];
                    Buffer.BlockCopy(buffer, 0, chunk.data, 0, length);
                    chunk.time = DateTime.Now;
                    m_Chunks.Enqueue(chunk);
                    if (NetworkProfiler.Enabled)
                    {
                        Interlocked.Add(ref NetworkProfiler.totalReceiverBytes, length);
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            m_Error = error;
        }

        /// <summary>
        /// Main thread: processes the data received so far (held back NetworkDefine.NetworkReceiverDelay ms), then, once
        /// all of it is processed, reports an ended connection.
        /// </summary>
        public void Update()
        {
            if (isPause || m_Disposed)
            {
                return;
            }

            DateTime ready = DateTime.Now.AddMilliseconds(-NetworkDefine.NetworkReceiverDelay);
            Chunk chunk;
            // A handler may reset or close the interface, which disposes this receiver.
            while (!m_Disposed && m_Chunks.TryPeek(out chunk) && chunk.time <= ready)
            {
                m_Chunks.TryDequeue(out chunk);
                m_MessageReader.Process(chunk.data, 0, chunk.data.Length);
            }

            if (m_Error != null && !m_Disposed && !m_ErrorDispatched && m_Chunks.IsEmpty)
            {
                m_ErrorDispatched = true;
                if (!m_NetworkInterface.isDispose)
                {
                    string errMsg = string.Format("NetworkReceiver::Update(): receive error, disconnect from '{0}:{1}'! error = '{2}'",
                        m_NetworkInterface.remoteAddress, m_NetworkInterface.remotePort, m_Error);
                    XLogger.ERROR(errMsg);
                    m_NetworkInterface.netEvent.Dispatch(NetworkEventType.__DISCONNECTEINTERNAL, new NetworkEventData { error = errMsg });
                }
            }
        }

        /// <summary>
        /// Stops delivering data; the interface closes the socket, which ends the receive thread.
        /// </summary>
        public void Dispose()
        {
            m_Disposed = true;
        }
    }
}

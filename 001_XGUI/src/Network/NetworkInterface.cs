/*
 * Wraps one IPv4 TCP connection and turns its thread-pool callbacks into events handled on the
 * main thread. Connect resolves the host, creates the socket on first use and starts an
 * asynchronous connect. OnAsyncConnect dispatches CONNECT into m_Event, and Update drains m_Event;
 * after a success, OnConnectInternal creates the NetworkReceiver there. Send creates a
 * NetworkSender on first use. Reset tears everything down silently, while Close also queues
 * DISCONNECTED and marks the object disposed.
 */
namespace Network
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Text.RegularExpressions;

    public class NetworkInterface
    {
        private Socket              m_Socket;
        private string              m_RemoteAddress = "127.0.0.1";
        private bool                m_IsDispose = false;
        private bool                m_Connected = false;
        private int                 m_RemotePort = 0;
        private string              m_DisconnectError = string.Empty;
        /// <summary>
        /// Handlers registered here run only when Update is called. Reset clears every handler,
        /// including ones added by callers.
        /// </summary>
        private NetworkEvent<NetworkEventData>  m_Event =  new NetworkEvent<NetworkEventData>();
        private NetworkReceiver     m_NetworkReceiver;
        private NetworkSender       m_NetworkSender;
        public bool                 isDispose
        {
            get
            {
                return m_IsDispose;
            }
        }

        public bool                 connected
        {
            get
            {
                return m_Connected;
            }
        }

        public int                  remotePort
        {
            get
            {
                return m_RemotePort;
            }
        }

        public string               remoteAddress
        {
            get
            {
                return m_RemoteAddress;
            }
        }
        
        public NetworkReceiver      networkReceiver
        {
            get
            {
                return m_NetworkReceiver;
            }
        }

        public NetworkEvent<NetworkEventData> netEvent
        {
            get
            {
                return m_Event;
            }
        }

        public Socket               socket
        {
            get
            {
                return m_Socket;
            }
        }
        
        public bool isConnecting = false;
        /// <summary>
        /// The last Unity reachability value, sampled in Update. Valid treats zero (not reachable)
        /// as offline.
        /// </summary>
        public int internetReachability;
        
        public NetworkInterface()
        {
            // Reset clears m_Event here, so handlers must be added after construction.
            Reset();
        }

        /// <summary>
        /// Runs on the main thread through Update. Callers add their CONNECT handler before Connect
        /// adds this one, so theirs runs first, before the receiver exists.
        /// </summary>
        void OnConnectInternal(NetworkEventData obj)
        {
            if (string.IsNullOrEmpty(obj.error))
            {
                m_NetworkReceiver = new NetworkReceiver(this);	
            }
        }

        void OnCloseInternal(NetworkEventData obj)
        {
            if (obj != null)
            {
                m_DisconnectError = obj.error;
            }

            // Close queues DISCONNECTED with the stored error. It runs on a later Update, not in
            // the pass that called this.
            Close();
        }

        ~NetworkInterface()
        {
            // Runs on the garbage collector's finalizer thread.
            XLogger.DEBUG(string.Format("NetworkInterface{0}::~NetworkInterface(), destructed!!!", GetHashCode()));

            Reset();
        }

        public void Connect(string ip, int port)
        {
            // Valid also needs a nonzero internetReachability, which Update sets. Before the first
            // Update, this check never throws.
            if (Valid())
            {
                throw new InvalidOperationException("Have already connected!");
            }
            
            // Text that contains a dotted IPv4 form is used as given. Anything else goes through a
            // blocking DNS lookup.
            if (!new Regex(@"((?:(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))\.){3}(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d))))").IsMatch(ip))
            {
                // Takes the first resolved IPv4 address, since the socket is IPv4-only; falls
                // back to the first entry when none is IPv4.
                var addresses = Dns.GetHostEntry(ip).AddressList;
                var ipv4 = Array.Find(addresses, a => a.AddressFamily == AddressFamily.InterNetwork);
                ip = (ipv4 ?? addresses[0]).ToString();
            }
            
            m_RemoteAddress = ip;
            m_RemotePort = port;

            // A socket kept from an earlier attempt is reused. The internal handlers are added
            // only along with a new socket, so retries don't register them twice.
            if (m_Socket == null)
            {
                m_Event.Add(NetworkEventType.CONNECT, OnConnectInternal);
                m_Event.Add(NetworkEventType.__DISCONNECTEINTERNAL, OnCloseInternal);

				m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                m_Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, NetworkDefine.RecvBufferSize);
                m_Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, NetworkDefine.SendBufferSize);
                m_Socket.NoDelay = true;
            } 

            XLogger.DEBUG(string.Format("NetworkInterface{0}::Connect() connect to " + ip + ":" + port + " ...", GetHashCode()));

            isConnecting = true;

			// OnAsyncConnect runs on a thread-pool thread, and isConnecting stays true until then.
			m_Socket.BeginConnect(m_RemoteAddress, port, OnAsyncConnect, this);	
		}

        private void OnAsyncConnect(IAsyncResult ar)
        {
            isConnecting = false;

            var e = new NetworkEventData();
            var network = (NetworkInterface)ar.AsyncState;
            // A Reset or Close during the attempt sets m_Socket to null. The result is then
            // dropped and no event is sent.
            if (network.m_Socket == null)
            {
                return;
            }
            
            try
			{
				m_Connected = network.m_Socket.Connected;
				// EndConnect throws on failure, so CONNECT is sent on both paths. Listeners tell
				// them apart by whether the error is empty.
				network.m_Socket.EndConnect(ar); 

                m_Connected = true;
                m_Event.Dispatch(NetworkEventType.CONNECT, e);
                XLogger.DEBUG(string.Format("NetWorkInterface{0}::OnAsyncConnect(): connect to '{1}:{2}' succeed!", GetHashCode(), network.m_RemoteAddress, network.m_RemotePort));
            }
			catch (Exception exception)
			{
                e.error = exception.ToString();
                m_Event.Dispatch(NetworkEventType.CONNECT, e);
                XLogger.ERROR(string.Format("NetWorkInterface{0}::OnAsyncConnect(), connect to '{1}:{2}' fault! error = '{3}'", GetHashCode(), network.m_RemoteAddress, network.m_RemotePort, exception));
            }
        }

        /// <summary>
        /// 网络更新
        /// 处理网络事件（由主线程调用）
        /// </summary>
        public void Update()
        {
            // Sampled here on the main thread. Valid reads the cached int with Interlocked so it
            // can be called from other threads.
            internetReachability = (int)UnityEngine.Application.internetReachability;
            m_Event.Update();

            if( m_NetworkReceiver != null )
            {
                m_NetworkReceiver.Update();
            }
        }

        /// <summary>
        /// 发送数据（异步更新）
        /// </summary>
        public bool Send(ByteStream stream)
        {
            if (false == Valid())
            {
                XLogger.ERROR(string.Format("NetworkInterface{0}::Send() invalid socket!", GetHashCode()));
                return false;
            }

            // Created on the first send over a valid connection. Reset and Close dispose it.
            if (m_NetworkSender == null)
            {
                m_NetworkSender = new NetworkSender(this);
            }

            return m_NetworkSender.Send(stream);
        }
        
        /// <summary>
        /// 有效性
        /// </summary>
        public virtual bool Valid()
        {
            // Interlocked.Add with zero is an atomic read of the field.
            return m_Socket != null && m_Socket.Connected && Interlocked.Add(ref internetReachability, 0) != 0;
        }

        /// <summary>
        /// 重置
        /// </summary> 
        public void Reset()
        {
            XLogger.DEBUG(string.Format("NetworkInterface{0}::Reset()", GetHashCode()));

            // Only a socket that passes Valid is closed here. Otherwise the reference is simply
            // dropped.
            if (Valid())
            {
                try
                {
                    // Reading RemoteEndPoint may throw, and the catch keeps that from aborting
                    // Reset.
                    XLogger.DEBUG(string.Format("NetworkInterface{0}::Reset(), close socket from '{1}'", GetHashCode(), m_Socket.RemoteEndPoint.ToString()));
                }
                catch
                {
                    XLogger.DEBUG(string.Format("NetworkInterface{0}::Reset(),socket is Valid",GetHashCode()));
                }
                m_Socket.Close();
            }
            
            isConnecting = false;
            m_Socket = null;
            m_Connected = false;
            m_DisconnectError = string.Empty;
            // Clearing m_Event also drops queued events that have not run yet, so listeners hear
            // nothing about this teardown.
            m_Event.Clear();

            if( m_NetworkSender != null)
            {
                m_NetworkSender.Dispose();
                m_NetworkSender = null;
            }

            if (m_NetworkReceiver != null)
            {
                m_NetworkReceiver.Dispose();
                m_NetworkReceiver = null;
            }
        }
        
        /// <summary>
        /// 关闭
        /// </summary>
        public void Close(bool dispatch = true)
        {
            XLogger.DEBUG(string.Format("NetworkInterface{0}::Close()", GetHashCode()));
            
            if (m_Socket != null)
            {
                m_Socket.Close();

                // DISCONNECTED is queued only when a socket existed and dispatch is true, and it
                // runs on a later Update.
                if (dispatch)
                {
                    var e = new NetworkEventData();
                    e.error = m_DisconnectError;
                    m_Event.Dispatch(NetworkEventType.DISCONNECTED, e);
                    m_DisconnectError = string.Empty;
                }
            }

            isConnecting = false;
            m_Socket = null;
            m_Connected = false;
            // Unlike Reset, Close marks the instance as disposed.
            m_IsDispose = true;
            m_DisconnectError = string.Empty;

            if (m_NetworkSender != null)
            {
                m_NetworkSender.Dispose();
                m_NetworkSender = null;
            }

            if (m_NetworkReceiver != null)
            {
                m_NetworkReceiver.Dispose();
                m_NetworkReceiver = null;
            }
        }
    }
}

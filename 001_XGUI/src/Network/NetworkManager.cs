/*
 * Unity singleton that owns a login connection and a gate connection. It keeps one of them active
 * and turns their events into callbacks tagged LOGIN or GATE. Instance creates a hidden,
 * persistent GameObject that carries this component and a NetworkHeartbeat. Each frame, Update
 * pumps only the active NetworkInterface, whose queued events reach OnConnect, OnError and
 * OnDisconnected on the main thread. NetworkInvoke stores callbacks under a send id before sending
 * through LuaSerialization, and OnMessageInvoke uses them up when answers arrive.
 */
namespace Network
{
    using AssetManagement;
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
	using UnityEngine;

    /// <summary>
    /// 网络管理器
    /// </summary>
    public class NetworkManager : MonoBehaviour
    {
		public delegate void Action();
       
        /// <summary>
        /// Inside this class, Action and Action&lt;T,U&gt; name these nested delegates.
        /// Action&lt;bool&gt; still resolves to System.Action&lt;T&gt;.
        /// </summary>
        public delegate void Action<T, U>(T v1, U v2);

        /// <summary>
        /// 网络接口类型
        /// </summary>
        public enum InterfaceType
        {
			LOGIN,		// 登陆服务器
			GATE,		// 网关服务器
		}

		private Action<InterfaceType, NetworkEventData>         m_OnConnectEvent;	    // 链接事件
		private Action<InterfaceType, NetworkEventData>         m_OnErrorEvent;		// 错误事件
		private Action<InterfaceType, NetworkEventData>         m_OnDisconnectedEvent;	// 中断事件
        private Action                                          m_OnSendInvalid;
        /// <summary>
        /// Starting with empty delegates lets OnMessageInvoke and OnMessage call them without a
        /// null check. Assigning null through the setters removes that guarantee.
        /// </summary>
        private Action<int, int>                                m_OnMessageInvoke = delegate (int state, int id) { };
        private Action                                          m_OnMessage = delegate () { };
        /// <summary>
        /// Callbacks keyed by send id, waiting for the matching answer in OnMessageInvoke.
        /// </summary>
        private Dictionary<int, Action>                         m_NormalActions = new Dictionary<int, Action>(10);
        private Dictionary<int, Action>                         m_ErrorActions = new Dictionary<int, Action>(10);

        /// <summary>
        /// 链接事件
        /// </summary>
        public Action<InterfaceType, NetworkEventData> onConnectEvent
		{
			set
			{
				m_OnConnectEvent = value;
			}
			get
			{
				return m_OnConnectEvent;
			}
		}
		/// <summary>
		/// 错误事件
		/// </summary>
		public Action<InterfaceType, NetworkEventData> onErrorEvent
		{
			set
			{
				m_OnErrorEvent = value;
			}
			get
			{
				return m_OnErrorEvent;
			}
		}
		/// <summary>
		/// 中断处理
		/// </summary>
		public Action<InterfaceType, NetworkEventData> onDisconnectedEvent
		{
			set
			{
				m_OnDisconnectedEvent = value;
			}
			get
			{
				return m_OnDisconnectedEvent;
			}
		}
		/// <summary>
		/// 实体调用网络无效
		/// </summary>
		public Action onSendInvalid
		{
			set
			{
				m_OnSendInvalid = value;
			}
			get
			{
				return m_OnSendInvalid;
			}
		}

        public Action<int, int> onMessageInvoke
        {
            set
            {
                m_OnMessageInvoke = value;
            }

            get
            {
                return m_OnMessageInvoke;
            }
        }

        public Action onMessage
        {
            set
            {
                m_OnMessage = value;
            }

            get
            {
                return m_OnMessage;
            }
        }
        /// <summary>
        /// 是否切入后台
        /// </summary>
        private Action<bool>                                    m_OnApplicationPause;
        public System.Action<bool> onApplicationPause
        {
            set
            {
                m_OnApplicationPause = value;
            }
            get
            {
                return m_OnApplicationPause;
            }
        }

        /// <summary>
        /// ConnectGate sets this to null, so after that the LOGIN/GATE test compares the active
        /// interface with null.
        /// </summary>
        private NetworkInterface                                m_LoginNetworkInterface;	// 网络服务
        public NetworkInterface                                 loginNetworkInterface
		{
			get
			{
				return m_LoginNetworkInterface;
			}
		}

		private NetworkInterface                                m_GateNetworkInterface;	// 网络服务
        public NetworkInterface                                 gateNetworkInterface
		{
			get
			{
				return m_GateNetworkInterface;
			}
        }
        
		/// <summary>
		/// Update pumps only this interface, so events queued on any other interface wait.
		/// </summary>
		private NetworkInterface                                m_ActiveNetworkInterface;
        public NetworkInterface                                 activeNetworkInterface
        {
            get
            {
                return m_ActiveNetworkInterface;
            }
        }

        private NetworkHeartbeat                                m_NetworkHeartbeat;

        private static NetworkManager                           m_Instance;
        public static NetworkManager                            Instance
        {
            get
            {
                // Created on first access. Unity objects can only be made on the main thread, so
                // the first access must happen there.
                if (m_Instance == null)
                {
                    var go = new GameObject("Network");
                    go.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(go);
                    m_Instance = go.AddComponent<NetworkManager>();
                    m_Instance.m_NetworkHeartbeat = go.AddComponent<NetworkHeartbeat>();

                    if (NetworkDefine.testlog && Debug.isDebugBuild)
                    {
                        XLogger.ClearRecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath));
                    }
                }
                return m_Instance;
            }
        }

        void Start()
        {
            // isDebug follows the build type only from Start on, so code that runs earlier sees
            // the previous value.
            NetworkDefine.isDebug = Debug.isDebugBuild;
        }

        /// <summary>
        /// 链接服务器
        /// </summary>
        /// <param name="ip">IP address</param>
        /// <param name="port">Port number</param>
        public void ConnectLogin(string ip, int port)
        {
			// 释放上次登陆服务器
			if (m_LoginNetworkInterface != null)
			{
				// Reset clears the old interface's handlers, so its queued events never reach this
				// manager.
				m_LoginNetworkInterface.Reset();
			}        
			m_LoginNetworkInterface = new NetworkInterface();
			// These handlers are added before Connect, so they run ahead of the interface's own
			// CONNECT handler.
			m_LoginNetworkInterface.netEvent.Add(NetworkEventType.CONNECT, OnConnect);
			m_LoginNetworkInterface.netEvent.Add(NetworkEventType.DISCONNECTED, OnDisconnected);
			m_LoginNetworkInterface.netEvent.Add(NetworkEventType.ERROR, OnError);
			m_ActiveNetworkInterface = m_LoginNetworkInterface;
            m_ActiveNetworkInterface.Connect(ip, port);
        }
        public void ConnectGate(string ip, int port)
        {
            // 释放登陆服务器
            if (m_LoginNetworkInterface != null)
            {
                m_LoginNetworkInterface.Reset();
            }
            // Dropping the login interface makes every later event report GATE, since the active
            // interface no longer equals m_LoginNetworkInterface.
            m_LoginNetworkInterface = null;

            // 重置网关服务器
            if( m_GateNetworkInterface != null )
            {
                m_GateNetworkInterface.Reset();
            }
			m_GateNetworkInterface = new NetworkInterface();
			m_GateNetworkInterface.netEvent.Add(NetworkEventType.CONNECT, OnConnect);
			m_GateNetworkInterface.netEvent.Add(NetworkEventType.DISCONNECTED, OnDisconnected);
			m_GateNetworkInterface.netEvent.Add(NetworkEventType.ERROR, OnError);
			m_ActiveNetworkInterface = m_GateNetworkInterface;
            m_ActiveNetworkInterface.Connect(ip, port);
        }
        /// <summary>
        /// 是否链接中
        /// </summary>
        public bool IsConnecting()
        {
            // Reports the connected flag, which is set only after EndConnect succeeds. An attempt
            // still in progress returns false.
            return m_ActiveNetworkInterface != null && m_ActiveNetworkInterface.connected;
        }

        /// <summary>
        /// 链接服务器成功的通知
        /// </summary>
        /// <param name="e"></param>
        void OnConnect(NetworkEventData e)
        {
            // 启动心跳包
            if (string.IsNullOrEmpty(e.error))
            {
                // The heartbeat starts only after a successful connect. A failed attempt still
                // reaches m_OnConnectEvent with the error text.
                if (m_NetworkHeartbeat != null)
                {
                    m_NetworkHeartbeat.Reset();
                }
            }
            
            // Subscriber exceptions are caught so they don't escape into NetworkEvent.Update,
            // where they would end that pass.
            try
            {
                if (m_OnConnectEvent != null)
                {
                    m_OnConnectEvent(m_ActiveNetworkInterface == m_LoginNetworkInterface ? InterfaceType.LOGIN : InterfaceType.GATE, e);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
            }
        }
        /// <summary>
        /// 链接错误通知
        /// </summary>
        /// <param name="e"></param>
        void OnError(NetworkEventData e)
        {
            try
            {
                if (m_OnErrorEvent != null)
                {
                    m_OnErrorEvent(m_ActiveNetworkInterface == m_LoginNetworkInterface ? InterfaceType.LOGIN : InterfaceType.GATE, e);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
            }
        }
        
        /// <summary>
        /// 链接中断通知
        /// </summary>
        /// <param name="e"></param>
        void OnDisconnected(NetworkEventData e)
        {
            try
            {
                if (NetworkDefine.testlog && NetworkDefine.isDebug)
                {
                    // e is formatted through NetworkEventData.ToString, which returns its error
                    // text.
                    string writeStr = string.Format("NetworkManager::OnDisconnected:{0} <gate={1} reson={2}>", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), m_ActiveNetworkInterface == m_LoginNetworkInterface ? InterfaceType.LOGIN : InterfaceType.GATE, e);
                    XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), writeStr, "LOG ");
                }

                if (m_OnDisconnectedEvent != null)
                {
                    // Also reached directly from HeartbeatTimeOut, in which case no socket has
                    // been closed.
                    m_OnDisconnectedEvent(m_ActiveNetworkInterface == m_LoginNetworkInterface ? InterfaceType.LOGIN : InterfaceType.GATE, e);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// 服务器返回数据的回调事件
        /// </summary>
        /// <param name="state">-1：RPCInvoke错误  0：成功，1：未知错误（msgId），2：逻辑错误，3：确认登陆</param>
        /// <param name="sendId">调用的sendId</param>
        public void OnMessageInvoke(int state, int sendId)
        {
            // Any answer counts as a sign of life for the heartbeat.
            if (m_NetworkHeartbeat != null) m_NetworkHeartbeat.ManualOnKeepActive();

            // Example with send id 7 holding both callbacks: state 0 runs and removes the success
            // callback, then drops the error one. State 1 or 3 goes to m_OnMessageInvoke, and both
            // callbacks stay. State 0 with no success callback also goes to m_OnMessageInvoke.
            if (state == 0 && m_NormalActions.ContainsKey(sendId))
            {
                m_NormalActions[sendId]();
                m_NormalActions.Remove(sendId);
            }
            else if (state == 2 && m_ErrorActions.ContainsKey(sendId))
            {
                m_ErrorActions[sendId]();
                m_ErrorActions.Remove(sendId);
            }
            else m_OnMessageInvoke(state, sendId);
            // A success or an error answers the request, so the callback for the other outcome goes too.
            if (state == 0) m_ErrorActions.Remove(sendId);
            else if (state == 2) m_NormalActions.Remove(sendId);
        }
        public void OnMessage()
        {
            if (m_NetworkHeartbeat != null) m_NetworkHeartbeat.ManualOnKeepActive();
            m_OnMessage();
        }
        /// <summary>
        /// 心跳包超时，手动断网
        /// </summary>
        public void HeartbeatTimeOut()
        {
            var e = new NetworkEventData();
            e.error = String.Format("HeartbeatTimeOut");
            // This only reports a disconnect to listeners. The sockets are left as they are.
            OnDisconnected(e);
        }

        /// <summary>
        /// 网络发送数据
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="operation"></param>
        /// <param name="normalAction"></param>
        /// <param name="errorAction"></param>
        public void NetworkInvoke(string identity, string operation, Action normalAction = null, Action errorAction = null)
        {
            // The id is read before LuaSerialization.Send and the callbacks are stored under it.
            // If the id already has a callback of a kind, the newer one is not stored.
            int sendId = LuaSerialization.messageSendId;
            if (normalAction != null && !m_NormalActions.ContainsKey(sendId)) m_NormalActions.Add(sendId, normalAction);
            if (errorAction != null && !m_ErrorActions.ContainsKey(sendId)) m_ErrorActions.Add(sendId, errorAction);
            LuaSerialization.Send(identity, operation);
        }

        /// <summary>   
        /// 网络管理器，每帧更新网络事件
        /// </summary>
        void Update()
        {
            // Runs on the main thread each frame, and this is where all queued network events are
            // delivered.
            if (m_ActiveNetworkInterface != null)
            {
                m_ActiveNetworkInterface.Update();
            }
        }
        /// <summary>
        /// As a coroutine it can wait. Nothing happens when there is no active interface.
        /// </summary>
        IEnumerator OnApplicationPause(bool pause)
        {
            if (m_ActiveNetworkInterface != null)
            {
                if (m_ActiveNetworkInterface.networkReceiver != null)
                {
                    m_ActiveNetworkInterface.networkReceiver.isPause = pause;
                }

                if (!pause)
                {
                    // On resume, the heartbeat restarts from now so time spent paused doesn't
                    // count toward the timeout. The callback then waits one second.
                    if (m_NetworkHeartbeat != null)
                    {
                        m_NetworkHeartbeat.Reset();
                    }
                    yield return new WaitForSeconds(1f);
                }

                try
                {
                    if (m_OnApplicationPause != null)
                    {
                        m_OnApplicationPause(pause);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }
                
            }
		}
        
        public void Reset()
        {
			// Unlike OnDisable and OnDestroy, this calls Reset on each interface, so no
			// DISCONNECTED event is queued. LuaSerialization.Resert is called as well.
			m_ActiveNetworkInterface = null;

            if (m_LoginNetworkInterface != null)
			{
                m_LoginNetworkInterface.Reset();
			}
            m_LoginNetworkInterface = null;

            if (m_GateNetworkInterface != null)
			{
                m_GateNetworkInterface.Reset();
			}
            m_GateNetworkInterface = null;

            LuaSerialization.Resert();
		}
        
		/// <summary>
		/// Closes and drops both interfaces. Their DISCONNECTED events are delivered only if a
		/// later Update pumps the still-set m_ActiveNetworkInterface.
		/// </summary>
		public void OnDisable()
		{
			if (m_LoginNetworkInterface != null)
			{
				m_LoginNetworkInterface.Close();
				m_LoginNetworkInterface = null;
			}

			if (m_GateNetworkInterface != null)
			{
				m_GateNetworkInterface.Close();
				m_GateNetworkInterface = null;
			}
		}

        void OnDestroy()
        {
            if (m_LoginNetworkInterface != null)
            {
                m_LoginNetworkInterface.Close();
                m_LoginNetworkInterface = null;
            }

            if (m_GateNetworkInterface != null)
            {
                m_GateNetworkInterface.Close();
                m_GateNetworkInterface = null;
            }

            // The callbacks are cleared after closing, so the DISCONNECTED events just queued find
            // no subscriber even if they are delivered.
            m_OnConnectEvent      = null;
            m_OnDisconnectedEvent = null;
            m_OnErrorEvent        = null;
            m_OnMessage = null;
            m_OnMessageInvoke = null;
            m_OnApplicationPause = null;
            m_OnSendInvalid = null;
        }
    }
}

/*
 * Watches the active connection. Every five seconds it sends a keepActive request through
 * NetworkManager. Any answer, or any message NetworkManager reports, refreshes the last-response
 * time. Once that time is older than m_Timeout seconds, it reports a timeout to NetworkManager and
 * stops rescheduling itself.
 */
namespace Network
{
	using AssetManagement;
	using System;
    using System.IO;

    public class NetworkHeartbeat : UnityEngine.MonoBehaviour
    {
        public float            m_Timeout = NetworkDefine.HeartbeatTimeout;
        private DateTime        m_TickResponeTime = DateTime.Now;
        
        /// <summary>
        /// 重置心跳包
        /// </summary>
        public void             Reset()
        {
            // Restarting the clock from now means time before this call never counts toward the
            // timeout.
            m_TickResponeTime = DateTime.Now;
            LoopInvoke();
        }
        
        /// <summary>
        /// 发送心跳包
        /// </summary>
        public void             NetSend()
        {
            // Returning here schedules nothing, so the loop stays stopped until Reset is called
            // again.
            if (NetworkManager.Instance.activeNetworkInterface == null || false == NetworkManager.Instance.activeNetworkInterface.Valid())
            {
                return;
            }
            
            TimeSpan ts = DateTime.Now - m_TickResponeTime;
            if (ts.TotalSeconds > m_Timeout)
            {
                if (NetworkDefine.testlog && NetworkDefine.isDebug)
                {
                    // ts.Seconds is only the seconds component, so a 75-second gap logs 15.
                    string writeStr = string.Format("NetworkHeartbeat::NetSend:{0} <timeout={1}  out={2}>", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), m_Timeout, ts.Seconds);
                    XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), writeStr, "LOG ");
                }

                XLogger.ERROR(string.Format("NetworkHeartbeat::NetSend() timeout={0}  out={1}", m_Timeout, ts.Seconds));
                    
                NetworkManager.Instance.HeartbeatTimeOut();
            }
            else
            {
                NetworkManager.Instance.NetworkInvoke("IKeepActive", "keepActive", OnKeepActive);
                LoopInvoke();
            }
        }

        public void OnKeepActive()
        {
            m_TickResponeTime = DateTime.Now;
        }

        public void ManualOnKeepActive()
        {
            m_TickResponeTime = DateTime.Now;
        }

        private void LoopInvoke()
        {
            // Cancelling first keeps repeated Reset calls from stacking several pending NetSend
            // calls. Invoke finds the method by its name string.
            base.CancelInvoke();
            base.Invoke("NetSend", 5);
        }
    }
}

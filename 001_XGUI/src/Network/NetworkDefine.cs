/*
 * Static, writable network settings: socket buffer sizes, heartbeat interval, a test receive delay
 * and the switches for the message log file.
 */
namespace Network
{
    public class NetworkDefine
    {
        //网络连接接收缓冲区大小（2^16）
        public static int RecvBufferSize = 65536;

        //网络连接发送缓冲区大小（2^13）
        public static int SendBufferSize = 8192;

        //网络心跳包发送间隔（按照服务器设置改过来，3次timeout）
        public static int HeartbeatTimeout = 30;
        
        /// <summary>
        /// 网络接收消息延时测试 单位毫秒
        /// </summary>
        public static int NetworkReceiverDelay = 0;

        /// <summary>
        /// 消息日志开关
        /// </summary>
        public static bool testlog = false;

        /// <summary>
        /// 消息日志路径
        /// </summary>
        public static string logsPath = "logs/networkMessage.log";

        /// <summary>
        /// MessageReader writes to the log file only when both this flag and testlog are true.
        /// </summary>
        public static bool isDebug = false;
    }
}

namespace Network
{
    /// <summary>
    /// 通知消息事件
    /// </summary>
    public class NetworkEventData
    {
        /// <summary>
        /// 字符串类型的数据
        /// </summary>
        public string error;
        /// <summary>
        /// Returns the error text, null when no error was set.
        /// </summary>
        public override string ToString()
        {
            return error;
        }
    }
}

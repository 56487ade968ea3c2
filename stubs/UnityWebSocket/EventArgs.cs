// Stand-in for UnityWebSocket (the UnityWebSocket library, not available here): the socket state and the arguments of its events.
using System;
using System.Text;

namespace UnityWebSocket
{
    public enum WebSocketState : ushort
    {
        Connecting = 0,
        Open = 1,
        Closing = 2,
        Closed = 3
    }

    // The close codes of RFC 6455.
    public enum CloseStatusCode : ushort
    {
        Normal = 1000,
        Away = 1001,
        ProtocolError = 1002,
        UnsupportedData = 1003,
        Undefined = 1004,
        NoStatus = 1005,
        Abnormal = 1006,
        InvalidData = 1007,
        PolicyViolation = 1008,
        TooBig = 1009,
        MandatoryExtension = 1010,
        ServerError = 1011,
        TlsHandshakeFailure = 1015
    }

    public class OpenEventArgs : EventArgs
    {
    }

    public class MessageEventArgs : EventArgs
    {
        private string m_Data;

        internal MessageEventArgs(byte[] rawData, bool isText)
        {
            RawData = rawData;
            IsText = isText;
        }

        public byte[] RawData { get; }

        public bool IsText { get; }

        public bool IsBinary
        {
            get { return !IsText; }
        }

        // The message as UTF-8 text (binary messages are decoded too).
        public string Data
        {
            get
            {
                if (m_Data == null)
                {
                    m_Data = Encoding.UTF8.GetString(RawData);
                }
                return m_Data;
            }
        }
    }

    public class CloseEventArgs : EventArgs
    {
        internal CloseEventArgs(CloseStatusCode statusCode, string reason)
        {
            StatusCode = statusCode;
            Reason = reason ?? string.Empty;
        }

        public CloseStatusCode StatusCode { get; }

        public string Reason { get; }
    }

    public class ErrorEventArgs : EventArgs
    {
        internal ErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}

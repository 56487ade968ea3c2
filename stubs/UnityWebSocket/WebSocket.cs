// Stand-in for UnityWebSocket (the UnityWebSocket library, not available here): WebSocket, a real client over System.Net.WebSockets whose events are raised on the main thread.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityWebSocket
{
    // The network work runs on background tasks; OnOpen, OnMessage, OnClose and OnError are queued and raised by a hidden
    // component's Update, as the library does in Unity.
    public class WebSocket
    {
        private const int CloseTimeoutMilliseconds = 5000;

        private readonly object m_Lock = new object();
        private ClientWebSocket m_Socket;
        private CancellationTokenSource m_Cancel;
        private Task m_SendTask = Task.CompletedTask;
        private volatile WebSocketState m_State = WebSocketState.Closed;
        private volatile bool m_CloseRequested;

        public WebSocket(string address)
        {
            Address = address;
        }

        public event EventHandler<OpenEventArgs> OnOpen;

        public event EventHandler<MessageEventArgs> OnMessage;

        public event EventHandler<CloseEventArgs> OnClose;

        public event EventHandler<ErrorEventArgs> OnError;

        public string Address { get; }

        public WebSocketState ReadyState
        {
            get { return m_State; }
        }

        public void ConnectAsync()
        {
            WebSocketDriver.Ensure();
            ClientWebSocket socket;
            CancellationToken token;
            lock (m_Lock)
            {
                if (m_State != WebSocketState.Closed)
                {
                    RaiseError("Socket is busy.");
                    return;
                }
                m_State = WebSocketState.Connecting;
                m_CloseRequested = false;
                m_Socket = socket = new ClientWebSocket();
                m_Cancel = new CancellationTokenSource();
                m_SendTask = Task.CompletedTask;
                token = m_Cancel.Token;
            }
            Task.Run(() => RunAsync(socket, token));
        }

        public void SendAsync(byte[] data)
        {
            Send(new ArraySegment<byte>(data), WebSocketMessageType.Binary);
        }

        public void SendAsync(string text)
        {
            Send(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text);
        }

        // Starts the closing handshake; OnClose follows when the server has answered (or after a time-out).
        public void CloseAsync()
        {
            WebSocketDriver.Ensure();
            lock (m_Lock)
            {
                if (m_State == WebSocketState.Closed || m_State == WebSocketState.Closing)
                {
                    return;
                }
                m_CloseRequested = true;
                if (m_State == WebSocketState.Connecting)
                {
                    m_Cancel.Cancel();
                    return;
                }
                m_State = WebSocketState.Closing;
                ClientWebSocket socket = m_Socket;
                CancellationTokenSource cancel = m_Cancel;
                m_SendTask = m_SendTask.ContinueWith(_ => CloseOutput(socket, cancel)).Unwrap();
            }
        }

        private void Send(ArraySegment<byte> data, WebSocketMessageType type)
        {
            WebSocketDriver.Ensure();
            lock (m_Lock)
            {
                if (m_State != WebSocketState.Open)
                {
                    RaiseError("Send failed: the socket is not open.");
                    return;
                }
                ClientWebSocket socket = m_Socket;
                CancellationToken token = m_Cancel.Token;
                m_SendTask = m_SendTask.ContinueWith(_ => SendNow(socket, data, type, token)).Unwrap();
            }
        }

        private async Task SendNow(ClientWebSocket socket, ArraySegment<byte> data, WebSocketMessageType type, CancellationToken token)
        {
            try
            {
                await socket.SendAsync(data, type, true, token).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!token.IsCancellationRequested)
                {
                    RaiseError(e.Message);
                }
            }
        }

        private static async Task CloseOutput(ClientWebSocket socket, CancellationTokenSource cancel)
        {
            try
            {
                cancel.CancelAfter(CloseTimeoutMilliseconds);
                await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, cancel.Token).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // The receive loop ends on the same failure and reports the close.
            }
        }

        private async Task RunAsync(ClientWebSocket socket, CancellationToken token)
        {
            CloseStatusCode code = CloseStatusCode.Abnormal;
            string reason = string.Empty;
            try
            {
                await socket.ConnectAsync(new Uri(Address), token).ConfigureAwait(false);
                lock (m_Lock)
                {
                    if (m_State == WebSocketState.Connecting)
                    {
                        m_State = WebSocketState.Open;
                    }
                }
                Raise(() => OnOpen?.Invoke(this, new OpenEventArgs()));
                byte[] buffer = new byte[8192];
                MemoryStream message = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token).ConfigureAwait(false);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        code = result.CloseStatus.HasValue ? (CloseStatusCode)(ushort)result.CloseStatus.Value : CloseStatusCode.NoStatus;
                        reason = result.CloseStatusDescription;
                        if (socket.State == System.Net.WebSockets.WebSocketState.CloseReceived)
                        {
                            m_State = WebSocketState.Closing;
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, token).ConfigureAwait(false);
                        }
                        break;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        MessageEventArgs args = new MessageEventArgs(message.ToArray(), result.MessageType == WebSocketMessageType.Text);
                        message.SetLength(0);
                        Raise(() => OnMessage?.Invoke(this, args));
                    }
                }
            }
            catch (Exception e)
            {
                if (!m_CloseRequested)
                {
                    RaiseError(e.Message);
                    reason = e.Message;
                }
            }
            finally
            {
                lock (m_Lock)
                {
                    m_State = WebSocketState.Closed;
                    if (m_Socket == socket)
                    {
                        m_Socket = null;
                    }
                }
                socket.Dispose();
            }
            CloseEventArgs closeArgs = new CloseEventArgs(code, reason);
            Raise(() => OnClose?.Invoke(this, closeArgs));
        }

        private void RaiseError(string message)
        {
            ErrorEventArgs args = new ErrorEventArgs(message);
            Raise(() => OnError?.Invoke(this, args));
        }

        private static void Raise(Action action)
        {
            WebSocketDriver.Post(action);
        }
    }
}

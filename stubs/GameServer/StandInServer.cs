// Stand-in for the game's TCP login and gate servers (not available here): a listener on 127.0.0.1 that speaks the
// client's wire format. It reads the request frames (undoing the packet masking to read identity and operation),
// answers the heartbeat, answers other requests with the reply a test set for them or else echoes their arguments,
// and sends the pushes and raw frames a test asks for. It holds no game data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    // One request as the client sent it.
    public class StandInRequest
    {
        public int sendId;
        public string identity;
        public string operation;
        public int area;
        public byte encrypted;
        // The arguments Lua wrote before Send.
        public byte[] args;
        // The unmasked request: size | body.
        public byte[] plain;
        // The frame as received: 18 | length | masks | masked part.
        public byte[] frame;
    }

    public class StandInServer : IDisposable
    {
        public const string HeartbeatIdentity = "IKeepActive";
        public const string HeartbeatOperation = "keepActive";

        private class Canned
        {
            public byte state;
            public byte[] result;
        }

        private readonly TcpListener m_Listener;
        private readonly Thread m_AcceptThread;
        private readonly List<TcpClient> m_Clients = new List<TcpClient>();
        private readonly List<StandInRequest> m_Requests = new List<StandInRequest>();
        private readonly Dictionary<string, Canned> m_Answers = new Dictionary<string, Canned>();
        private volatile bool m_Stopped;
        private int m_Connections;

        // False: heartbeats get no reply.
        public volatile bool answerHeartbeat = true;

        public StandInServer(int port = 0)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            m_AcceptThread = new Thread(AcceptLoop);
            m_AcceptThread.IsBackground = true;
            m_AcceptThread.Start();
        }

        public int Port { get; private set; }

        // Connections accepted so far.
        public int Connections
        {
            get { return m_Connections; }
        }

        public int ClientCount
        {
            get
            {
                lock (m_Clients)
                {
                    return m_Clients.Count;
                }
            }
        }

        public StandInRequest[] Requests
        {
            get
            {
                lock (m_Requests)
                {
                    return m_Requests.ToArray();
                }
            }
        }

        // Every later identity.operation request gets this reply: state (0 ok, 2 error) and the result bytes.
        public void Answer(string identity, string operation, byte state, byte[] result)
        {
            lock (m_Answers)
            {
                m_Answers[identity + "." + operation] = new Canned { state = state, result = result ?? new byte[0] };
            }
        }

        // Sends a push message (type 4) with the payload to every client.
        public void Push(byte[] payload)
        {
            byte[] sub = new byte[payload.Length + 1];
            sub[0] = 4;
            Buffer.BlockCopy(payload, 0, sub, 1, payload.Length);
            SendToAll(Frame(SubMessage(sub)));
        }

        // Sends the bytes as they are to every client.
        public void SendRaw(byte[] bytes)
        {
            SendToAll(bytes);
        }

        // Closes every client connection.
        public void DropClients()
        {
            lock (m_Clients)
            {
                foreach (TcpClient client in m_Clients)
                {
                    // Shutdown first: it ends the blocked read at once, which Close alone does not.
                    try
                    {
                        client.Client.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception)
                    {
                    }
                    client.Close();
                }
                m_Clients.Clear();
            }
        }

        public void Dispose()
        {
            m_Stopped = true;
            m_Listener.Stop();
            DropClients();
        }

        // ---- the wire format ----

        // size: one byte 0..254, else 0xFF and an int32.
        public static byte[] Size(int size)
        {
            if (size > 254)
            {
                byte[] bytes = new byte[5];
                bytes[0] = 0xFF;
                BitConverter.TryWriteBytes(new Span<byte>(bytes, 1, 4), size);
                return bytes;
            }
            return new[] { (byte)size };
        }

        // A sub-message: size | payload.
        public static byte[] SubMessage(byte[] payload)
        {
            return Concat(Size(payload.Length), payload);
        }

        // A frame: one byte, the body length as int32, the body (one or more sub-messages).
        public static byte[] Frame(byte[] body)
        {
            return Concat(new byte[] { 0 }, BitConverter.GetBytes(body.Length), body);
        }

        // A reply sub-message payload: 1 | msgId | state | area int32 0 | encrypted byte 0 | result.
        public static byte[] Reply(int msgId, byte state, byte[] result)
        {
            return Concat(new byte[] { 1 }, BitConverter.GetBytes(msgId), new[] { state }, new byte[5], result ?? new byte[0]);
        }

        public static byte[] Concat(params byte[][] parts)
        {
            MemoryStream stream = new MemoryStream();
            foreach (byte[] part in parts)
            {
                stream.Write(part, 0, part.Length);
            }
            return stream.ToArray();
        }

        private void AcceptLoop()
        {
            while (!m_Stopped)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                client.NoDelay = true;
                lock (m_Clients)
                {
                    m_Clients.Add(client);
                }
                Interlocked.Increment(ref m_Connections);
                Thread thread = new Thread(() => ReadLoop(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private void ReadLoop(TcpClient client)
        {
            try
            {
                Stream stream = client.GetStream();
                while (!m_Stopped)
                {
                    byte[] head = ReadExactly(stream, 5);
                    if (head == null)
                    {
                        break;
                    }
                    int length = BitConverter.ToInt32(head, 1);
                    byte[] block = ReadExactly(stream, length);
                    if (block == null)
                    {
                        break;
                    }
                    StandInRequest request = Parse(Concat(head, block));
                    lock (m_Requests)
                    {
                        m_Requests.Add(request);
                    }
                    Respond(client, request);
                }
            }
            catch (Exception)
            {
            }
            lock (m_Clients)
            {
                m_Clients.Remove(client);
            }
            client.Close();
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] bytes = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(bytes, read, count - read);
                if (n <= 0)
                {
                    return null;
                }
                read += n;
            }
            return bytes;
        }

        // frame = 18 | i32 N | m1 m2 m3 | part, where byte k of part is XORed with m[k % 3]; part = size | body;
        // body = 0 | i32 sendId | 1 | string identity | string operation | i32 area | u8 encrypted | args.
        private static StandInRequest Parse(byte[] frame)
        {
            byte[] masks = { frame[5], frame[6], frame[7] };
            byte[] plain = new byte[frame.Length - 8];
            for (int k = 0; k < plain.Length; k++)
            {
                plain[k] = (byte)(frame[8 + k] ^ masks[k % 3]);
            }
            int pos = 0;
            int size = ReadSize(plain, ref pos);
            int end = pos + size;
            StandInRequest request = new StandInRequest();
            request.frame = frame;
            request.plain = plain;
            pos += 1;
            request.sendId = BitConverter.ToInt32(plain, pos);
            pos += 5;
            request.identity = ReadString(plain, ref pos);
            request.operation = ReadString(plain, ref pos);
            request.area = BitConverter.ToInt32(plain, pos);
            pos += 4;
            request.encrypted = plain[pos++];
            request.args = new byte[end - pos];
            Buffer.BlockCopy(plain, pos, request.args, 0, request.args.Length);
            return request;
        }

        private static int ReadSize(byte[] bytes, ref int pos)
        {
            byte flag = bytes[pos++];
            if (flag != 0xFF)
            {
                return flag;
            }
            pos += 4;
            return BitConverter.ToInt32(bytes, pos - 4);
        }

        private static string ReadString(byte[] bytes, ref int pos)
        {
            int length = ReadSize(bytes, ref pos);
            pos += length;
            return Encoding.UTF8.GetString(bytes, pos - length, length);
        }

        private void Respond(TcpClient client, StandInRequest request)
        {
            byte state = 0;
            byte[] result;
            if (request.identity == HeartbeatIdentity && request.operation == HeartbeatOperation)
            {
                if (!answerHeartbeat)
                {
                    return;
                }
                result = new byte[0];
            }
            else
            {
                Canned answer;
                lock (m_Answers)
                {
                    m_Answers.TryGetValue(request.identity + "." + request.operation, out answer);
                }
                state = answer != null ? answer.state : (byte)0;
                result = answer != null ? answer.result : request.args;
            }
            Send(client, Frame(SubMessage(Reply(request.sendId, state, result))));
        }

        private void SendToAll(byte[] bytes)
        {
            TcpClient[] clients;
            lock (m_Clients)
            {
                clients = m_Clients.ToArray();
            }
            foreach (TcpClient client in clients)
            {
                Send(client, bytes);
            }
        }

        private static void Send(TcpClient client, byte[] bytes)
        {
            try
            {
                lock (client)
                {
                    client.GetStream().Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

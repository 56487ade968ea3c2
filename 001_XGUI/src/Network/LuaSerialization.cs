/*
 * Builds outgoing requests from values pushed one at a time into static staging streams, and gives
 * read access to the receive stream that MessageReader registers. A request is built by calling
 * the Write methods for its arguments and then Send(identity, operation). Send puts a header
 * before the arguments, XOR-masks the result with three random bytes and frames it with type byte
 * 18 and an Int32 length. After every send attempt, whether or not it reached an interface, all
 * four staging streams are cleared and the message id goes up by one. All of this state is static
 * and shared, so one request must be finished before the next is started.
 */
using System;
using UnityEngine;
using AssetManagement;


namespace Network
{
    public class LuaSerialization
    {
        /// <summary>
        /// Id stamped into the next request header and reported to the profiler; it starts at 1001
        /// and rises by one per send attempt.
        /// </summary>
        static int s_MessageSendId = 1001;
        /// <summary>
        /// Argument bytes of the request being built; Send copies them in after the header.
        /// </summary>
        static ByteStream s_LuaByteStream = new ByteStream(512);
        /// <summary>
        /// Header followed by the arguments, before masking.
        /// </summary>
        static ByteStream s_MakeBodyHeadStream = new ByteStream(512);
        /// <summary>
        /// Mask bytes followed by the masked size and body, as produced by Encrypt.
        /// </summary>
        static ByteStream s_EncryptStream = new ByteStream(1024);
        /// <summary>
        /// Final frame handed to the network interface: type byte, Int32 length, masked bytes.
        /// </summary>
        static ByteStream s_FinishStream = new ByteStream(1024);
        /// <summary>
        /// Set by the MessageReader constructor. The Read methods below consume from its current
        /// readpos, wherever that reader's parsing has got to.
        /// </summary>
        public static ByteStream s_ReveiverByteStream;

        public static int messageSendId
        {
            get
            {
                return s_MessageSendId;
            }
        }

        //序列化基础数据类型
        public static void WriteString(string v)
        {
            s_LuaByteStream.WriteString(v);
        }

        public static void WriteByte(byte v)
        {
            s_LuaByteStream.WriteUint8(v);
        }

        public static void WriteSize(int v)
        {
            s_LuaByteStream.WriteSize(v);
        }

        public static void WriteBool(bool v)
        {
            // Booleans travel as one byte, 1 or 0.
            s_LuaByteStream.WriteUint8(v ? (byte)1 : (byte)0);
        }

        public static void WriteShort(Int16 v)
        {
            s_LuaByteStream.WriteInt16(v);
        }

        public static void WriteUShort(UInt16 v)
        {
            s_LuaByteStream.WriteUint16(v);
        }

        public static void WriteInt(Int32 v)
        {
            s_LuaByteStream.WriteInt32(v);
        }

        public static void WriteLong(Int64 v)
        {
            s_LuaByteStream.WriteInt64(v);
        }

        public static void WriteDouble(Double v)
        {
            s_LuaByteStream.WriteDouble(v);
        }

        public static void WriteFloat(float v)
        {
            s_LuaByteStream.WriteFloat(v);
        }

        //反序列化基础类型
        static ByteStream GetReceiverByteStream()
        {
            return s_ReveiverByteStream;
        }

        public static string ReadString()
        {
            return GetReceiverByteStream().ReadString();
        }

        public static byte ReadByte()
        {
            return GetReceiverByteStream().ReadUint8();
        }

        public static int ReadSize()
        {
            return GetReceiverByteStream().ReadSize();
        }

        public static bool ReadBool()
        {
            // Only the byte 1 decodes as true; 0, 2 or any other value gives false.
            return GetReceiverByteStream().ReadUint8() == 1;
        }

        public static Int16 ReadShort()
        {
            return GetReceiverByteStream().ReadInt16();
        }

        public static UInt16 ReadUShort()
        {
            return GetReceiverByteStream().ReadUint16();
        }

        public static Int32 ReadInt()
        {
            return GetReceiverByteStream().ReadInt32();
        }

        public static Int64 ReadLong()
        {
            return GetReceiverByteStream().ReadInt64();
        }

        public static double ReadDouble()
        {
            return GetReceiverByteStream().ReadDouble();
        }

        public static float ReadFloat()
        {
            return GetReceiverByteStream().ReadFloat();
        }

        /// <summary>
        /// Lets callers see how far the receive stream has been consumed.
        /// </summary>
        public static int ReadPos()
        {
            return GetReceiverByteStream().readpos;
        }

        /// <summary>
        /// Time of the last onSendInvalid notification. It starts at class load, so the first
        /// notification needs more than 5 seconds to have passed since then.
        /// </summary>
        static DateTime m_TickTime = DateTime.Now;

        static void Send(ByteStream stream)
        {
            NetworkInterface iface = NetworkManager.Instance.activeNetworkInterface;
            if (iface == null || !iface.Valid())
            {
                DateTime nowedTime = DateTime.Now;
                // With no valid interface the message is dropped, and onSendInvalid fires at most
                // once per 5-second window. Its exceptions are logged so the cleanup below still
                // runs.
                if ((nowedTime - m_TickTime).TotalSeconds > 5)
                {
                    m_TickTime = nowedTime;
                    if (NetworkManager.Instance.onSendInvalid != null)
                    {
                        try
                        {
                            NetworkManager.Instance.onSendInvalid();
                        }
                        catch (Exception e)
                        {
                            XLogger.ERROR(e.ToString());
                        }
                    }
                }
            }
            else
            {
                iface.Send(stream);
            }

            // Runs on both paths, so a dropped request never leaks its arguments or header into
            // the next one.
            s_LuaByteStream.Clear();
            s_MakeBodyHeadStream.Clear();
            s_EncryptStream.Clear();
            s_FinishStream.Clear();

            s_MessageSendId += 1;
        }

        public static void Send(string identity, string operation)
        {
            //针对LUA， 需要首先将参数序列化,即是序列化 s_LuaByteStream

            //打包消息体m_MakeBodyHeadStream
            MakeMessageBodyHead(identity, operation);
            //将消息体Stream写入m_Serialzstream
            s_MakeBodyHeadStream.WriteBytes(s_LuaByteStream.buffer, 0, s_LuaByteStream.Length());

            //加密后的2进制数据再放入m_Serialzstream
            Encrypt(s_EncryptStream, s_MakeBodyHeadStream);

            // 消息类型 
            s_FinishStream.WriteUint8(18);
            // 写入加密过后的byte长度
            s_FinishStream.WriteInt32((int)s_EncryptStream.Length());
            // 写入加密过后的byte数据
            s_FinishStream.WriteBytes(s_EncryptStream, 0, s_EncryptStream.Length());

            // 写入消息ID
            int messageSendId = s_MessageSendId;
            // The id and size are captured before Send clears the streams and increments the id,
            // so the profiler gets this request's values.
            int messageSize = (int)s_FinishStream.Length();

            // 发送数据
            LuaSerialization.Send(s_FinishStream);

            if (NetworkProfiler.Enabled)
            {
                NetworkProfiler.BeginProfilerInvoke(messageSendId, identity, operation, messageSize);
            }
        }

        /// <summary>
        /// Clears the receive stream if one is registered, plus all four staging streams; the send
        /// id keeps its value.
        /// </summary>
        public static void Resert()
        {
            if (s_ReveiverByteStream != null)
                s_ReveiverByteStream.Clear();
            s_LuaByteStream.Clear();
            s_MakeBodyHeadStream.Clear();
            s_EncryptStream.Clear();
            s_FinishStream.Clear();
        }

        // 打包消息体
        public static void MakeMessageBodyHead(string identity, string operation)
        {
            int messageId = s_MessageSendId;

            // 写入消息ID
            s_MakeBodyHeadStream.WriteUint8(0);
            // Header layout: byte 0, Int32 message id, byte 1, identity and operation as
            // length-prefixed UTF-8, Int32 0, byte 0. With a 5-letter identity and a 4-letter
            // operation this is 1 + 4 + 1 + 6 + 5 + 4 + 1 = 22 bytes.
            s_MakeBodyHeadStream.WriteInt32(messageId);
            // 写入函数参数
            s_MakeBodyHeadStream.WriteUint8(1);
            s_MakeBodyHeadStream.WriteString(identity);
            s_MakeBodyHeadStream.WriteString(operation);
            // 写入消息区域
            s_MakeBodyHeadStream.WriteInt32(0);
            // 写入是否加密
            s_MakeBodyHeadStream.WriteUint8(0);
        }

        static System.Random rd = null;
        static int getMaskRandom()
        {
            if (rd == null)
            {
                // Created on first use, seeded with the day of the month, and reused for every
                // later mask.
                rd = new System.Random(DateTime.Now.Day);
            }
            // Returns 0 to 199, so each mask fits in a byte.
            return rd.Next(0, 200);
        }

        // 加密
        static byte[] Encrypt(ByteStream os, ByteStream msgBodyHead)
        {
            byte mask1 = (byte)getMaskRandom();
            byte mask2 = (byte)getMaskRandom();
            byte mask3 = (byte)getMaskRandom();
            // The three masks are written unmasked as the first bytes of the output.
            os.WriteUint8(mask1);
            os.WriteUint8(mask2);
            os.WriteUint8(mask3);
            // Inside the masked part the body is prefixed with its own size via WriteSize.
            os.WriteSize((int)msgBodyHead.Length());
            os.WriteBytes(msgBodyHead, 0, msgBodyHead.Length());
            int len = (int)os.Length() - 3;
            int lenMod = 0;
            int offset = 0;
            // XORs every byte after the masks with mask1, mask2 and mask3 in turn, so offsets 3,
            // 4, 5 and 6 use masks 1, 2, 3 and 1. Running the same pass again restores the
            // original bytes.
            for (int i = 0; i < len; ++i)
            {
                lenMod = i % 3;
                offset = i + 3;
                if (lenMod == 0)
                {
                    os.buffer[offset] ^= mask1;
                }
                else if (lenMod == 1)
                {
                    os.buffer[offset] ^= mask2;
                }
                else
                {
                    os.buffer[offset] ^= mask3;
                }
            }

            // Returns the whole backing array, which can be longer than the data; the masked bytes
            // also stay in os.
            return os.buffer;
        }
    }
}

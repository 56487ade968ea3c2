/*
 * Rebuilds framed messages from socket data and dispatches each one to NetworkManager. A frame has
 * a 5-byte header, whose first byte is skipped and whose next four bytes give the body length as
 * an Int32, followed by that many body bytes. Process is fed chunks of bytes that have already
 * been received and keeps a two-state machine across calls. ProcessNotThread polls the socket
 * directly and tracks its progress in m_MsgLen and m_ExpectSize. Both fill the one ByteStream that
 * the constructor also registers with LuaSerialization, then call OnMessages, which walks the
 * sub-messages packed in the body. Failures become __DISCONNECTEINTERNAL events on the interface's
 * netEvent.
 */
using System;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
using AssetManagement;

namespace Network
{
    /// <summary>
    /// 消息读取器 （反序列化消息），数据流保存器
    /// 发送消息时不支持多线程，接收消息为异步
    /// 对于byteStream 肯定是先读取消息包，再读消息体 即是readpos = 5 表示5个字节用于包长度，之后派发消息 清空流
    /// </summary>
    public class MessageReader
    {
        /// <summary>
        /// States of Process only; ProcessNotThread uses m_MsgLen instead.
        /// </summary>
        enum ReadState
        {
            /// <summary>
            /// 读取消息包的长度
            /// </summary>
            READ_PACKAGE_LEN,
            /// <summary>
            /// 读取消息包的消息体
            /// </summary>
            READ_PACKAGE_BODY
        }

        /// <summary>
        /// One skipped byte plus the Int32 body length.
        /// </summary>
        const int PACKAGE_LEN = 5;//包长度

        NetworkInterface m_NetworkInterface;

        /// <summary>
        /// Starts at READ_PACKAGE_LEN, the enum's default value.
        /// </summary>
        ReadState m_ReadState;

        /// <summary>
        /// Holds a partial header or body between calls. Clear shrinks it back to BUFFER_MAX after
        /// a large message.
        /// </summary>
        ByteStream m_ByteStream = new ByteStream();//数据流保存器
        /// <summary>
        /// Body length of the frame in progress; in ProcessNotThread a nonzero value means a body
        /// is still being received.
        /// </summary>
        int m_MsgLen;
        /// <summary>
        /// In Process, the bytes still missing from the current header or body. In
        /// ProcessNotThread, first the header bytes received and then the body bytes received so
        /// far.
        /// </summary>
        int m_ExpectSize = PACKAGE_LEN;//期待的数据大小
        //socket错误
        public const UInt32 SOCKET_ERROR = 4294967295;  // 等于（UInt32）0xffffffff 

        public ByteStream byteStream
        {
            get
            {
                return m_ByteStream;
            }
        }

        public MessageReader(NetworkInterface netInterface)
        {
            m_NetworkInterface = netInterface;
            // Makes this reader's stream the one that LuaSerialization's Read methods consume,
            // replacing any earlier reader's stream.
            LuaSerialization.s_ReveiverByteStream = m_ByteStream;
        }
        /** 处理接收的数据 */
        public void Process(byte[] datas, int offset, int length)
        {
            if (NetworkDefine.testlog && NetworkDefine.isDebug)
            {
                string msg = string.Format("MessageReader::Process:{0} <offset={1} length={2} readpos={3} writepos={4}>",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), offset, length, m_ByteStream.readpos,
                m_ByteStream.writepos);
                XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), msg);
            }

            // currentOffset marks where unread input starts in datas, and length counts what
            // remains. For example, a 10-byte chunk holding the last 2 header bytes (body length
            // 6) completes the header, takes 6 body bytes and calls OnMessages. It then stores its
            // last 2 bytes as the start of the next header, with 3 still expected.
            int currentOffset = offset;
            while (length > 0 && m_ExpectSize > 0)
            {
                if (m_ReadState == ReadState.READ_PACKAGE_LEN)//先读取消息包长度
                {
                    //第一步读取包长度  先读取消息长度，根据下一个int的长度
                    if (length >= m_ExpectSize)
                    {
                        // Copies only the missing header bytes to writepos, so a header split
                        // across calls is finished where the earlier part stopped.
                        Array.Copy(datas, currentOffset, m_ByteStream.buffer, m_ByteStream.writepos, m_ExpectSize);
                        currentOffset += m_ExpectSize;
                        m_ByteStream.writepos += m_ExpectSize;
                        length -= m_ExpectSize;
                        // Skips the first header byte and reads the Int32 body length from offsets
                        // 1 to 4.
                        m_ByteStream.readpos += 1;
                        m_MsgLen = m_ByteStream.ReadInt32();

                        // Clears the header bytes so the body starts at index 0.
                        m_ByteStream.Clear();
                        if (m_MsgLen == 0)
                        {
                            // An empty frame: read the next header.
                            m_ExpectSize = PACKAGE_LEN;
                            continue;
                        }
                        // A negative length, or one above the 1 MB limit, makes ReserveBodySpace
                        // report a disconnect. The rest of this chunk is then dropped and the
                        // reader waits for a fresh header.
                        if (!ReserveBodySpace(m_MsgLen))
                        {
                            m_MsgLen = 0;
                            m_ReadState = ReadState.READ_PACKAGE_LEN;
                            m_ExpectSize = PACKAGE_LEN;
                            return;
                        }
                        m_ReadState = ReadState.READ_PACKAGE_BODY;
                        m_ExpectSize = m_MsgLen;
                    }
                    else
                    {
                        // Partial header: keep what arrived. If 3 of 5 bytes came, m_ExpectSize
                        // drops to 2 and the next call supplies the other 2 before any body bytes.
                        Array.Copy(datas, currentOffset, m_ByteStream.buffer, m_ByteStream.writepos, length);
                        m_ByteStream.writepos += length;
                        m_ExpectSize -= length;
                        break;
                    }
                }
                else if (m_ReadState == ReadState.READ_PACKAGE_BODY)
                {
                    //第二步读取消息长度
                    if (length >= m_ExpectSize)
                    {
                        // WriteBytes appends at writepos and grows the array if needed, although
                        // ReserveBodySpace has normally made room already.
                        m_ByteStream.WriteBytes(datas, (uint)currentOffset, (uint)m_ExpectSize);
                        currentOffset += m_ExpectSize;
                        length -= m_ExpectSize;

                        // 消息处理
                        OnMessages();

                        // State is reset only after OnMessages returns; the loop then goes on with
                        // any bytes left in the chunk.
                        m_ByteStream.Clear();
                        m_ReadState = ReadState.READ_PACKAGE_LEN;
                        m_ExpectSize = PACKAGE_LEN;

                    }
                    else
                    {
                        m_ByteStream.WriteBytes(datas, (uint)currentOffset, (uint)length);
                        // Body still incomplete; the next Process call continues it at writepos.
                        m_ExpectSize -= length;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false instead of throwing so Process can stop without an exception. The
        /// disconnect event is skipped when the interface is already disposed.
        /// </summary>
        bool ReserveBodySpace(int size)
        {
            try
            {
                if (size < 0)
                    throw new Exception("消息长度错误 " + size);
                // Grows by at least the shortfall, rounded up to 512 bytes. A 5840-byte buffer and
                // a 9000-byte body ask for 3160 more, which becomes 3584 and gives a 9424-byte
                // array.
                if (m_ByteStream.buffer.Length < size)
                    m_ByteStream.adjustSize(size - m_ByteStream.buffer.Length);
                return true;
            }
            catch (Exception e)
            {
                if (!m_NetworkInterface.isDispose)
                {
                    string errMsg = string.Format("MessageReader::Process(): receive error, disconnect from '{0}'! error = '{1}'", m_NetworkInterface.socket, e.Message);
                    XLogger.ERROR(errMsg);
                    m_NetworkInterface.netEvent.Dispatch(NetworkEventType.__DISCONNECTEINTERNAL, new NetworkEventData { error = errMsg });
                }
                return false;
            }
        }

        public void ProcessNotThread()
        {
            // Keeps going while a whole header is waiting on the socket. While a body is in
            // progress, any waiting bytes are enough.
            while (m_NetworkInterface.socket != null && (m_NetworkInterface.socket.Available >= PACKAGE_LEN || (m_MsgLen > 0 && m_NetworkInterface.socket.Available > 0)))
            {
                try
                {
                    // No body in progress, so a new frame starts by reading its header into the
                    // first 5 bytes of the buffer.
                    if (m_MsgLen == 0)
                    {
                        m_ByteStream.Clear();

                        try
                        {
                            // For now m_ExpectSize holds the number of header bytes actually
                            // received.
                            m_ExpectSize = m_NetworkInterface.socket.Receive(m_ByteStream.buffer, 0, PACKAGE_LEN, SocketFlags.None);
                        }
                        catch (SocketException e)
                        {
                            if (!m_NetworkInterface.isDispose)
                            {
                                string errMsg = string.Format("MessageReader::ProcessNotThread(): receive error, disconnect from '{0}'! error = '{1}'", m_NetworkInterface.socket, e);
                                XLogger.ReportException("MessageReader.ProcessNotThread_Head",errMsg,"");
                                XLogger.ERROR(errMsg);
                                m_NetworkInterface.netEvent.Dispatch(NetworkEventType.__DISCONNECTEINTERNAL, new NetworkEventData { error = errMsg });

                                if (NetworkDefine.testlog && NetworkDefine.isDebug)
                                {
                                    XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), errMsg);
                                }
                            }
                            // Leaves the polling loop. m_MsgLen is still 0, so the next call
                            // starts again with a header.
                            break;
                        }

                        // Log
                        if (NetworkDefine.testlog && NetworkDefine.isDebug)
                        {
                            string msg = string.Format("MessageReader::ProcessNotThread() 接取消息头head:{0} <m_ExpectSize={1}>",
                                 DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), m_ExpectSize);
                            XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), msg);
                        }

                        // writepos becomes 5 and readpos 1, so ReadInt32 decodes bytes 1 to 4 and
                        // leaves readpos at 5, where the body will start.
                        m_ByteStream.writepos += m_ExpectSize;
                        m_ByteStream.readpos += 1;

                        m_MsgLen = m_ByteStream.ReadInt32();
                        // A negative length resets the frame state before throwing; the outer
                        // catch logs it and dispatches a disconnect.
                        if (m_MsgLen < 0)
                        {
                            int badLen = m_MsgLen;
                            m_MsgLen = 0;
                            m_ExpectSize = PACKAGE_LEN;
                            throw new Exception("消息长度错误 " + badLen);
                        }
                        if (m_MsgLen > 0)
                        {
                            // Makes room for the header plus the body. adjustSize(m_MsgLen) adds
                            // at least m_MsgLen rounded up to 512, so a 5840-byte buffer and an
                            // 8000-byte body grow to 14032. A body over the 1 MB limit throws to
                            // the outer catch.
                            if (m_ByteStream.buffer.Length < m_MsgLen + PACKAGE_LEN)
                            {
                                m_ByteStream.adjustSize(m_MsgLen);
                            }
                            // Header arrived but no body bytes yet: record 0 received. The loop
                            // condition then ends this call, and the next call resumes in the else
                            // branch below.
                            if (m_NetworkInterface.socket.Available == 0)
                            {
                                m_ExpectSize = 0;
                                continue;
                            }
                            try
                            {
                                // Body bytes land after the header at index 5. Receive may return
                                // fewer than m_MsgLen bytes, and m_ExpectSize now counts the body
                                // bytes received.
                                m_ExpectSize = m_NetworkInterface.socket.Receive(m_ByteStream.buffer, PACKAGE_LEN, m_MsgLen, SocketFlags.None);
                            }
                            catch (SocketException e)
                            {
                                if (!m_NetworkInterface.isDispose)
                                {
                                    string errMsg = string.Format("MessageReader::ProcessNotThread(): receive error, disconnect from '{0}'! error = '{1}'", m_NetworkInterface.socket, e);
                                    XLogger.ReportException("MessageReader.ProcessNotThread_Body", errMsg, "");
                                    XLogger.ERROR(errMsg);
                                    m_NetworkInterface.netEvent.Dispatch(NetworkEventType.__DISCONNECTEINTERNAL, new NetworkEventData {error = errMsg});

                                    if (NetworkDefine.testlog && NetworkDefine.isDebug)
                                    {
                                        XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), errMsg);
                                    }
                                }
                                break;
                            }
                            
                            // Log
                            if (NetworkDefine.testlog && NetworkDefine.isDebug)
                            {
                                string msg = string.Format("MessageReader::ProcessNotThread() 接取消息尾tail:{0} <m_ExpectSize={1}> 消息长度:{2}",
                                     DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), m_ExpectSize, m_MsgLen);
                                XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), msg);
                            }

                            // A zero-byte receive is reported as a disconnect, and nothing is
                            // dispatched to OnMessages.
                            if (m_ExpectSize == 0 || m_ExpectSize == SOCKET_ERROR)
                            {
                                if (!m_NetworkInterface.isDispose)
                                {
                                    string errMsg = string.Format("NetworkReceiver::ProcessNotThread(): receive error, disconnect from '{0}'! error = 'Socket接受数据异常'", m_NetworkInterface.socket);
                                    XLogger.ERROR(errMsg);
                                    m_NetworkInterface.netEvent.Dispatch(NetworkEventType.__DISCONNECTEINTERNAL, new NetworkEventData { error = errMsg });
                                }

                                if (NetworkDefine.testlog && NetworkDefine.isDebug)
                                {
                                    string msg = string.Format("MessageReader::ProcessNotThread() 接受数据异常Exception:{0}>",
                                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "));
                                    XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), msg);
                                }
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // Continues a partial body by writing after the bytes already held and
                            // asking only for the rest. An 8000-byte body with 3000 received reads
                            // up to 5000 bytes into index 3005.
                            m_ExpectSize += m_NetworkInterface.socket.Receive(m_ByteStream.buffer, PACKAGE_LEN + m_ExpectSize, m_MsgLen - m_ExpectSize, SocketFlags.None);
                        }
                        catch (SocketException e)
                        {
                            if (!m_NetworkInterface.isDispose)
                            {
                                string errMsg = string.Format("MessageReader::ProcessNotThread(): receive error, disconnect from '{0}'! error = '{1}'", m_NetworkInterface.socket, e);
                                XLogger.ReportException("MessageReader.ProcessNotThread_Other", errMsg, "");
                                XLogger.ERROR(errMsg);
                                m_NetworkInterface.netEvent.Dispatch(NetworkEventType.__DISCONNECTEINTERNAL, new NetworkEventData{error = errMsg});

                                if (NetworkDefine.testlog && NetworkDefine.isDebug)
                                {
                                    XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), errMsg);
                                }
                            }
                            break;
                        }

                        // Log
                        if (NetworkDefine.testlog && NetworkDefine.isDebug)
                        {
                            string msg = string.Format("MessageReader::ProcessNotThread() 接取剩下消息remain:{0} <m_ExpectSize={1}>",
                                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), m_ExpectSize);
                            XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), msg);
                        }
                    }
                    // Body complete: writepos moves to 5 plus the body length while readpos sits
                    // at 5. m_MsgLen and m_ExpectSize are reset before OnMessages, so if it
                    // throws, the outer catch finds a reader already waiting for the next header.
                    if (m_ExpectSize > 0 && m_ExpectSize >= m_MsgLen)
                    {
                        m_ByteStream.writepos += m_ExpectSize;
                        m_MsgLen = 0;
                        m_ExpectSize = PACKAGE_LEN;
                        OnMessages();
                    }
                }
                catch (Exception ex)
                {
                    // Any other failure, including exceptions thrown by OnMessages or adjustSize,
                    // is logged and turned into a disconnect event, and then the loop condition is
                    // checked again.
                    Debug.LogError(ex.Message);

                    if (NetworkDefine.testlog && NetworkDefine.isDebug)
                    {
                        string msg = string.Format("MessageReader::ProcessNotThread() 接取消息报错error:{0} <ex.Message={1}>",
                            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), ex.Message);
                        XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), msg);
                    }

                    if (!m_NetworkInterface.isDispose)
                    {
                        string error_msg = string.Format("NetworkReceiver::ProcessNotThread(): receive error, disconnect from '{0}'! error = '{1}'", m_NetworkInterface.socket, ex.Message);
                        XLogger.ERROR(error_msg);
                        m_NetworkInterface.netEvent.Dispatch(NetworkEventType.__DISCONNECTEINTERNAL, new NetworkEventData{error = error_msg});
                    }
                }
            }
        }

        /// <summary>
        /// 处理消息
        /// 消息结构 消息大小 + 消息类型(消息类型有下推、回调、RPC三种)
        /// + 消息ID + 消息体数据
        /// 
        /// 下推消息 ... + 消息类型(1) + 消息ID(4) + 
        /// 回调消息 ... + 消息类型(1) + 消息状态(0 or 2) +
        /// 状态为0 请求成功 ...
        /// 状态为2 失败回调 error_code(1-65535)
        /// 
        /// RPC消息 ...  + 消息类型 + 消息表名 + 消息名 + 消息长度(暂时为0) +
        /// 密码标志(0为未加密)
        /// 
        /// 消息体之后就是真正的数据为序列后的数据
        /// </summary>
        void OnMessages()
        {
            // Last message id read, kept for the warning logs; it stays -1 until a message
            // supplies one.
            int msgId = -1;

            //处理消息 （大量的字节流拷贝）
            while (m_ByteStream.readpos < m_ByteStream.writepos)
            {
                // Each sub-message is a ReadSize length prefix followed by msgSize bytes. msgBegin
                // marks the prefix and msgStreamPos the first byte after it, so a message ends at
                // msgStreamPos + msgSize.
                int msgBegin = m_ByteStream.readpos;
                int msgSize = m_ByteStream.ReadSize();
                int msgStreamPos = m_ByteStream.readpos;
                if (msgSize < 0)
                {
                    string sizeError = String.Format("MessageReader::OnMessages() 消息长度错误 msgSize={0} ", msgSize);
                    XLogger.ERROR(sizeError);
                    NetworkEventData sizeEventData = new NetworkEventData();
                    sizeEventData.error = sizeError;
                    m_NetworkInterface.netEvent.Dispatch(NetworkEventType.__DISCONNECTEINTERNAL, sizeEventData);
                    return;
                }
                //先读取消息体的长度
                if (msgSize > m_ByteStream.Length())
                {
                    XLogger.DEBUG(String.Format("MessageReader::OnMessages() msgSize > m_ByteStream.Length()  readpos={0}  writepos={1} msgSize={2} Length={3}",
                        m_ByteStream.readpos, m_ByteStream.writepos, msgSize, m_ByteStream.Length()));
                    // A message longer than the unread bytes is left unparsed: readpos goes back
                    // to its prefix and parsing stops without a disconnect event.
                    m_ByteStream.readpos = msgBegin;
                    return;
                }

                // Type 1 is passed to OnMessageInvoke with an id and a state, and type 4 is passed
                // to OnMessage. Any other type ends parsing with a disconnect.
                byte msgType = m_ByteStream.ReadUint8();
                //根据消息类型进行处理
                if (msgType == 1)//回调消息
                {
                    // After the type byte come an Int32 id and one state byte, and then 5 bytes
                    // that are skipped.
                    msgId = m_ByteStream.ReadInt32();//请求的回调的ID
                    //请求情况有2种
                    byte state = m_ByteStream.ReadUint8();
                    m_ByteStream.readpos += 5;
                    //状态: 0-确认； 2-错误
                    if (state == 0 || state == 2)
                    {
                        if (NetworkProfiler.Enabled)
                        {
                            // With a one-byte size prefix, readpos - msgBegin is 12 here, so a
                            // 40-byte message reports 12 + 40 - 6 = 46.
                            NetworkProfiler.BeginProfilerInvokeResponse(msgId, (m_ByteStream.readpos - msgBegin) + msgSize - 6);
                        }

                        // Whatever the handler reads moves readpos; the check below compares where
                        // it stopped with the message end.
                        NetworkManager.Instance.OnMessageInvoke(state, msgId);

                        int msgEnd = msgStreamPos + msgSize;
                        // If the handler read too little or too much, a warning is logged and
                        // readpos jumps to the message end, so the next message is parsed from the
                        // right place.
                        if (m_ByteStream.readpos != msgEnd)
                        {
                            if (NetworkDefine.testlog && NetworkDefine.isDebug)
                            {
                                string error = string.Format(
                               "MessageReader::OnMessages 回调消息序列化异常:{0} <msgId={1} msgSize={2} handleSize={3}>", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), msgId, msgSize, m_ByteStream.readpos - msgStreamPos);
                                XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), error);
                            }
                            //回调处理完消息
                            XLogger.WARNING(string.Format("MessageReader::OnMessages() 回调消息序列化异常 msgId={0} msgSize={1} handleSize={2}",
                                msgId, msgSize, m_ByteStream.readpos - msgStreamPos));
                            m_ByteStream.readpos = msgEnd;
                        }

                        if (NetworkProfiler.Enabled)
                        {
                            NetworkProfiler.EndProfilerInvoke(msgId);
                        }
                    }
                    else
                    {
                        // Other states are logged and the handler is not called.
                        if (NetworkDefine.testlog && NetworkDefine.isDebug)
                        {
                            string log = string.Format(
                           "MessageReader::OnMessages() 序列化处理消息回调状态不存在:{0} <state={1}>", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), state);
                            XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), log);
                        }
                        XLogger.ERROR(string.Format("MessageReader::OnMessages() 序列化处理消息回调状态不存在 state={0} ", state));
                    }
                }
                else if (msgType == 4)//下推消息 (function call) --对方回调
                {
                    // 在Lua里面会处理，进行性能统计打点
                    if (NetworkProfiler.Enabled)
                    {
                        // Reads ahead for profiling only: it reads the id and the function-name
                        // size, then restores readpos so that OnMessage sees the message from just
                        // after the type byte.
                        int back = m_ByteStream.readpos;
                        // 先读消息ID
                        msgId = m_ByteStream.ReadSize();
                        // 越过 table name
                        // 再读函数名ID
                        m_ByteStream.readpos += 2;
                        m_ByteStream.ReadSize();
                        int info_size = m_ByteStream.readpos - msgBegin + msgSize - 4;

                        NetworkProfiler.BeginProfilerCall(msgId, info_size);
                        m_ByteStream.readpos = back;
                    }

                    // 消息回调
                    try
                    {
                        // Exceptions from the handler are logged, so readpos is still realigned
                        // below and later messages are still parsed.
                        NetworkManager.Instance.OnMessage();
                    }
                    catch (Exception e)
                    {
                        XLogger.ERROR(e.ToString());
                    }

                    // Ending exactly at pos, or one byte short of it, is accepted without a
                    // warning, and anything else is logged. In every case readpos is then forced
                    // to pos.
                    int pos = msgStreamPos + msgSize;
                    //检查序列化是否出问题了
                    if (m_ByteStream.readpos != pos && m_ByteStream.readpos + 1 != pos)
                    {

                        if (NetworkDefine.testlog && NetworkDefine.isDebug)
                        {
                            string error = string.Format(
                           "MessageReader::OnMessages() 下推消息序列化异常:{0} <msgId={1} msgSize={2} handleSize={3}>", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), msgId, msgSize, m_ByteStream.readpos - msgStreamPos);
                            XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), error);
                        }

                        XLogger.WARNING(string.Format("MessageReader::OnMessages() 下推消息序列化异常 msgId={0} msgSize={1} handleSize={2}",
                            msgId, msgSize, m_ByteStream.readpos - msgStreamPos));   
                    }
                    //移动指针
                    m_ByteStream.readpos = pos;

                    // 结束
                    if (NetworkProfiler.Enabled)
                    {
                        NetworkProfiler.EndProfilerCall(msgId);
                    }
                }
                else//其他消息
                {
                    // Parsing stops here and a disconnect is dispatched, leaving any later
                    // messages in the body unread.
                    string errorMessage = String.Format("MessageReader::OnMessages() 序列化处理消息类型不存在 msgType={0} ", msgType);//断流(服务器反序列化异常)
                    if (NetworkDefine.testlog && NetworkDefine.isDebug)
                    {
                        string error = string.Format(
                       "MessageReader::OnMessages() 序列化处理消息类型不存在:{0} <msgId={1}>", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), msgType);
                        XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), error);
                    }
                    XLogger.ERROR(errorMessage);
                    NetworkEventData eventData = new NetworkEventData();
                    eventData.error = errorMessage;
                    m_NetworkInterface.netEvent.Dispatch(NetworkEventType.__DISCONNECTEINTERNAL, eventData);
                    return;
                }
            }

            // The loop ends only when readpos reaches or passes writepos, so a mismatch here means
            // parsing ran past the end of the body. It is reported as a disconnect with no event
            // data.
            if (m_ByteStream.readpos != m_ByteStream.writepos)
            {
                XLogger.ERROR(string.Format("MessageReader::OnMessages() 消息处理异常序列化错误 readpos={0} writepos={1}",
                        m_ByteStream.readpos, m_ByteStream.writepos));

                if (NetworkDefine.testlog && NetworkDefine.isDebug)
                {
                    string error = string.Format(
                   "MessageReader::OnMessages() 消息处理异常序列化错误:{0} <readpos={1} writepos={2}>", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff "), m_ByteStream.readpos, m_ByteStream.writepos);
                    XLogger.RecordLog(Path.Combine(AssetDefine.ExternalSDCardsPath, NetworkDefine.logsPath), error);
                }

                m_NetworkInterface.netEvent.Dispatch(NetworkEventType.__DISCONNECTEINTERNAL, null);
            }
        }
    }
}

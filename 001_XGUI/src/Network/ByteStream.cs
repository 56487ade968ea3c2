/*
 * Growable byte buffer with separate read and write cursors, used to build and parse binary
 * network messages. Write methods append at writepos and first make room, growing the array in
 * 512-byte cells (WriteBytes grows by twice the request instead). Read methods consume from
 * readpos. Only ReadString checks a length against the unread bytes, so the other readers rely on
 * the caller staying below writepos. Integers are written low byte first, and ReadSize and
 * WriteSize share a compact length prefix. Clear rewinds both cursors, and adjustSize lets a
 * receiver reserve room up to a 1 MB ceiling.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Network
{
    /// <summary>
    /// 字节流
    /// </summary>
    public class ByteStream
    {
        /// <summary>
        /// Default capacity for the parameterless constructor, and the size Clear shrinks any
        /// larger array back to.
        /// </summary>
        public const int BUFFER_MAX = 5840;

        /// <summary>
        /// Index of the next byte to read; the unread data is always the range from readpos up to
        /// writepos.
        /// </summary>
        private int m_Readpos;
        /// <summary>
        /// Index one past the last written byte; Space() and Length() are both measured from it.
        /// </summary>
        private int m_Writepos;

        private byte[] m_Buffer;

        /// <summary>
        /// The setters are public so MessageReader can copy bytes straight into buffer and then
        /// move the cursors by hand.
        /// </summary>
        public int readpos
        {
            get
            {
                return m_Readpos;
            }
            set
            {
                m_Readpos = value;
            }
        }

        public int writepos
        {
            get
            {
                return m_Writepos;
            }
            set
            {
                m_Writepos = value;
            }
        }

        /// <summary>
        /// Exposes the live array, not a copy. SafeSpace, WriteBytes, adjustSize and Clear can all
        /// replace it, so callers must fetch it again after any of them.
        /// </summary>
        public byte[] buffer
        {
            get
            {
                return m_Buffer;
            }
        }

        public ByteStream() : this(BUFFER_MAX)
        {

        }

        //当空间不足时增加的长度
        private int growthCell = 512;
        // 单条消息最大字节数 1M
        private int max_message_size = 1048576;
        /// <summary>
        /// The field initializers for growthCell (512) and max_message_size (1048576) run before
        /// this body for both constructors.
        /// </summary>
        public ByteStream(int capacity)
        {
            m_Buffer = new byte[capacity];
        }

        #region 从字节流中读取数据
        public sbyte ReadInt8()
        {
            return (sbyte)m_Buffer[m_Readpos++];
        }

        /// <summary>
        /// Each reader advances readpos by the value's width first and then decodes from the old
        /// position, so a 2-byte read at readpos 7 decodes bytes 7 and 8 and leaves readpos at 9.
        /// </summary>
        public Int16 ReadInt16()
        {
            m_Readpos += 2;
            return BitConverter.ToInt16(m_Buffer, m_Readpos - 2);
        }

        public Int32 ReadInt32()
        {
            m_Readpos += 4;

            return BitConverter.ToInt32(m_Buffer, m_Readpos - 4);
        }

        public Int64 ReadInt64()
        {
            m_Readpos += 8;

            return BitConverter.ToInt64(m_Buffer, m_Readpos - 8);
        }

        public byte ReadUint8()
        {
            return m_Buffer[m_Readpos++];
        }

        public UInt16 ReadUint16()
        {
            m_Readpos += 2;
            return BitConverter.ToUInt16(m_Buffer, m_Readpos - 2);
        }

        public UInt32 ReadUint32()
        {
            m_Readpos += 4;
            return BitConverter.ToUInt32(m_Buffer, m_Readpos - 4);
        }

        public UInt64 ReadUint64()
        {
            m_Readpos += 8;
            return BitConverter.ToUInt64(m_Buffer, m_Readpos - 8);
        }

        public float ReadFloat()
        {
            m_Readpos += 4;
            return BitConverter.ToSingle(m_Buffer, m_Readpos - 4);
        }

        public double ReadDouble()
        {
            m_Readpos += 8;
            return BitConverter.ToDouble(m_Buffer, m_Readpos - 8);
        }

        public string ReadString()
        {
            int len = ReadSize();
            // The length prefix comes from ReadSize. A negative length, or one longer than the
            // unread bytes, throws before any string bytes are consumed. An empty string has a
            // prefix of 0.
            if (len < 0 || len > m_Writepos - m_Readpos)
            {
                throw new ArgumentOutOfRangeException("len", "字符串长度错误 " + len);
            }
            int offset = m_Readpos;
            m_Readpos += len;
            return Encoding.UTF8.GetString(m_Buffer, offset, len);
        }

        public int ReadSize()
        {
            // A first byte below 0xff is the size itself. The byte 0xff means an Int32 follows, so
            // FF 2C 01 00 00 reads as 300.
            byte flag = ReadUint8();
            if (flag == 0xff)
                return ReadInt32();
            return (int)flag;
        }
        #endregion

        #region 写入数据到字节流
        public void WriteInt8(sbyte v)
        {
            SafeSpace(1);
            m_Buffer[m_Writepos++] = (byte)v;
        }

        public void WriteInt16(Int16 v)
        {
            SafeSpace(2);
            // Writes the low byte then the high byte, so 0x1234 becomes 34 12.
            WriteInt8((sbyte)(v & 0xff));
            WriteInt8((sbyte)((v >> 8) & 0xff));
        }

        public void WriteInt32(Int32 v)
        {
            SafeSpace(4);
            // Shifts by 0, 8, 16 and 24 bits to emit the four bytes low first; 300 becomes 2C 01
            // 00 00.
            for (int i = 0; i < 4; i++)
            {
                WriteInt8((sbyte)((v >> i * 8) & 0xff));
            }
        }

        public void WriteInt64(Int64 v)
        {
            SafeSpace(8);
            // 64-bit and floating-point values take their bytes from BitConverter, so their order
            // follows the platform's endianness.
            byte[] bytes = BitConverter.GetBytes(v);
            for (int i = 0; i < bytes.Length; i++)
            {
                m_Buffer[m_Writepos++] = bytes[i];
            }
        }

        public void WriteUint8(byte v)
        {
            SafeSpace(1);
            m_Buffer[m_Writepos++] = v;
        }

        public void WriteUint16(UInt16 v)
        {
            SafeSpace(2);
            WriteUint8((byte)(v & 0xff));
            WriteUint8((byte)((v >> 8) & 0xff));
        }

        public void WriteUint32(UInt32 v)
        {
            SafeSpace(4);
            for (int i = 0; i < 4; i++)
            {
                WriteUint8((byte)((v >> i * 8) & 0xff));
            }
        }

        public void WriteUint64(UInt64 v)
        {
            SafeSpace(8);
            byte[] bytes = BitConverter.GetBytes(v);
            for (int i = 0; i < bytes.Length; i++)
            {
                m_Buffer[m_Writepos++] = bytes[i];
            }
        }
        public void WriteFloat(float v)
        {
            SafeSpace(4);
            byte[] bytes = BitConverter.GetBytes(v);
            for (int i = 0; i < bytes.Length; i++)
            {
                m_Buffer[m_Writepos++] = bytes[i];
            }
        }

        public void WriteDouble(double v)
        {
            SafeSpace(8);
            byte[] bytes = BitConverter.GetBytes(v);
            for (int i = 0; i < bytes.Length; i++)
            {
                m_Buffer[m_Writepos++] = bytes[i];
            }
        }

        public void WriteString(string v)
        {
            // Null and empty both become a zero-length string, which is written as the single
            // prefix byte 0.
            v = string.IsNullOrEmpty(v) ? string.Empty : v;
            byte[] bytes = Encoding.UTF8.GetBytes(v);
            // The prefix is written before SafeSpace reserves the payload, because WriteSize makes
            // its own room.
            WriteSize(bytes.Length);
            SafeSpace(bytes.Length);
            for (int i = 0; i < bytes.Length; i++)
            {
                m_Buffer[m_Writepos++] = bytes[i];
            }
        }

        public void WriteSize(int size)
        {
            // Sizes up to 254 fit in one byte. Sizes from 255 up use the 0xff marker plus an
            // Int32, because a lone 0xff would be read as the marker.
            if (size > 254)
            {
                WriteUint8((byte)0xff);
                WriteInt32(size);
            }
            else
                WriteUint8((byte)size);
        }
        // 写入字节数组
        public void WriteBytes(byte[] bytes, uint offset, uint size)
        {
            // Grows by twice the requested size rather than in growthCell steps. A 5840-byte array
            // with 200 free bytes and a request of 1000 becomes 7840, and only the bytes before
            // writepos are copied over.
            if (Space() < size)
            {
                byte[] newBytes = new byte[m_Buffer.Length + size * 2];
                Array.Copy(m_Buffer, 0, newBytes, 0, m_Writepos);
                m_Buffer = newBytes;
            }
            Array.Copy(bytes, offset, m_Buffer, m_Writepos, size);
            m_Writepos += (int)size;
        }

        //写入字节流中一段字节
        public void WriteBytes(ByteStream stream, uint offset, uint size)
        {
            // Copies from the other stream's raw array starting at offset and ignores that
            // stream's readpos. Callers pass 0 and Length(), which covers everything written while
            // nothing has been read.
            if (Space() < size)
            {
                byte[] newBytes = new byte[m_Buffer.Length + size * 2];
                Array.Copy(m_Buffer, 0, newBytes, 0, m_Writepos);
                m_Buffer = newBytes;
            }
            Array.Copy(stream.buffer, offset, m_Buffer, m_Writepos, size);
            m_Writepos += (int)size;
        }

        private void SafeSpace(int size)
        {
            uint space = Space();
            if (space < size)
            {
                // Adds whole 512-byte cells: with 100 bytes free and a request of 700, ceil(600 /
                // 512) = 2 cells, so the array grows by 1024.
                int increaseCount = (int)Math.Ceiling((size - (double)space) / growthCell);
                int newlen = m_Buffer.Length + growthCell * increaseCount;
                byte[] newBytes = new byte[newlen];
                Array.Copy(m_Buffer, 0, newBytes, 0, m_Writepos);
                m_Buffer = newBytes;
            }
        }
        #endregion

        //return the space size of byte stream
        public uint Space()
        {
            return (uint)(m_Buffer.Length - m_Writepos);
        }

        //return the length of byte stream
        public uint Length()
        {
            // Unread byte count; MessageReader compares message sizes against it, and WriteBytes
            // callers use it as the copy size.
            return (uint)(m_Writepos - m_Readpos);
        }

        //reset the stream
        public void Clear()
        {
            // Only the cursors move and the old bytes stay in place until overwritten. Arrays at
            // or below BUFFER_MAX, such as the 512-byte staging streams, keep their size.
            m_Readpos = m_Writepos = 0;
            if (m_Buffer.Length > BUFFER_MAX)
            {
                m_Buffer = new byte[BUFFER_MAX];
            }
        }

        public byte[] GetBuffer()
        {
            // Returns a fresh copy of the unread bytes only, not the whole array.
            byte[] bytes = new byte[Length()];
            Array.Copy(m_Buffer, this.m_Readpos, bytes, 0, this.Length());
            return bytes;
        }

        //转成字符串
        public override string ToString()
        {
            // Renders each unread byte as a decimal number followed by a space. The text restarts
            // whenever the counter reaches 200, so a long stream shows only its last stretch of
            // bytes.
            string str = "";
            int length = 0;
            byte[] bytes = GetBuffer();
            for (int i = 0; i < bytes.Length; i++)
            {
                length++;
                if (length >= 200)
                {
                    str = "";
                    length = 0;
                }
                str += bytes[i];
                str += ' ';
            }
            return str;
        }
        // 调整字节大小
        public void adjustSize(int size = 1)
        {
            // Negative sizes are ignored, and zero still reallocates at the same length. Growth is
            // rounded up to whole 512-byte cells, so a 5840-byte array asked for 2000 more becomes
            // 7888. Going past 1048576 bytes throws, which ReserveBodySpace turns into a
            // disconnect.
            if (size < 0) return;
            int increaseCount = (int)System.Math.Ceiling((double)size / (double)growthCell);
            int newSize = m_Buffer.Length + growthCell * increaseCount;
            if (newSize > max_message_size)
            {
                throw new Exception("序列化错误，数组过大 " + newSize);
            }
            byte[] target = new byte[newSize];
            m_Buffer.CopyTo(target, 0);
            m_Buffer = target;
        }
    }
}

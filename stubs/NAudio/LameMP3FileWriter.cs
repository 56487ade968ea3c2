// Stand-in for NAudio.Lame (an MP3 encoder over the native LAME library, not available here): plain. The writer takes
// the PCM data and stores it unencoded in the output file; nothing is turned into MP3.
using System.IO;
using NAudio.Wave;

namespace NAudio.Lame
{
    public enum LAMEPreset
    {
        ABR_32 = 32
    }

    public class LameMP3FileWriter : Stream
    {
        private readonly FileStream m_Output;

        /// <summary>
        /// The format and quality are ignored in this stub, unlike NAudio.Lame, which uses them to
        /// set up the LAME encoder.
        /// </summary>
        public LameMP3FileWriter(string outFileName, WaveFormat format, LAMEPreset quality)
        {
            m_Output = File.Create(outFileName);
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { return m_Output.Length; }
        }

        public override long Position
        {
            get { return m_Output.Position; }
            set { throw new System.NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            m_Output.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            m_Output.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new System.NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new System.NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new System.NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Output.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

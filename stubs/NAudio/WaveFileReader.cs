// Stand-in for NAudio.Wave.WZT (a renamed copy of NAudio's WAV reader that the game ships): hands on to the served
// NAudio.Core package's WaveFileReader.
using System.IO;

namespace NAudio.Wave.WZT
{
    public class WaveFileReader : NAudio.Wave.WaveFileReader
    {
        public WaveFileReader(string waveFile) : base(waveFile)
        {
        }

        public WaveFileReader(Stream inputStream) : base(inputStream)
        {
        }
    }
}

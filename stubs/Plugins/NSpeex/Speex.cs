// Stand-in for NSpeex (SpeexEncoder, SpeexDecoder, BandMode): no codec; an encode stores the 16-bit samples as they are, so a decode gives back the samples the encode took.
using System;

namespace NSpeex
{
    public enum BandMode
    {
        Narrow,
    }

    public class SpeexEncoder
    {
        public SpeexEncoder(BandMode mode)
        {
        }

        /// <summary>
        /// Samples per frame: 20 ms at 8 kHz.
        /// </summary>
        public int FrameSize
        {
            get { return 160; }
        }

        /// <summary>
        /// Writes the samples little-endian, two bytes each, as many as fit; returns the bytes written.
        /// </summary>
        public int Encode(short[] inData, int inOffset, int inCount, byte[] outData, int outOffset, int outCount)
        {
            int samples = Math.Min(inCount, outCount / 2);
            for (int i = 0; i < samples; i++)
            {
                short sample = inData[inOffset + i];
                outData[outOffset + 2 * i] = (byte)sample;
                outData[outOffset + 2 * i + 1] = (byte)(sample >> 8);
            }
            return samples * 2;
        }
    }

    public class SpeexDecoder
    {
        public SpeexDecoder(BandMode mode, bool enhanced)
        {
        }

        /// <summary>
        /// Reads what Encode wrote back into samples; a lost frame gives nothing. Returns the samples written.
        /// </summary>
        public int Decode(byte[] inData, int inOffset, int inCount, short[] outData, int outOffset, bool lostFrame)
        {
            if (lostFrame || inData == null)
            {
                return 0;
            }
            int samples = Math.Min(inCount / 2, outData.Length - outOffset);
            for (int i = 0; i < samples; i++)
            {
                outData[outOffset + i] = (short)(inData[inOffset + 2 * i] | (inData[inOffset + 2 * i + 1] << 8));
            }
            return samples;
        }
    }
}

/*
 * Turns raw interleaved PCM buffers into a short loudness envelope and, on request, a mono 16-bit
 * copy of the audio. Each of the four sampling classes handles one sample format: signed 16, 24
 * and 32 bit, and unsigned 8 bit. Each class pins the byte array, reads it through a pointer of
 * the sample width, and sums absolute values over fixed-size buckets. It then appends one
 * normalised mean per bucket to the caller's list. TakePcmAndSamples walks the same buffer a
 * second time to average the channels of each frame into a short. Int24 supplies the 3-byte read
 * for the 24-bit class, and AudioSegment holds a span of time counted in TimeStep units.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Weldania.Video.Subtitles
{
    

    /// <summary>
    /// A span of audio whose position is kept as Start and End counts of TimeStep units and,
    /// through the derived properties, in seconds.
    /// </summary>
    public class AudioSegment
    {
        public long StreamStart { get; set; }
        public long StreamEnd { get; set; }
        public int Start, End; //Positions in TimeSteps
        public double TimeStep; //In seconds
        public byte[] Data;

        /// <summary>
        /// Example: Start 25 with TimeStep 0.1 gives 2.5 seconds; EndSeconds works the same way.
        /// </summary>
        public double StartSeconds => Start * TimeStep;
        public double EndSeconds => End * TimeStep;
    }

    /// <summary>
    /// Size 3 with Pack 1 makes an Int24 exactly three bytes, so Int24 pointer arithmetic steps
    /// over packed 24-bit samples with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 3, Pack =1)]
    public struct Int24
    {
        /// <summary>
        /// 2^23, the magnitude of the most negative 24-bit value; the 24-bit class uses it as full
        /// scale when normalising.
        /// </summary>
        public const int MaxValue = 8388608;
        /// <summary>
        /// Little-endian order: V0 is the lowest byte and V2 holds the sign bit.
        /// </summary>
        public byte V0, V1, V2;

        /// <summary>
        /// Assembles the three bytes into an int, sign-extending from bit 23.
        /// </summary>
        public int GetVal()
        {
            // Bit 7 of the top byte is the sign, and when it is set the upper 8 bits of the int
            // are filled with ones. Example: bytes FF FF FF give -1, and 00 00 80 give -8388608.
            if ((V2&128)!=0)
            {
                //Negative
                return unchecked((int)0xFF000000) | V2 << 16 | V1 << 8 | V0;
            } else
            {
                return V2 << 16 | V1 << 8 | V0;
            }
        }
    }

    /// <summary>
    /// Handles signed 16-bit samples, read through a short pointer.
    /// </summary>
    public class AudioSampleingInt16
    {
        public Stream PCMStream { get; set; }
        public List<float> Samples = new List<float>();

        public void Handle()
        {
        }

        /// <summary>
        /// Appends one loudness value per bucket of SampleTarget interleaved values. Each value is
        /// the mean absolute amplitude divided by short.MaxValue, so silence gives 0 and full scale
        /// about 1. sampleSize is in bits and sampleRate is per channel. Example: 44100 Hz stereo
        /// with samplingRate 10 gives SampleTarget 8820. A one-second buffer of 176400 bytes then
        /// holds 88200 values and yields exactly 10 buckets of a tenth of a second each.
        /// </summary>
        public unsafe void TakeSamples(byte[] buff, List<float> samples, int sampleRate, int sampleSize, int channels, int samplingRate = 10)
        {


            int CArr = 0;
            long SampleTotal = 0;

            // Channels are not separated, so left and right values fall into the same bucket.
            // SampleTarget must be at least 1, which means sampleRate * channels has to reach
            // samplingRate.
            int SampleTarget = (sampleRate * channels) / samplingRate; //The number of samples in each sampling.

            fixed (byte* b = buff)
            {
                int len = buff.Length;
                int SampleCount = 0;
                short* aPtr = (short*)b;
                // Converts the byte count to a value count: with sampleSize 16, 9600 bytes give
                // 4800 values. Trailing bytes that do not fill a whole value are dropped by the
                // integer division.
                len = (len * 8) / sampleSize;

                for (int i = 0; i < len; i++, aPtr++)
                {
                    // Widened to int before Math.Abs so that short.MinValue becomes 32768 instead
                    // of throwing; that one value lets a bucket slightly exceed 1.
                    SampleTotal += Math.Abs((int)*aPtr);
                    
                    CArr++;
                    // A full bucket is emitted and the counters reset. The partial bucket left at
                    // the end of the buffer stays in SampleTotal for the padding below.
                    if (CArr >= SampleTarget)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * short.MaxValue));
                        CArr = 0;
                        SampleTotal = 0;
                        SampleCount++;
                    }
                }

                //Fill the rest?
                if (SampleCount < samplingRate)
                {
                    // Pads the list up to samplingRate entries, so a buffer shorter than one
                    // second still yields samplingRate values. Each padded entry repeats the
                    // leftover partial sum divided by a full bucket size, which is 0 when nothing
                    // is left over. Example: half a second gives 5 full buckets and 5 padded
                    // entries. When SampleCount already reaches samplingRate, nothing is added or
                    // trimmed.
                    for (int i=SampleCount; i<samplingRate; i++)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * short.MaxValue));
                    }
                }

            }
            
        }

        /// <summary>
        /// Runs the same bucket averaging as TakeSamples and then, unless pcm is null, downmixes
        /// the whole buffer to mono shorts appended to pcm. The downmix walks buff.Length bytes
        /// directly and uses neither sampleSize nor the value count.
        /// </summary>
        public unsafe void TakePcmAndSamples(byte[] buff, List<float> samples, List<short> pcm, int sampleRate, int sampleSize, int channels, int samplingRate = 10)
        {
            fixed (byte* b = buff)
            {
                int len = buff.Length;
                int CArr = 0;
                long SampleTotal = 0;
                int SampleTarget = (sampleRate * channels) / samplingRate; //The number of samples in each sampling.
                int SampleCount = 0;
                short* aPtr = (short*)b;
                len = (len * 8) / sampleSize;

                for (int i = 0; i < len; i++, aPtr++)
                {
                    SampleTotal += Math.Abs((int)*aPtr);
                    CArr++;
                    if (CArr >= SampleTarget)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * short.MaxValue));
                        CArr = 0;
                        SampleTotal = 0;
                        SampleCount++;
                    }
                }

                //Fill the rest?
                if (SampleCount < samplingRate)
                {
                    for (int i = SampleCount; i < samplingRate; i++)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * short.MaxValue));
                    }
                }

                // With a null pcm list the method ends here, having filled samples exactly as
                // TakeSamples would.
                if (pcm == null) return;

                // Pointer just past the last byte of the buffer; each downmix loop compares
                // against it.
                short* End = (short*)(b + buff.Length);
                // A channel count of 0 or below matches none of the branches and adds nothing to
                // pcm.
                if (channels == 1)
                {
                    for (short* start = (short*)b; start < End; start++)
                    {
                        pcm.Add(*start);
                    }
                } else if (channels == 2)
                {
                    //Basic Stereo with in the middle pan.
                    End--;
                    int val = 0;
                    // End was moved back one value so that start[1] of the last pair stays inside
                    // the buffer. Each pair is averaged with an arithmetic shift, which rounds
                    // toward negative infinity: 1000 and -3001 sum to -2001 and give -1001.
                    for (short* start = (short*)b; start < End; start+=2)
                    {
                        val = start[0]+start[1];
                        pcm.Add((short)(val>>1));
                    }
                } else if (channels > 2)
                {
                    int val = 0;
                    // Moving End back by channels - 1 values means a frame is only started when
                    // all of its channels lie inside the buffer.
                    End = End - channels+1;
                    // An integer approximation of 1/channels in 1024ths, so (val * mod) >> 10
                    // divides by roughly channels. Example with 6 channels: mod is 170, so six
                    // values of 10000 sum to 60000 and give 60000 * 170 >> 10 = 9960 instead of
                    // 10000.
                    int mod = 1024 / channels;
                    for (short* start = (short*)b; start < End; start+=channels)
                    {
                        val = 0;
                        for (int i=0; i<channels; i++)
                        {
                            val += start[i];
                        }
                        pcm.Add((short)((val*mod)>>10));

                    }
                }
                

            }
        }

    }

    /// <summary>
    /// Handles packed 3-byte signed samples through Int24 pointers; every step follows the 16-bit
    /// class.
    /// </summary>
    public class AudioSampleingInt24
    {
        public Stream PCMStream { get; set; }
        public List<float> Samples = new List<float>();

        public void Handle()
        {
        }

        /// <summary>
        /// The same bucket scheme as the 16-bit TakeSamples. With sampleSize 24, len counts 3-byte
        /// values, matching the Int24 pointer stride.
        /// </summary>
        public unsafe void TakeSamples(byte[] buff, List<float> samples, int sampleRate, int sampleSize, int channels, int samplingRate = 10)
        {


            int CArr = 0;
            long SampleTotal = 0;
            int SampleTarget = (sampleRate * channels) / samplingRate; //The number of samples in each sampling.

            fixed (byte* b = buff)
            {
                int len = buff.Length;
                int SampleCount = 0;
                Int24* aPtr = (Int24*)b;
                len = (len * 8) / sampleSize;

                for (int i = 0; i < len; i++, aPtr++)
                {
                    // GetVal sign-extends, so Math.Abs sees the real magnitude, and dividing by
                    // Int24.MaxValue maps full scale to about 1.
                    SampleTotal += Math.Abs(aPtr->GetVal());

                    CArr++;
                    if (CArr >= SampleTarget)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * Int24.MaxValue));
                        CArr = 0;
                        SampleTotal = 0;
                        SampleCount++;
                    }
                }

                //Fill the rest?
                if (SampleCount < samplingRate)
                {
                    for (int i = SampleCount; i < samplingRate; i++)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * Int24.MaxValue));
                    }
                }

            }

        }

        /// <summary>
        /// Follows the 16-bit TakePcmAndSamples, but reads through Int24 and reduces each value to
        /// its top 16 bits before it reaches pcm.
        /// </summary>
        public unsafe void TakePcmAndSamples(byte[] buff, List<float> samples, List<short> pcm, int sampleRate, int sampleSize, int channels, int samplingRate = 10)
        {
            fixed (byte* b = buff)
            {
                int len = buff.Length;
                int CArr = 0;
                long SampleTotal = 0;
                int SampleTarget = (sampleRate * channels) / samplingRate; //The number of samples in each sampling.
                int SampleCount = 0;
                Int24* aPtr = (Int24*)b;
                len = (len * 8) / sampleSize;

                for (int i = 0; i < len; i++, aPtr++)
                {
                    SampleTotal += Math.Abs(aPtr->GetVal());
                    CArr++;
                    if (CArr >= SampleTarget)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * Int24.MaxValue));
                        CArr = 0;
                        SampleTotal = 0;
                        SampleCount++;
                    }
                }

                //Fill the rest?
                if (SampleCount < samplingRate)
                {
                    for (int i = SampleCount; i < samplingRate; i++)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * Int24.MaxValue));
                    }
                }

                if (pcm == null) return;

                // Pointer just past the buffer; Int24 pointers step 3 bytes at a time.
                Int24* End = (Int24*)(b + buff.Length);
                if (channels == 1)
                {
                    for (Int24* start = (Int24*)b; start < End; start++)
                    {
                        // The top 16 bits of the 24-bit value.
                        pcm.Add((short)(start->GetVal() >> 8));
                    }
                }
                else if (channels == 2)
                {
                    //Basic Stereo with in the middle pan.
                    End--;
                    int val = 0;
                    for (Int24* start = (Int24*)b; start < End; start += 2)
                    {
                        // Each channel is scaled to 16 bits before the sum, as in the mono branch.
                        val = (start->GetVal() >> 8) + (start[1].GetVal() >> 8);
                        pcm.Add((short)(val >> 1));
                    }
                }
                else if (channels > 2)
                {
                    int val = 0;
                    // As in the 16-bit class, End moves back so that every frame started is
                    // complete, and mod approximates division by channels.
                    End = End - channels + 1;
                    int mod = 1024 / channels;
                    for (Int24* start = (Int24*)b; start < End; start += channels)
                    {
                        val = 0;
                        for (int i = 0; i < channels; i++)
                        {
                            val += start[i].GetVal() >> 8;
                        }
                        pcm.Add((short)((val * mod)>>10));

                    }
                }


            }
        }

    }

    /// <summary>
    /// Handles signed 32-bit samples; the downmix keeps the top 16 bits of each value.
    /// </summary>
    public class AudioSampleingInt32
    {
        public Stream PCMStream { get; set; }
        public List<float> Samples = new List<float>();

        public void Handle()
        {
        }

        /// <summary>
        /// The same bucket scheme with int reads; sampleSize 32 makes len the count of 4-byte
        /// values.
        /// </summary>
        public unsafe void TakeSamples(byte[] buff, List<float> samples, int sampleRate, int sampleSize, int channels, int samplingRate = 10)
        {


            int CArr = 0;
            long SampleTotal = 0;
            int SampleTarget = (sampleRate * channels) / samplingRate; //The number of samples in each sampling.

            fixed (byte* b = buff)
            {
                int len = buff.Length;
                int SampleCount = 0;
                int* aPtr = (int*)b;
                len = (len * 8) / sampleSize;

                for (int i = 0; i < len; i++, aPtr++)
                {
                    // Read as long, so int.MinValue counts as full scale instead of throwing.
                    SampleTotal += Math.Abs((long)*aPtr);

                    CArr++;
                    if (CArr >= SampleTarget)
                    {
                        // SampleTotal is a long, so a bucket of many full-scale 32-bit values
                        // still fits before this division by int.MaxValue.
                        samples.Add((float)SampleTotal / ((float)SampleTarget * int.MaxValue));
                        CArr = 0;
                        SampleTotal = 0;
                        SampleCount++;
                    }
                }

                //Fill the rest?
                if (SampleCount < samplingRate)
                {
                    for (int i = SampleCount; i < samplingRate; i++)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * int.MaxValue));
                    }
                }

            }

        }

        /// <summary>
        /// The same flow again with int reads, where pcm receives each value shifted right by 16.
        /// </summary>
        public unsafe void TakePcmAndSamples(byte[] buff, List<float> samples, List<short> pcm, int sampleRate, int sampleSize, int channels, int samplingRate = 10)
        {
            fixed (byte* b = buff)
            {
                int len = buff.Length;
                int CArr = 0;
                long SampleTotal = 0;
                int SampleTarget = (sampleRate * channels) / samplingRate; //The number of samples in each sampling.
                int SampleCount = 0;
                int* aPtr = (int*)b;
                len = (len * 8) / sampleSize;

                for (int i = 0; i < len; i++, aPtr++)
                {
                    SampleTotal += Math.Abs((long)*aPtr);
                    CArr++;
                    if (CArr >= SampleTarget)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * int.MaxValue));
                        CArr = 0;
                        SampleTotal = 0;
                        SampleCount++;
                    }
                }

                //Fill the rest?
                if (SampleCount < samplingRate)
                {
                    for (int i = SampleCount; i < samplingRate; i++)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * int.MaxValue));
                    }
                }

                if (pcm == null) return;

                int* End = (int*)(b + buff.Length);
                if (channels == 1)
                {
                    for (int* start = (int*)b; start < End; start++)
                    {
                        // As with 24 bits, the top 16 bits.
                        pcm.Add((short)(*start >> 16));
                    }
                }
                else if (channels == 2)
                {
                    //Basic Stereo with in the middle pan.
                    End--;
                    int val = 0;
                    for (int* start = (int*)b; start < End; start += 2)
                    {
                        // Each value is shifted down to 16 bits before the sum, so the pair total
                        // stays well inside int range.
                        val = (start[0] >> 16) + (start[1] >> 16);
                        pcm.Add((short)(val >> 1));
                    }
                }
                else if (channels > 2)
                {
                    int val = 0;
                    End = End - channels + 1;
                    int mod = 1024 / channels;
                    for (int* start = (int*)b; start < End; start += channels)
                    {
                        val = 0;
                        for (int i = 0; i < channels; i++)
                        {
                            // The shifted values keep val small enough that val * mod fits in an
                            // int.
                            val += start[i] >> 16;
                        }
                        pcm.Add((short)((val * mod)>>10));

                    }
                }


            }
        }

    }

    /// <summary>
    /// The 8-bit variant. Bytes are unsigned 0..255 with silence at 128, so each is centred on 128.
    /// </summary>
    public class AudioSampleingU8
    {
        public Stream PCMStream { get; set; }
        public List<float> Samples = new List<float>();

        public void Handle()
        {
        }

        /// <summary>
        /// The same bucket scheme for single bytes; with sampleSize 8, len equals the byte count.
        /// </summary>
        public unsafe void TakeSamples(byte[] buff, List<float> samples, int sampleRate, int sampleSize, int channels, int samplingRate = 10)
        {


            int CArr = 0;
            // Each term is at most 128, the distance of byte 0 from the 128 midpoint.
            int SampleTotal = 0;
            int SampleTarget = (sampleRate * channels) / samplingRate; //The number of samples in each sampling.

            fixed (byte* b = buff)
            {
                int len = buff.Length;
                int SampleCount = 0;
                byte* aPtr = b;
                len = (len * 8) / sampleSize;

                for (int i = 0; i < len; i++, aPtr++)
                {
                    // Example: byte 200 adds 72, and byte 0 adds 128, which is the full-scale
                    // value used as the divisor below.
                    SampleTotal += Math.Abs(*aPtr - 128);

                    CArr++;
                    if (CArr >= SampleTarget)
                    {
                        // The divisor SampleTarget * 128 is an int product converted to float, and
                        // silence (all bytes 128) gives 0.
                        samples.Add((float)SampleTotal / (SampleTarget * 128));
                        CArr = 0;
                        SampleTotal = 0;
                        SampleCount++;
                    }
                }

                //Fill the rest?
                if (SampleCount < samplingRate)
                {
                    for (int i = SampleCount; i < samplingRate; i++)
                    {
                        samples.Add((float)SampleTotal / (SampleTarget * 128));
                    }
                }

            }

        }

        /// <summary>
        /// The same flow for unsigned bytes, where pcm values are centred on 128 and shifted left 8
        /// to reach 16-bit scale.
        /// </summary>
        public unsafe void TakePcmAndSamples(byte[] buff, List<float> samples, List<short> pcm, int sampleRate, int sampleSize, int channels, int samplingRate = 10)
        {
            fixed (byte* b = buff)
            {
                int len = buff.Length;
                int CArr = 0;
                int SampleTotal = 0;
                int SampleTarget = (sampleRate * channels) / samplingRate; //The number of samples in each sampling.
                int SampleCount = 0;
                byte* aPtr = b;
                len = (len * 8) / sampleSize;

                for (int i = 0; i < len; i++, aPtr++)
                {
                    SampleTotal += Math.Abs(*aPtr - 128);
                    CArr++;
                    if (CArr >= SampleTarget)
                    {
                        samples.Add((float)SampleTotal / (SampleTarget * 128));
                        CArr = 0;
                        SampleTotal = 0;
                        SampleCount++;
                    }
                }

                //Fill the rest?
                if (SampleCount < samplingRate)
                {
                    for (int i = SampleCount; i < samplingRate; i++)
                    {
                        samples.Add((float)SampleTotal / (SampleTarget * 128));
                    }
                }

                if (pcm == null) return;

                byte* End = b + buff.Length;
                if (channels == 1)
                {
                    for (byte* start = b; start < End; start++)
                    {
                        // Centred on 128 and scaled to 16 bits.
                        pcm.Add((short)((*start - 128) << 8));
                    }
                }
                else if (channels == 2)
                {
                    //Basic Stereo with in the middle pan.
                    End--;
                    int val = 0;
                    for (byte* start = b; start < End; start += 2)
                    {
                        // Both channels are centred and scaled before summing, so the average
                        // lands in 16-bit range. Example: bytes 255 and 0 give 32512 and -32768,
                        // which average to -128.
                        val = ((start[0] - 128) << 8) + ((start[1] - 128) << 8);
                        pcm.Add((short)(val >> 1));
                    }
                }
                else if (channels > 2)
                {
                    int val = 0;
                    End = End - channels + 1;
                    int mod = 1024 / channels;
                    for (byte* start = b; start < End; start += channels)
                    {
                        val = 0;
                        for (int i = 0; i < channels; i++)
                        {
                            // Applies the same centring and 8-bit shift as the mono branch to each
                            // channel of the frame.
                            val += (start[i] - 128) << 8;
                        }
                        pcm.Add((short)((val * mod)>>10));

                    }
                }


            }
        }

    }
}

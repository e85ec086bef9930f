/*
 * Computes the same per-bucket loudness values and mono 16-bit downmix as AudioSampleingInt16, for
 * signed 16-bit interleaved PCM read through a short pointer. TakeSamples fills only the loudness
 * list. TakePcmAndSamples repeats that step and, when given a pcm list, also averages each frame's
 * channels into one short.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Weldania.Video.Subtitles.Hidden
{
    /// <summary>
    /// The methods write only to the lists passed in, not to the Samples field or PCMStream.
    /// </summary>
    public class __AudioSampling
    {
        public Stream PCMStream { get; set; }
        public List<float> Samples = new List<float>();

        public void Handle()
        {
        }

        public unsafe void TakeSamples(byte[] buff, List<float> samples, int sampleRate, int sampleSize, int channels, int samplingRate = 10)
        {


            int CArr = 0;
            long SampleTotal = 0;

            // Example: 48000 Hz mono with samplingRate 10 gives 4800 values per bucket, a tenth of
            // a second each.
            int SampleTarget = (sampleRate * channels) / samplingRate; //The number of samples in each sampling.

            fixed (byte* b = buff)
            {
                int len = buff.Length;
                int SampleCount = 0;
                short* aPtr = (short*)b;
                len = (len * 8) / sampleSize;

                for (int i = 0; i < len; i++, aPtr++)
                {
                    // Cast to int first so that Math.Abs accepts short.MinValue.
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
                    // Pads up to samplingRate entries using the leftover partial sum, which is 0
                    // when the buffer divided into buckets evenly.
                    for (int i=SampleCount; i<samplingRate; i++)
                    {
                        samples.Add((float)SampleTotal / ((float)SampleTarget * short.MaxValue));
                    }
                }

            }
            
        }

        /// <summary>
        /// Declares its counters inside the fixed block, unlike TakeSamples; for the same input the
        /// values added to samples are the same.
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

                // Without a pcm list, only the loudness values are produced.
                if (pcm == null) return;

                short* End = (short*)(b + buff.Length);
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
                    // End was stepped back one value so that the second read of each pair stays
                    // inside the buffer.
                    for (short* start = (short*)b; start < End; start+=2)
                    {
                        val = start[0]+start[1];
                        pcm.Add((short)(val>>1));
                    }
                } else if (channels > 2)
                {
                    int val = 0;
                    End = End - channels+1;
                    // (val * mod) >> 10 approximates val / channels; with 4 channels mod is 256
                    // and the division is exact.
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
}

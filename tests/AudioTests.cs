/*
 * Checks every sampler type in Formats against the same inputs, which Encode builds from 16-bit
 * values so that each format carries the same signal. One test covers the loudness list from both
 * TakeSamples and TakePcmAndSamples, including its padding. The other covers the mono downmix and
 * the sign of a 24-bit value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Weldania.Video.Subtitles;
using Weldania.Video.Subtitles.Hidden;
using Xunit;

public class AudioTests
{
    // Writes 16-bit sample values in the given format: U8 centred on 128, wider ones shifted up.
    static byte[] Encode(int bits, IEnumerable<short> values)
    {
        var stream = new MemoryStream();
        foreach (short v in values)
        {
            // 16384 becomes 64 + 128 = 192; wider formats shift the value into the top bits and
            // keep the low bits/8 bytes, so 16384 at 24 bits is 0x400000, written as 00 00 40 on a
            // little-endian machine.
            if (bits == 8) stream.WriteByte((byte)((v >> 8) + 128));
            else stream.Write(BitConverter.GetBytes(v << (bits - 16)), 0, bits / 8);
        }
        return stream.ToArray();
    }

    public static TheoryData<Type, int> Formats = new TheoryData<Type, int>
    {
        { typeof(AudioSampleingU8), 8 },
        { typeof(AudioSampleingInt16), 16 },
        { typeof(__AudioSampling), 16 },
        { typeof(AudioSampleingInt24), 24 },
        { typeof(AudioSampleingInt32), 32 },
    };

    // 96 kHz with 8 channels at samplingRate 10 is 76800 values a window: a half-scale window, a
    // full-scale window (the most negative value), then half a window, padded to 10 entries.
    [Theory]
    [MemberData(nameof(Formats))]
    public void LoudnessIsOneMeanPerWindowPaddedToSamplingRate(Type type, int bits)
    {
        // dynamic resolves the calls at run time, so one test body runs for each type.
        dynamic sampler = Activator.CreateInstance(type);
        byte[] buff = Encode(bits, Enumerable.Repeat((short)16384, 76800)
            .Concat(Enumerable.Repeat(short.MinValue, 76800)).Concat(Enumerable.Repeat((short)16384, 38400)));

        var samples = new List<float>();
        var withPcm = new List<float>();
        sampler.TakeSamples(buff, samples, 96000, bits, 8, 10);
        // The pcm list is null here, and the loudness is still expected to match TakeSamples.
        sampler.TakePcmAndSamples(buff, withPcm, null, 96000, bits, 8, 10);

        // 16384 of 32768 gives 0.5 and short.MinValue gives 1. The last window holds half as many
        // 0.5 values, giving 0.25, and the seven padding entries also read 0.25.
        var expected = new[] { 0.5, 1, 0.25, 0.25, 0.25, 0.25, 0.25, 0.25, 0.25, 0.25 };
        Assert.Equal(expected, samples.ConvertAll(v => Math.Round(v, 3)));
        Assert.Equal(expected, withPcm.ConvertAll(v => Math.Round(v, 3)));

        var empty = new List<float>();
        sampler.TakeSamples(new byte[0], empty, 96000, bits, 8, 10);
        // Empty input still yields ten entries, all zero.
        Assert.Equal(new float[10], empty);
    }

    [Theory]
    [MemberData(nameof(Formats))]
    public void PcmIsAMono16BitDownmix(Type type, int bits)
    {
        dynamic sampler = Activator.CreateInstance(type);
        Func<int, short[], List<short>> downmix = (channels, values) =>
        {
            var pcm = new List<short>();
            sampler.TakePcmAndSamples(Encode(bits, values), new List<float>(), pcm, 8000, bits, channels, 10);
            return pcm;
        };

        Assert.Equal(new short[] { 16384, -32768 }, downmix(1, new short[] { 16384, -32768 }));
        // Stereo averages each pair: (16384 − 8192) / 2 = 4096 and (32512 + 32512) / 2 = 32512.
        Assert.Equal(new short[] { 4096, 32512 }, downmix(2, new short[] { 16384, -8192, 32512, 32512 }));
        // Three channels take 1024 / 3 = 341 parts in 1024 of the sum.
        Assert.Equal(new short[] { 16368 }, downmix(3, new short[] { 16384, 16384, 16384 }));
        // Three 0xFF bytes must read as −1, so the top byte's sign has to be extended.
        Assert.Equal(-1, new Int24 { V0 = 0xFF, V1 = 0xFF, V2 = 0xFF }.GetVal());
    }
}

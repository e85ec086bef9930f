/*
 * Tests DataHelper's id, split-save and Base64 helpers. Each test gets a fresh temporary
 * directory, which xUnit creates through the constructor and removes in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using MelroRio.Helper.Common.Controls;
using Xunit;

public class DataTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), DataHelper.CreateGuid());
    string PcmPath => Path.Combine(dir, "a.pcm");
    string SpectrumPath => Path.Combine(dir, "a.spectrum");

    public DataTests() => Directory.CreateDirectory(dir);
    public void Dispose() => Directory.Delete(dir, true);

    /// <summary>
    /// Builds the input SavePcmData expects: two 4-byte lengths, spectrum first and then pcm,
    /// followed by the body.
    /// </summary>
    static byte[] Packed(int spectrumLength, int pcmLength, params byte[] body) =>
        BitConverter.GetBytes(spectrumLength).Concat(BitConverter.GetBytes(pcmLength)).Concat(body).ToArray();

    [Fact]
    public void CreateGuidIs32LowercaseHexDigits()
    {
        Assert.Matches("^[0-9a-f]{32}$", DataHelper.CreateGuid());
        Assert.NotEqual(DataHelper.CreateGuid(), DataHelper.CreateGuid());
    }

    [Fact]
    public void SavePcmDataSplitsSpectrumAndPcm()
    {
        // The first 3 body bytes go to the spectrum file and the next 2 to the pcm file.
        Assert.True(DataHelper.SavePcmData(Packed(3, 2, 1, 2, 3, 4, 5), PcmPath, SpectrumPath));
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(SpectrumPath));
        Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(PcmPath));
    }

    [Fact]
    public void SavePcmDataWritesNoFileForAnEmptySection()
    {
        Assert.True(DataHelper.SavePcmData(Packed(0, 2, 4, 5), PcmPath, SpectrumPath));
        Assert.False(File.Exists(SpectrumPath));
        Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(PcmPath));
    }

    /// <summary>
    /// Every row must be refused. 7 bytes cut the 8-byte header. −2 is negative even though the two
    /// lengths sum to the 0 body bytes left. Lengths 1 and 2 need 3 body bytes, but only 2 remain.
    /// </summary>
    [Theory]
    [InlineData(7, 0, 0)]
    [InlineData(8, -2, 2)]
    [InlineData(10, 1, 2)]
    public void SavePcmDataRefusesShortOrInconsistentData(int size, int spectrumLength, int pcmLength)
    {
        byte[] data = Packed(spectrumLength, pcmLength, new byte[2]).Take(size).ToArray();
        Assert.False(DataHelper.SavePcmData(data, PcmPath, SpectrumPath));
        // A refusal writes neither file.
        Assert.Empty(Directory.GetFiles(dir));
    }

    [Fact]
    public void Base64UsesDollarForSlashAndHashForPlus()
    {
        byte[] data = { 0xFB, 0xFF, 0xBF };
        // Standard Base64 of FB FF BF is +/+/, because its 6-bit groups are 62, 63, 62 and 63; the
        // helper writes # for + and $ for /.
        Assert.Equal("#$#$", DataHelper.ConvertToBase64String(data));
        Assert.Equal(data, DataHelper.ConvertFromBase64String("#$#$"));
    }
}

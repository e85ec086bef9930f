/*
 * Checks VideoMatchResult's match test, type label and open-action label. A real temporary file
 * lets the local-file check see a path that is either present or deleted.
 */
using System.IO;
using MelroRio.Helper.Common.Controls;
using Xunit;
using static MelroRio.Helper.Common.Controls.VideoMatchResult;

public class VideoMatchTests
{
    [Theory]
    [InlineData(true, VideoMatchType.ByFileName, true, "同名视频")]
    [InlineData(true, VideoMatchType.ByFileHash, true, "同样内容的视频")]
    [InlineData(true, VideoMatchType.None, false, "")]
    [InlineData(false, VideoMatchType.ByFileName, false, "同名视频")]
    public void IsMatchNeedsAMatchAndAType(bool hasMatch, VideoMatchType type, bool isMatch, string typeString)
    {
        // IsMatch needs both a Match and a type other than None. The type label depends on the
        // type alone, so the last row has no Match yet keeps its label.
        var result = new VideoMatchResult { Match = hasMatch ? new VideoData() : null, MatchType = type };
        Assert.Equal(isMatch, result.IsMatch());
        Assert.Equal(typeString, result.GetMatchTypeString());
    }

    [Theory]
    [InlineData(true, true, "直接打开(&O)")]
    [InlineData(true, false, "直接打开")]
    [InlineData(false, true, "重新关联(&B)")]
    [InlineData(false, false, "重新关联")]
    public void OpenActionDependsOnTheLocalFile(bool present, bool hotKey, string name)
    {
        // GetTempFileName creates the file, so deleting it gives the absent case.
        string path = Path.GetTempFileName();
        if (!present) File.Delete(path);
        var result = new VideoMatchResult { Match = new VideoData { VideoPath = path }, MatchType = VideoMatchType.ByFileName };
        Assert.Equal(present, result.HasLocalVideo());
        // The label follows whether the file exists, and hotKey adds a mnemonic suffix marked with
        // &.
        Assert.Equal(name, result.GetOpenActionName(hotKey));
        // A result with nothing set gives an empty label.
        Assert.Equal("", new VideoMatchResult().GetOpenActionName(hotKey));
        // File.Delete does not throw when the file is already gone, so this cleanup works in both
        // cases.
        File.Delete(path);
    }
}

/*
 * Round-trips SubtitleRenderSetting through ProtoBufHelper and checks which values come back as
 * set and which fall back to the type's defaults.
 */
using System.Drawing;
using MelroRio.Helper.Common.Controls;
using Xunit;

public class SettingTests
{
    [Fact]
    public void ProtoBufRoundTripsSetFields()
    {
        // BorderThickness and VSafeMargin are set to zero so the read-back can tell a written zero
        // from the default; BorderThickness starts at 2.
        var setting = new SubtitleRenderSetting { FontName = "Sans", FontSize = 33, FontColor = Color.Red.ToArgb(), HSafeMargin = 0.2, Width = 640, BorderThickness = 0, VSafeMargin = 0 };
        var back = ProtoBufHelper.DeSerialize<SubtitleRenderSetting>(ProtoBufHelper.Serialize(setting));
        Assert.Equal(("Sans", 33f, Color.Red.ToArgb(), 0.2, 640d), (back.FontName, back.FontSize, back.FontColor, back.HSafeMargin, back.Width));
        // Zero is a value the user set, not an absent field.
        Assert.Equal((0f, 0d), (back.BorderThickness, back.VSafeMargin));
    }

    [Fact]
    public void FieldsAbsentFromTheDataKeepTheirDefaults()
    {
        // Field 1 (FontSize) as a 32-bit float, 33; nothing else.
        var back = ProtoBufHelper.DeSerialize<SubtitleRenderSetting>(new byte[] { 0x0D, 0, 0, 0x04, 0x42 });
        // Tag byte 0x0D is field 1 with wire type 5, and 00 00 04 42 is the little-endian float
        // 0x42040000, which is 33.
        Assert.Equal(33f, back.FontSize);
        // Every field missing from the bytes keeps the value the type starts with.
        Assert.Equal(("微软雅黑", "Center", Color.White.ToArgb(), 2f, 0.9, 0.5), (back.FontName, back.FontAlign, back.FontColor, back.BorderThickness, back.VSubtitleHeight, back.HSubtitleWidth));
    }
}

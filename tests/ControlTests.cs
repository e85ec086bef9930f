/*
 * Draws the tool tip into a bitmap and drives the progress bar through its protected mouse
 * handlers. The tests check frame colours, text centring, drag clamping, which values get reported
 * and the filled part of the bar.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelroRio.Helper.Common.Controls;
using Xunit;

public class ControlTests
{
    [Fact]
    public void ToolTipDrawsAFramedBoxWithCentredWhiteText()
    {
        var tip = new MelroRio.Controls.ToolTip { Width = 60, Height = 24, Text = "0.50" };
        using (var bitmap = new Bitmap(60, 24))
        {
            using (var g = Graphics.FromImage(bitmap)) tip.Draw(g);
            // The corner pixel is the frame and the pixel one step in is the fill; both are
            // compared with fixed ARGB values.
            Assert.Equal(-14779956, bitmap.GetPixel(0, 0).ToArgb());
            Assert.Equal(-9129753, bitmap.GetPixel(1, 1).ToArgb());
            var white = new List<int>();
            for (int x = 0; x < 60; x++)
                for (int y = 0; y < 24; y++)
                    if (bitmap.GetPixel(x, y).GetBrightness() > 0.95f) white.Add(x);
            Assert.NotEmpty(white);
            // The horizontal extent of the near-white text must centre on 30, the middle of the
            // 60-pixel box, give or take three pixels.
            Assert.InRange((white.Min() + white.Max()) / 2, 27, 33);
        }
    }

    /// <summary>
    /// The subclass exists only to reach the protected mouse handlers; every event uses the left
    /// button at y 2.
    /// </summary>
    class DraggedBar : CCProgressBar
    {
        public void Down(int x) => OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, 2, 0));
        public void MoveTo(int x) => OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, 2, 0));
        public void Up(int x) => OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, 2, 0));
    }

    [Fact]
    public void ProgressBarDragSetsTheClampedValueAndReportsIt()
    {
        var bar = new DraggedBar { Width = 100 };
        var reported = new List<double>();
        bar.OnValueChange = reported.Add;
        // A move before any press must report nothing.
        bar.MoveTo(30);
        bar.Down(25);
        // 150 on a 100-wide bar clamps to 1. The release and the move after it add no entry, so
        // only 0.25 and 1 are reported.
        bar.MoveTo(150);
        bar.Up(150);
        bar.MoveTo(50);
        Assert.Equal(new[] { 0.25, 1 }, reported);
        Assert.Equal(1, bar.Value);

        // Setting Value directly clamps too.
        bar.Value = -0.5;
        Assert.Equal(0, bar.Value);
        bar.Value = 0.5;
        using (var bitmap = new Bitmap(100, 5))
        {
            bar.DrawToBitmap(bitmap, new Rectangle(0, 0, 100, 5));
            // At 0.5 the bar is red left of x 50, white at x 50 and not red to the right.
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(20, 2).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50, 2).ToArgb());
            Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(80, 2).ToArgb());
        }
    }
}

/*
 * Draws the tooltip by painting a one-pixel frame and background into its own bounds, then drawing
 * Text in white, centered both ways across the full area.
 */
namespace MelroRio.Controls
{
    using Weldania.Controls;
    using System.Drawing;

    public class ToolTip : DisplayObject
    {
        public string Text
        {
            get;
            set;
        }

        public override void Draw(Graphics g)
        {
            // Both colors are given as packed ARGB integers.
            var back = Color.FromArgb(-9129753);
            var border = Color.FromArgb(-14779956);
            using (var bgBrush = new SolidBrush(back))
            {
                using (var borderBrush = new SolidBrush(border))
                {
                    using (var textBrush = new SolidBrush(Color.White))
                    {
                        g.FillRectangle(borderBrush, new Rectangle(0, 0, (int)this.Width, (int)this.Height));
                        // The order matters because this inset fill covers all but a one-pixel
                        // edge of the border fill, so a 100x30 tooltip gets a 98x28 fill at (1,1).
                        g.FillRectangle(bgBrush, new Rectangle(1, 1, (int)this.Width - 2, (int)this.Height - 2));
                        using (StringFormat sf = new StringFormat())
                        using (var font = new Font("Microsoft YaHei", 10))
                        {
                            sf.Alignment = StringAlignment.Center;
                            sf.LineAlignment = StringAlignment.Center;
                            g.DrawString(this.Text, font, textBrush, new RectangleF(0, 0, (float)this.Width, (float)this.Height), sf);
                        }
                    }
                }
            }
        }
    }
}

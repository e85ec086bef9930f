using System.Drawing;

namespace Weldania.Controls
{
    /// <summary>
    /// Something with a size that draws itself; subclasses fill Draw.
    /// </summary>
    public abstract class DisplayObject
    {
        public double Width { get; set; }
        public double Height { get; set; }

        public abstract void Draw(Graphics g);
    }
}

/*
 * A Windows Forms control that draws a thin horizontal line, a filled bar sized by Value, and a
 * white square thumb at the bar's end. Value always stays between 0 and 1. Pressing the mouse
 * starts a drag, and each move while the button is held turns the cursor's X into a new Value,
 * calls OnValueChange and repaints. Releasing the button ends the drag. The constructor calls
 * InitializeComponent, which wires up these mouse handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MelroRio.Helper.Common.Controls
{
    public class CCProgressBar : Control
    {
        /// <summary>
        /// Progress Color
        /// </summary>
        public Color ProgressColor { get; set; }
        /// <summary>
        /// Line Color
        /// </summary>
        public Color LineColor { get; set; }

        /// <summary>
        /// Value back when value change
        /// </summary>
        public Action<double> OnValueChange;

        private double _value;
        /// <summary>
        /// Value
        /// </summary>
        public double Value
        {
            get { return _value; }
            set
            {
                // Out-of-range input is clamped rather than rejected, so 1.5 becomes 1 and -0.2
                // becomes 0.
                if (value <= 0)
                {
                    _value = 0;
                }
                else if (value >= 1)
                {
                    _value = 1;
                }
                else
                {
                    _value = value;
                }

                Invalidate();
            }
        }

        private bool _mouseDown = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CCProgressBar()
        {
            this.DoubleBuffered = true;
            
            InitializeComponent();

            Width = 100;
            Height = 5;
            ProgressColor = Color.Red;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            var g = pe.Graphics;


            g.SmoothingMode = SmoothingMode.AntiAlias;


            // The bar's full length leaves room for the thumb, which is Height + 2 wide. With
            // Width 100 and Height 5, a Value of 1 gives a length of 93, and the 7-pixel thumb
            // then ends exactly at 100.
            var length = (float) ((Width - Height - 2) * _value);
            var rect = new RectangleF(0, 1, length, Height -2);


            var x = (int) rect.Width;
            var rect2 = new Rectangle(x, 0, Height + 2, Height);
            using (Pen p = new Pen(LineColor))
            using (Brush b = new SolidBrush(ProgressColor))
            using (Pen p2 = new Pen(Color.Black))
            using (Brush b2 = new SolidBrush(Color.White))
            {
                // The track line is drawn at a fixed y of 3, whatever the Height.
                g.DrawLine(p, new Point(0, 3), new Point(Width, 3));
                g.FillRectangle(b, rect);
                g.FillRectangle(b2, rect2);
                g.DrawRectangle(p2, rect2);

            }
        }

        private void CCProgressBar_MouseDown(object sender, MouseEventArgs e)
        {
            _mouseDown = true;
            SetValue(e.X);
        }

        private void CCProgressBar_MouseMove(object sender, MouseEventArgs e)
        {
            SetValue(e.X);
        }

        private void SetValue(int x)
        {
            // Mouse moves with no button held since the last MouseDown are ignored.
            if(!_mouseDown)
                return;

            // The value is the cursor's X as a fraction of Width, so X 50 of 100 gives 0.5.
            // Dragging past either edge is clamped by the Value setter.
            Value = x/(Width*1.0);
            // Listeners receive the clamped value, not the raw fraction.
            OnValueChange?.Invoke(Value);
            Invalidate();
        }

        private void CCProgressBar_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseDown = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CCProgressBar
            // 
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CCProgressBar_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CCProgressBar_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CCProgressBar_MouseUp);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

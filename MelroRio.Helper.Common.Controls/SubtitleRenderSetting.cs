using ProtoBuf;
using System.Drawing;

namespace MelroRio.Helper.Common.Controls
{
    /// <summary>
    /// 字幕渲染设置
    /// </summary>
    [ProtoContract]
    public class SubtitleRenderSetting
    {
        /// <summary>
        /// The ProtoMember numbers 1 to 11 identify each field in the stored bytes. Changing or
        /// reusing a number stops previously saved settings from reading back correctly. Members
        /// with a non-zero default are always written, so a zero the user sets reads back as zero.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public float FontSize { get; set; }

        [ProtoMember(2)]
        public string FontName { get; set; }

        /// <summary>
        /// 字幕对齐方式(左、中、右)
        /// </summary>
        [ProtoMember(3)]
        public string FontAlign { get; set; }                           

        /// <summary>
        /// Colours are stored as ARGB ints from Color.ToArgb, and Color.FromArgb turns them back
        /// into colours.
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public int FontColor { get; set; }

        /// <summary>
        /// 水平安全边距(0,1)
        /// </summary>
        [ProtoMember(5, IsRequired = true)]
        public double HSafeMargin { get; set; }

        /// <summary>
        /// 垂直方向安全边距(0,1)
        /// </summary>
        [ProtoMember(6, IsRequired = true)]
        public double VSafeMargin { get; set; }

        /// <summary>
        /// 主要指字体边框的厚度
        /// </summary>
        [ProtoMember(7, IsRequired = true)]
        public float BorderThickness { get; set; }

        /// <summary>
        /// 描边颜色
        /// </summary>
        [ProtoMember(8, IsRequired = true)]
        public int BorderColor { get; set; }

        /// <summary>
        /// 垂直方向字幕高度比例(0,1)
        /// </summary>
        [ProtoMember(9, IsRequired = true)]
        public double VSubtitleHeight { get; set; }

        /// <summary>
        /// 水平宽度比例(0,1)
        /// </summary>
        [ProtoMember(10, IsRequired = true)]
        public double HSubtitleWidth { get; set; }

        [ProtoMember(11)]
        public double Width { get; set; }

        /// <summary>
        /// protobuf-net runs this constructor before reading. Fields missing from the data keep
        /// these values.
        /// </summary>
        public SubtitleRenderSetting()
        {
            FontSize = 20;                                          //默认字体大小为20
            FontName = "微软雅黑";                                  //微软雅黑字体
            FontAlign = "Center";                                   //文本对齐方式
            FontColor = Color.White.ToArgb();
            BorderThickness = 0.0f;
            BorderColor = Color.Black.ToArgb(); 
            // Margins and the size ratios are fractions of the frame between 0 and 1. For example,
            // 0.1 is a tenth of the frame.
            HSafeMargin = 0.1d;
            VSafeMargin = 0.1d;
            BorderThickness = 2;
            BorderColor = Color.Black.ToArgb();
            VSubtitleHeight = 0.9d;
            HSubtitleWidth = 0.5d;
        }
    }
}

namespace MelroRio.Helper.Common.Controls
{
    /// <summary>
    /// A video that a result matched, with its local path.
    /// </summary>
    public class VideoData
    {
        public string VideoPath { get; set; }
    }
}

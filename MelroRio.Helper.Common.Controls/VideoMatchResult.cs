/*
 * Holds the VideoData found for a video together with how it was found, and turns that into UI
 * text. IsMatch requires both a non-null Match and a type other than None. GetOpenActionName
 * checks for a null Match first, then asks HasLocalVideo whether the matched file is on disk, and
 * picks between opening it directly and re-associating it.
 */
namespace MelroRio.Helper.Common.Controls
{
    public class VideoMatchResult
    {
        /// <summary>
        ///匹配类型
        /// </summary>
        public enum VideoMatchType
        {
            //不匹配
            None=0,
            /// <summary>
            /// 文件名匹配
            /// </summary>
            ByFileName = 1,
            /// <summary>
            /// 文件哈希值匹配
            /// </summary>
            ByFileHash = 2,
        }


        /// <summary>
        /// 匹配到的视频数据
        /// </summary>
        public VideoData Match;

        /// <summary>
        /// 匹配类型
        /// </summary>
        public VideoMatchType MatchType;

        /// <summary>
        /// 是否已经匹配
        /// </summary>
        /// <returns></returns>
        public bool IsMatch()
        {
            // A set Match whose MatchType is None still counts as no match.
            return Match != null && MatchType != VideoMatchType.None;
        }

        /// <summary>
        /// 返回关联类型字符串
        /// </summary>
        /// <returns></returns>
        public string GetMatchTypeString()
        {
            if (MatchType == VideoMatchType.ByFileName)
                return "同名视频";
            else if (MatchType == VideoMatchType.ByFileHash)
                return "同样内容的视频";
            // None, or any value not listed, gives an empty string.
            return string.Empty;
        }

        /// <summary>
        /// 是否存在本地视频
        /// </summary>
        /// <returns></returns>
        public bool HasLocalVideo()
        {
            // Match must be non-null here. File.Exists returns false, rather than throwing, for a
            // null or empty path.
            return System.IO.File.Exists(Match.VideoPath);
        }

        /// <summary>
        /// 获取打开操作的名称
        /// </summary>
        /// <param name="includeHotKey">是否包含快捷键说明</param>
        /// <returns></returns>
        public string GetOpenActionName(bool includeHotKey=false)
        {
            string actionName = string.Empty;
            // A null Match gives an empty string.
            if (Match != null)
            {
                if (HasLocalVideo())
                {
                    if (includeHotKey)
                    {
                        // In the hot-key form, the letter after '&' is shown as the keyboard
                        // access key.
                        actionName = "直接打开(&O)";
                    }
                    else
                    {
                        actionName = "直接打开";
                    }
                }
                else
                {
                    if (includeHotKey)
                    {
                        actionName = "重新关联(&B)";
                    }
                    else
                    {
                        actionName = "重新关联";
                    }
                }
            }
            return actionName;
        }
    }
}

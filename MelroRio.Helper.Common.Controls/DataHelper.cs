/*
 * Provides static helpers for compact ids, for splitting a packed byte buffer into two files, and
 * for a Base64 text form that uses '$' and '#' in place of '/' and '+'. SavePcmData reads an
 * 8-byte header of two lengths, checks that they account for the whole buffer, then passes each
 * non-empty segment to SaveData, which writes it to its own file.
 */
using System;
using System.IO;

namespace MelroRio.Helper.Common.Controls
{
    /// <summary>
    /// 数据帮助
    /// </summary>
    public class DataHelper
    {
        /// <summary>
        /// 创建Guid
        /// </summary>
        /// <returns></returns>
        public static string CreateGuid()
        {
            // Removing the hyphens leaves 32 hex characters.
            return Guid.NewGuid().ToString().ToLower().Replace("-", "");
        }

        /// <summary>
        /// 保存PCM相关数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pcmPath"></param>
        /// <param name="spectrumPath"></param>
        /// <returns></returns>
        public unsafe static bool SavePcmData(byte[] data, string pcmPath, string spectrumPath)
        {
            if (data == null || data.Length < 8)
            {
                return false;
            }
            // The array is pinned so the header can be read through an int pointer.
            fixed (byte* pData = data)
            {
                // The two ints are read in the platform's native byte order: spectrum length
                // first, then PCM length.
                int* pInt = (int*)pData;
                int iSpectrumLength = *pInt;
                int iPcmLength = *(pInt + 1);
                // Example: a 108-byte buffer with spectrum 60 and PCM 40 passes, since 60 + 40 + 8
                // = 108; any mismatch returns false before a file is written.
                if (iSpectrumLength < 0 || iPcmLength < 0 || data.Length != iPcmLength + iSpectrumLength + 8)
                {
                    return false;
                }
                // A zero-length segment writes nothing, so no file is created or overwritten for
                // it.
                if (iSpectrumLength > 0)
                    SaveData(spectrumPath, data, 8, iSpectrumLength);
                if (iPcmLength > 0)
                    SaveData(pcmPath, data, 8 + iSpectrumLength, iPcmLength);

                return true;
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="path"></param>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        private static void SaveData(string path, byte[] data, int offset, int length)
        {
            // FileMode.Create replaces any existing file at the path.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                fs.Write(data, offset, length);
            }
        }

        /// <summary>
        /// 从base64编码的字符串中转换
        /// </summary>
        /// <param name="dataStr"></param>
        /// <returns></returns>
        public static byte[] ConvertFromBase64String(string dataStr)
        {
            // Undoes ConvertToBase64String's substitutions; '=' padding is left unchanged.
            dataStr = dataStr.Replace("$", "/");
            dataStr = dataStr.Replace("#", "+");
            return Convert.FromBase64String(dataStr);
        }

        /// <summary>
        /// 转换为base64编码的字符串
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ConvertToBase64String(byte[] data)
        {
            string dataStr = Convert.ToBase64String(data);
            // '/' and '+' become '$' and '#'; ConvertFromBase64String reverses this.
            dataStr = dataStr.Replace("/", "$");
            dataStr = dataStr.Replace("+", "#");
            return dataStr;
        }
    }
}

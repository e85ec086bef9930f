/*
 * Converts objects to and from protobuf bytes through protobuf-net. Serialize writes into a memory
 * stream and returns its contents. DeSerialize copies the bytes into a new stream, rewinds it and
 * reads T.
 */
using ProtoBuf;
using System.IO;
using System.Linq;

namespace MelroRio.Helper.Common.Controls
{
    /// <summary>
    /// protobuf 序列化、反序列化对象
    /// </summary>
    public class ProtoBufHelper
    {
        /// <summary>
        /// 将类型转化为字节数组
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="t">对象</param>
        /// <returns>字节数组</returns>
        public static byte[] Serialize<T>(T t)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.Serialize<T>(stream, t);
                return stream.ToArray();
            }
        }
 
        /// <summary>
        /// 将字节数组转化为类型
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="data">数据体</param>
        /// <returns>指定类型</returns>
        public static T DeSerialize<T>(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(data, 0, data.Length);
                // Rewinding is needed because writing leaves the position at the end, where
                // reading would find no data.
                stream.Position = 0;
                return Serializer.Deserialize<T>(stream);
            }
        }
    }
}

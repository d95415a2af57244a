/*
 * Reads a stream from its current position to the end in 64 KB chunks and returns all the bytes
 * read as a new array.
 */
using System.IO;

namespace AlraVia.Cafe.Util
{
    public static class StreamUtil
    {
        public static byte[] StreamToByteArray(Stream stream)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                byte[] buffer = new byte[0x10000]; // 64k buffer
                int bytesRead;
                while ((0 < (bytesRead = stream.Read(buffer, 0, buffer.Length))))
                {
                    memoryStream.Write(buffer, 0, bytesRead);
                }
                return memoryStream.ToArray();
            }
        }
    }
}

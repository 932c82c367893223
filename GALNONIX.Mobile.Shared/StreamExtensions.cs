/*
 * Copies a stream from its current position to the end into a new byte array; the input stream is
 * left open.
 */
using System.IO;

namespace GALNONIX.Mobile.Shared
{
    public static class StreamExtensions
    {
        /// <exception cref="IOException">An I/O error occurred.</exception>
        public static byte[] ToByteArray(this Stream input)
        {
            using (var ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}

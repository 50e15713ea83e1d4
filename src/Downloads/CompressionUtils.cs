using System.IO;

namespace DriveSupport.Downloads
{
    /// <summary>
    /// The gzip packing of files and downloads, through EncryptionUtils.
    /// </summary>
    public class CompressionUtils
    {
        public static byte[] Compress(byte[] plain)
        {
            return EncryptionUtils.Compress(plain);
        }

        public static byte[] Decompress(byte[] comp)
        {
            return EncryptionUtils.Decompress(comp);
        }

        /// <summary>
        /// Unpacks a whole gzip stream; throws when the stream is not gzip, e.g. plain XML.
        /// </summary>
        public static Stream Decompress(Stream comp)
        {
            MemoryStream ms = new MemoryStream();
            comp.CopyTo(ms);
            byte[] plain = Decompress(ms.ToArray());
            if (plain == null) throw new InvalidDataException("Not a compressed stream");
            return new MemoryStream(plain);
        }
    }
}

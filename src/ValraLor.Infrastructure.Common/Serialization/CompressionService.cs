using System;
using System.IO;
using System.IO.Compression;

namespace ValraLor.Infrastructure.Common.Serialization
{
    /// <summary>
    /// GZip compression of streams.
    /// </summary>
    public class CompressionService
    {
        /// <summary>
        /// Reads <paramref name="source"/> to its end and returns a stream, positioned at its start,
        /// holding the GZip-compressed bytes. The source stream is not closed.
        /// </summary>
        public Stream CompressReadStream(Stream source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            var compressed = new MemoryStream();
            using (var gzip = new GZipStream(compressed, CompressionMode.Compress, true))
            {
                source.CopyTo(gzip);
            }

            compressed.Position = 0;
            return compressed;
        }

        /// <summary>
        /// A stream that reads the decompressed bytes of the GZip data in <paramref name="source"/>;
        /// disposing it disposes the source.
        /// </summary>
        public Stream DecompressReadStream(Stream source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            return new GZipStream(source, CompressionMode.Decompress, false);
        }

        /// <summary>
        /// All the bytes left in the stream.
        /// </summary>
        public static byte[] ReadFully(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}

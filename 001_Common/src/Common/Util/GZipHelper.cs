/*
 * Wraps GZip compression with a 4-byte prefix holding the uncompressed length, so Decompress can
 * size its output before reading. The text variants go through UTF-8, and the Base64 helpers wrap
 * Convert so the bytes can travel as strings. A null byte array yields null.
 */
using System;
using System.Text;
using System.IO;

namespace Common.Util {
    public class GZipHelper {
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] Compress(byte[] buffer) {
            if (buffer == null) {
                return null;
            }
            MemoryStream ms = new MemoryStream();
            // leaveOpen is true so the memory stream can still be read after disposing the GZip
            // stream has flushed its last block and footer.
            using (System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true)) {
                gzip.Write(buffer, 0, buffer.Length);
            }
            // Rewinds so the copy below reads everything the GZip stream wrote.
            ms.Position = 0;

            byte[] compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            byte[] gzBuffer = new byte[compressed.Length + 4];
            System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
            System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
            return gzBuffer;
        }


        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] CompressText(string text) {
            byte[] originalBytes = System.Text.Encoding.UTF8.GetBytes(text);
            return Compress(originalBytes);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] Decompress(byte[] gzBuffer) {
            if (gzBuffer == null) {
                return null;
            }
            using (MemoryStream outs = new MemoryStream()) {
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                outs.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];

                outs.Position = 0;
                using (System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(outs, System.IO.Compression.CompressionMode.Decompress)) {
                    int offset = 0;
                    int read;
                    while (offset < buffer.Length && (read = zip.Read(buffer, offset, buffer.Length - offset)) > 0) {
                        offset += read;
                    }
                }
                return buffer;
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string DecompressText(byte[] gzBuffer) {
            byte[] decompressedBytes = Decompress(gzBuffer);
            if (decompressedBytes == null) {
                return null;
            }
            return System.Text.Encoding.UTF8.GetString(decompressedBytes);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ByteToBase64(byte[] buffer) {
            return Convert.ToBase64String(buffer);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] Base64ToByte(string base64) {
            return Convert.FromBase64String(base64);
        }
    }

}

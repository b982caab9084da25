// CRC-64/ECMA-182 as the object storage reports it (x-oss-hash-crc64ecma): reflected polynomial
// 0xC96C5795D7870F42, initial value and final XOR all ones; with the combination of two CRCs.
using System;
using System.IO;
using System.Linq;

namespace Aliyun.OSS.Util
{
    public static class Crc64
    {
        private const ulong Poly = 0xC96C5795D7870F42;
        private static readonly ulong[] Table = Enumerable.Range(0, 256).Select(i =>
        {
            ulong crc = (ulong)i;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ Poly : crc >> 1;
            }
            return crc;
        }).ToArray();

        public static ulong Compute(byte[] data, int offset, int count, ulong crc = 0)
        {
            crc = ~crc;
            for (int i = offset; i < offset + count; i++)
            {
                crc = Table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return ~crc;
        }

        private static ulong MatrixTimes(ulong[] matrix, ulong vector)
        {
            ulong sum = 0;
            for (int i = 0; vector != 0; i++, vector >>= 1)
            {
                if ((vector & 1) != 0)
                {
                    sum ^= matrix[i];
                }
            }
            return sum;
        }

        private static void MatrixSquare(ulong[] square, ulong[] matrix)
        {
            for (int i = 0; i < 64; i++)
            {
                square[i] = MatrixTimes(matrix, matrix[i]);
            }
        }

        /// <summary>
        /// The CRC of A followed by B, from the CRCs of A and B and the length of B.
        /// </summary>
        public static ulong Combine(ulong crc1, ulong crc2, long length2)
        {
            if (length2 <= 0)
            {
                return crc1;
            }
            ulong[] even = new ulong[64];
            ulong[] odd = new ulong[64];
            odd[0] = Poly;
            ulong row = 1;
            for (int i = 1; i < 64; i++)
            {
                odd[i] = row;
                row <<= 1;
            }
            MatrixSquare(even, odd);
            MatrixSquare(odd, even);
            do
            {
                MatrixSquare(even, odd);
                if ((length2 & 1) != 0)
                {
                    crc1 = MatrixTimes(even, crc1);
                }
                length2 >>= 1;
                if (length2 == 0)
                {
                    break;
                }
                MatrixSquare(odd, even);
                if ((length2 & 1) != 0)
                {
                    crc1 = MatrixTimes(odd, crc1);
                }
                length2 >>= 1;
            }
            while (length2 != 0);
            return crc1 ^ crc2;
        }
    }

    public static class HttpUtils
    {
        /// <summary>
        /// The content type for the key's (or else the file's) extension.
        /// </summary>
        public static string GetContentType(string key, string file)
        {
            // In this stub only the seven extensions below are known, and any other gives
            // application/octet-stream; the SDK maps many more extensions to their types.
            string extension = Path.GetExtension(key ?? file ?? "").ToLowerInvariant();
            switch (extension)
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".png":
                    return "image/png";
                case ".gif":
                    return "image/gif";
                case ".mp4":
                    return "video/mp4";
                case ".mp3":
                    return "audio/mpeg";
                case ".pdf":
                    return "application/pdf";
                case ".txt":
                    return "text/plain";
                default:
                    return "application/octet-stream";
            }
        }
    }
}

namespace Aliyun.OSS.Common.Internal
{
    /// <summary>
    /// A stream that computes the CRC-64 of what is written through it (or read from it).
    /// </summary>
    public class Crc64Stream : Stream
    {
        private readonly Stream baseStream;
        private ulong crc;

        /// <summary>
        /// In this stub expectedHash, length and readLimit are ignored: the CRC is only accumulated
        /// and read back through CalculateHash, and no mismatch is ever raised, whereas the SDK's
        /// stream compares its result with expectedHash.
        /// </summary>
        public Crc64Stream(Stream baseStream, byte[] expectedHash, long length, long readLimit)
        {
            this.baseStream = baseStream;
        }

        public byte[] CalculatedHash { get; private set; }

        public void CalculateHash()
        {
            CalculatedHash = BitConverter.GetBytes(crc);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            crc = Aliyun.OSS.Util.Crc64.Compute(buffer, offset, count, crc);
            baseStream.Write(buffer, offset, count);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = baseStream.Read(buffer, offset, count);
            crc = Aliyun.OSS.Util.Crc64.Compute(buffer, offset, read, crc);
            return read;
        }

        public override void Flush()
        {
            baseStream.Flush();
        }

        public override bool CanRead { get { return baseStream.CanRead; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return baseStream.CanWrite; } }
        public override long Length { get { return baseStream.Length; } }
        public override long Position { get { return baseStream.Position; } set { throw new NotSupportedException(); } }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}

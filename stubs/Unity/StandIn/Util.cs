// Helpers of the engine stand-in: web GETs for WWW and UnityWebRequest, blank PNG files, MD5 text.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityStandIn
{
    internal static class Web
    {
        internal static readonly HttpClient Client = new HttpClient();

        /// <summary>The bytes at a file:// or http address; fails when the phone has no network.</summary>
        internal static Task<byte[]> Get(string url)
        {
            if (url.StartsWith("file://"))
            {
                return Task.Run(() => File.ReadAllBytes(url.Substring("file://".Length)));
            }
            if (!Engine.NetworkOn)
            {
                return Task.FromException<byte[]>(new HttpRequestException("no network"));
            }
            return Client.GetByteArrayAsync(url);
        }
    }

    internal static class CommonHash
    {
        internal static string Md5Hex(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }

    /// <summary>PNG files: the size in a file's header, and blank (black) images of a size.</summary>
    internal static class Png
    {
        private static readonly byte[] Signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        internal static bool Size(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(Signature))
            {
                return false;
            }
            width = ReadInt(data, 16);
            height = ReadInt(data, 20);
            return true;
        }

        internal static byte[] Blank(int width, int height)
        {
            MemoryStream png = new MemoryStream();
            png.Write(Signature);
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8; // bit depth
            header[9] = 2; // RGB
            Chunk(png, "IHDR", header);
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++)
                {
                    z.Write(row);
                }
            }
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            WriteInt(len, 0, data.Length);
            s.Write(len);
            byte[] body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            s.Write(body);
            byte[] crc = new byte[4];
            WriteInt(crc, 0, (int)Crc32(body));
            s.Write(crc);
        }

        private static uint Crc32(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
            }
            return c ^ 0xFFFFFFFF;
        }

        private static int ReadInt(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        private static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }
    }
}

// Stand-in for UnityEngine.Texture2D: an all-black RGB24 image that encodes only to PNG; no pixel access, mipmaps or GPU upload.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        readonly int w;
        readonly int h;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
        }

        // Copies from the screen; the stand-in screen is blank, so the texture stays all black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] hdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(hdr, w);
            BinaryPrimitives.WriteInt32BigEndian(hdr.AsSpan(4), h);
            hdr[8] = 8;
            hdr[9] = 2;
            Chunk(png, "IHDR", hdr);
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal))
            {
                // Each row is filter type 0 then w black RGB pixels.
                byte[] row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++)
                {
                    zs.Write(row, 0, row.Length);
                }
            }
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
            for (int i = 0; i < 4; i++)
            {
                b[4 + i] = (byte)type[i];
            }
            data.CopyTo(b, 8);
            uint c = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                c ^= b[i];
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? (c >> 1) ^ 0xEDB88320 : c >> 1;
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~c);
            s.Write(b, 0, b.Length);
        }
    }
}

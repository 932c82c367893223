// Stand-in for the GALNONIX API back end (not available here), written for this project:
// the ID card images it serves: blank placeholder PNGs of card size, titled with what they stand for.
using System.IO.Compression;
using System.Text;

namespace StubApi;

public static class Png
{
    /// <summary>A white grayscale PNG of the given size with a tEXt "Title" chunk.</summary>
    public static byte[] Blank(int width, int height, string title)
    {
        var pixels = new MemoryStream();
        using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, leaveOpen: true))
        {
            var row = new byte[width + 1]; // filter byte 0, then white
            Array.Fill(row, (byte)0xFF, 1, width);
            for (int y = 0; y < height; y++) z.Write(row);
        }
        var header = new byte[13];
        BigEndian(header, 0, width);
        BigEndian(header, 4, height);
        header[8] = 8; // bit depth; colour type 0 (gray), deflate, no filter set, not interlaced
        var png = new MemoryStream();
        png.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A]);
        Chunk(png, "IHDR", header);
        Chunk(png, "tEXt", Encoding.Latin1.GetBytes("Title\0" + title));
        Chunk(png, "IDAT", pixels.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    static void Chunk(Stream png, string type, byte[] data)
    {
        var bytes = new byte[data.Length + 12];
        BigEndian(bytes, 0, data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, bytes, 4);
        data.CopyTo(bytes, 8);
        BigEndian(bytes, data.Length + 8, (int)Crc(bytes.AsSpan(4, data.Length + 4)));
        png.Write(bytes);
    }

    static void BigEndian(byte[] to, int at, int value)
    {
        for (int i = 0; i < 4; i++) to[at + i] = (byte)(value >> (24 - 8 * i));
    }

    static uint Crc(ReadOnlySpan<byte> bytes)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in bytes)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        return ~crc;
    }
}

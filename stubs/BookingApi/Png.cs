// Part of the replacement server for the Graph calls of the app: a user's 48x48 photo, made as a PNG image
// (a light figure on the user's colour).
using System.Buffers.Binary;
using System.IO.Compression;
using System.Text;

namespace BookingApi;

public static class Png
{
	/// <summary>
	/// Unlike Microsoft Graph, which returns the photo stored for the user at the requested size,
	/// this stub always draws a 48x48 image from one colour.
	/// </summary>
	public static byte[] Photo(string colour)
	{
		var c = Convert.FromHexString(colour.TrimStart('#'));
		var raw = new MemoryStream();
		for (int y = 0; y < 48; y++)
		{
			raw.WriteByte(0);
			for (int x = 0; x < 48; x++)
			{
				int dx = x - 24, head = dx * dx + (y - 18) * (y - 18), body = dx * dx + (y - 50) * (y - 50) * 2;
				bool figure = head < 90 || body < 380;
				foreach (var b in c) raw.WriteByte(figure ? (byte)(b + (255 - b) * 3 / 4) : b);
			}
		}
		var packed = new MemoryStream();
		using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
		var header = new byte[13];
		BinaryPrimitives.WriteInt32BigEndian(header, 48);
		BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), 48);
		header[8] = 8; header[9] = 2; // 8 bits, RGB
		var png = new MemoryStream();
		png.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10]);
		Chunk(png, "IHDR", header);
		Chunk(png, "IDAT", packed.ToArray());
		Chunk(png, "IEND", []);
		return png.ToArray();
	}

	static void Chunk(Stream s, string type, byte[] data)
	{
		var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		var n = new byte[4];
		BinaryPrimitives.WriteInt32BigEndian(n, data.Length);
		s.Write(n);
		s.Write(body);
		uint crc = ~0u;
		foreach (var b in body)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
		}
		BinaryPrimitives.WriteUInt32BigEndian(n, ~crc);
		s.Write(n);
	}
}
